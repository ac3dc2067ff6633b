using UnityEngine;

public class Wall
{
    public enum WALLTYPE
    {
        Regular,
        Reflective,
        Absorptive,
        Window,
    }

    public Pillar start;
    public Pillar end;
    public WALLTYPE wallType;
    public House house;

    /// <summary>
    /// Registers this wall with both end pillars so each pillar can reach its walls.
    /// </summary>
    public Wall(Pillar start, Pillar end, House house)
    {
        this.start = start;
        this.end = end;
        this.house = house;
        start.AddWall(this);
        end.AddWall(this);

    }

    public Wall(Pillar start, Pillar end, WALLTYPE wallType, House house)
    {
        this.start = start;
        this.end = end;
        this.wallType = wallType;
        this.house = house;
        start.AddWall(this);
        end.AddWall(this);
    }

    // insert a new pillar between the original start and end points of this wall
    // and create a new wall for the segment between the new pillar and the end of this wall
    // correct any existing point and wall objects
    public void InsertBetween(Pillar pillar)
    {
        Wall newWall = new Wall(pillar, end, wallType, house);
        // Detach from the old end before moving end, otherwise RemoveWall would match on the new
        // end instead.
        end.RemoveWall(this);
        end = pillar;
        pillar.AddWall(this);
        house.walls.Add(newWall);
    }

    /// <summary>
    /// Unlinks this wall from both pillars; the caller still has to remove it from house.walls.
    /// </summary>
    public void PrepForDestroy()
    {
        start.RemoveWall(this);
        end.RemoveWall(this);
    }

    /// <summary>
    /// Direction-insensitive: A-B equals B-A, and it compares pillar references rather than
    /// coordinates.
    /// </summary>
    public bool Equals (Wall wall)
    {
        return (wall.start == start && wall.end == end) || (wall.start == end && wall.end == start);
    }
}
