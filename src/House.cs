/*
 * Keeps a house's pillars and walls and removes them so that the lists on the pillars stay
 * consistent.
 */
using System.Collections.Generic;
using UnityEngine;

public class House
{
    public List<Pillar> pillars;
    public List<Wall> walls;

    public House()
    {
        pillars = new List<Pillar>();
        walls = new List<Wall>();
    }

    public void Destroy(Wall wall)
    {
        wall.PrepForDestroy();
        walls.Remove(wall);
    }

    public void Destroy(Pillar pillar)
    {
        // This has to run before PrepForDestroy, which empties pillar.walls through
        // Wall.PrepForDestroy.
        foreach (Wall wall in pillar.walls)
            walls.Remove(wall);
        pillar.PrepForDestroy();
        pillars.Remove(pillar);
    }
}
