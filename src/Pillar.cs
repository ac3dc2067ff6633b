/*
 * A grid point of a house that keeps the walls attached to it. It refuses to add a duplicate wall
 * and detaches its walls before it is removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pillar
{
    public int x;
    public int y;
    public List<Wall> walls;
    public House house;

    public Pillar (int x, int y)
    {
        this.x = x;
        this.y = y;
        walls = new List<Wall>();
    }

    public bool MoveCloseTo (int x, int y)
    {
        bool xFail = false, yFail = false;
        foreach (Wall wall in walls)
        {
            if (xFail && yFail)
                return false;
        }

        if (!xFail)
            this.x = x;
        if (!yFail)
            this.y = y;
        return true;
    }

    public void PrepForDestroy ()
    {
        // Wall.PrepForDestroy calls RemoveWall on this pillar and shrinks walls during the loop.
        // Going backwards, together with the bounds check, keeps the index inside the list.
        for (int i = walls.Count - 1; i >= 0; i--)
        {
            if (i < walls.Count)
                walls[i].PrepForDestroy();
        }
    }

    public void RemoveWall (Wall wall)
    {
        for (int i=0; i< walls.Count; i++)
        {
            if (walls[i].Equals(wall))
            {
                walls.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Compares coordinates only. This method is an overload, not an override of object.Equals, so
    /// List.Remove and Contains still match by reference.
    /// </summary>
    public bool Equals (Pillar pillar)
    {
        return x == pillar.x && y == pillar.y;
    }
    /// <summary>
    /// Wall.Equals treats swapped ends as the same wall, so A–B is rejected when B–A is already
    /// present. The method returns false on a duplicate.
    /// </summary>
    public bool AddWall(Wall wall)
    {
        foreach (Wall addedWall in walls)
        {
            if (addedWall.Equals(wall))
                return false;
        }
        walls.Add(wall);
        return true;
    }

}
