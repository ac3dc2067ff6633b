/*
 * Holds a building as a grid of tile types plus a coverage map at twice its width and height, and
 * converts it to and from a plain-text level. The sizing constructor and a successful load both go
 * through InitializeSelf, which allocates the grid and the coverage map together. The editor
 * writes tiles through SetTileType. Collider building reads GetWallStrength and IsTileVertical,
 * which treat coordinates outside the grid as empty.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
/// <summary>
/// Building stores the a building given to it and has a representing CoverageMap and
/// functions that allow it to perform queries on the CoverageMap as well as the Building.
/// </summary>
public class Building
{
    /// <summary>
    /// The underlying ints are what the save format stores and what the editor uses to index its
    /// tile list, so reordering the values changes both saved levels and tile art.
    /// </summary>
    public enum TILETYPE { None, Pillar, Regular, Reflective, Absorptive, Window, Door };

    public int width;
    public int height;
    public TILETYPE[,] buildingTiles;
    /// <summary>
    /// Sized at twice the building in each direction, so each building tile spans a 2 by 2 block of
    /// coverage cells.
    /// </summary>
    public CoverageMap coverageMap;

    /// <summary>
    /// Handed to the coverage map when it is created, so both constructors assign it before
    /// anything calls InitializeSelf.
    /// </summary>
    private bool isEditing;

    public Building(int inwidth, int inheight, Tilemap coverageMapTilemap, Tile coverageMapTile, bool inIsEditing)
    {
        isEditing = inIsEditing;

        InitializeSelf(inwidth, inheight, coverageMapTilemap, coverageMapTile);
    }

    public Building(string filepath, Tilemap coverageMapTilemap, Tile coverageMapTile, bool inIsEditing)
    {
        isEditing = inIsEditing;

        LoadBuilding(filepath, coverageMapTilemap, coverageMapTile);
    }

    /// <summary>
    /// Replaces both the grid and the coverage map, discarding earlier tiles and room marks; a 30
    /// by 8 building gets a 60 by 16 coverage map.
    /// </summary>
    private void InitializeSelf(int inwidth, int inheight, Tilemap coverageMapTilemap, Tile coverageMapTile)
    {
        this.width = inwidth;
        this.height = inheight;
        buildingTiles = new TILETYPE[width, height];
        coverageMap = new CoverageMap(width * 2, height * 2, coverageMapTilemap, coverageMapTile, isEditing);
    }

    public string SaveBuilding(string filepath)
    {
       return SaveLoadScript.SaveLevel(SerializeToString(), filepath);
    }

    public string SaveBuilding()
    {
        return SaveLoadScript.SaveLevel(SerializeToString());
    }

    /// <summary>
    /// When the load fails, only a message is logged and no field is touched.
    /// </summary>
    public void LoadBuilding(string filepath, Tilemap coverageMapTilemap, Tile coverageMapTile)
    {
        if (SaveLoadScript.LoadLevel(filepath, out string data))
        {
            UnserializeFromString(data, coverageMapTilemap, coverageMapTile);
            Debug.Log("Loaded from file");
        } else
        {
            Debug.Log("Unable to load level " + filepath);
        }
    }

    private void UnserializeFromString(string inString, Tilemap coverageMapTilemap, Tile coverageMapTile) {
        // Splits on both CRLF and LF so either line ending parses the same. The layout is width,
        // then height, then one comma-separated row per y, then the room index line.
        string[] lines = inString.Split(new string[] {"\r\n", "\n"}, System.StringSplitOptions.None );

        int actualWidth = 0;
        // A value that does not parse is logged, becomes 0, and reading carries on with it.
        if(!int.TryParse(lines[0], out actualWidth)) {
            Debug.Log("malformed width " + lines[0]);
        }
        width = actualWidth;

        int actualHeight = 0;
        if(!int.TryParse(lines[1], out actualHeight)) {
            Debug.Log("malformed height " + lines[1]);
        }
        height = actualHeight;

        // The grid and coverage map are rebuilt at the loaded size before any tile is written, so
        // the room index is restored into a map that matches this file.
        InitializeSelf(width, height, coverageMapTilemap, coverageMapTile);
        if(lines.Length != 2 + height + 2){
            Debug.Log("Malformed save file. OOps. Length = " + lines.Length);
        }

        for(int j = 0; j < height; j++) {
            string[] tiles = lines[2+j].Split(new string[] {","}, System.StringSplitOptions.None);
            for(int i = 0; i < width; i++) {
                int actualTile = 0;
                if(!int.TryParse(tiles[i], out actualTile)){
                    Debug.Log("Malformed tile: " + tiles[i]);
                }
                // The parsed number becomes the tile type directly, so 3 reads back as Reflective.
                buildingTiles[i, j] = (TILETYPE) actualTile;
            }
        }

        string specialPart = lines[2 + height];
        coverageMap.UnserializeRoomIndex(specialPart);
        Debug.Log("Finished loading");
    }

    /// <summary>
    /// Produces the text UnserializeFromString reads. A 3 by 2 building whose only tile is a Pillar
    /// at (1,0) gives 3, 2, 0,1,0 and 0,0,0 on CRLF-ended lines, followed by the room index with no
    /// line break after it.
    /// </summary>
    private string SerializeToString()
    {
        string outString = width + "\r\n";
        outString += height + "\r\n";

        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                outString += (int) buildingTiles[i, j];
                if(i < width-1)
                    outString += ",";
            }
            outString += "\r\n";
        }
        outString += coverageMap.SerializeRoomIndex();

        return outString;
    }

    /// <summary>
    /// Coordinates outside the grid are logged and ignored, so mouse positions past the edge change
    /// nothing.
    /// </summary>
    public void SetTileType(int x, int y, TILETYPE tile)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
        {
            Debug.Log("out of bounds " + x + "," + y);
            return;
        }
        buildingTiles[x, y] = tile;

    }

    /// <summary>
    /// Maps a tile to the material its collider uses. Walls report themselves, and a pillar takes
    /// the strongest neighbouring material in the order Regular, Reflective, Absorptive. Every
    /// other type, Window and Door included, reports None.
    /// </summary>
    public TILETYPE GetWallStrength(int x, int y)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
            return TILETYPE.None;


        if (buildingTiles[x, y] == TILETYPE.Regular)
            return TILETYPE.Regular;
        if (buildingTiles[x, y] == TILETYPE.Reflective)
            return TILETYPE.Reflective;
        if (buildingTiles[x, y] == TILETYPE.Absorptive)
            return TILETYPE.Absorptive;

        // Example: a pillar with Reflective on its left and Absorptive below ends as Absorptive,
        // because Absorptive replaces Regular or Reflective while Reflective replaces only
        // Regular. Any other neighbours leave it Regular.
        if (buildingTiles[x, y] == TILETYPE.Pillar)
        {
            TILETYPE max = TILETYPE.Regular;
            TILETYPE result = SafeGetTiletype(x - 1, y);

            if (result == TILETYPE.Reflective && max == TILETYPE.Regular) max = TILETYPE.Reflective;
            else if (result == TILETYPE.Absorptive) {
                if (max == TILETYPE.Regular || max == TILETYPE.Reflective)
                    max = TILETYPE.Absorptive;
            }

            result = SafeGetTiletype(x + 1, y);

            if (result == TILETYPE.Reflective && max == TILETYPE.Regular) max = TILETYPE.Reflective;
            else if (result == TILETYPE.Absorptive) {
                if (max == TILETYPE.Regular || max == TILETYPE.Reflective)
                    max = TILETYPE.Absorptive;
            }

            result = SafeGetTiletype(x, y - 1);

            if (result == TILETYPE.Reflective && max == TILETYPE.Regular) max = TILETYPE.Reflective;
            else if (result == TILETYPE.Absorptive) {
                if (max == TILETYPE.Regular || max == TILETYPE.Reflective)
                    max = TILETYPE.Absorptive;
            }

            result = SafeGetTiletype(x, y + 1);

            if (result == TILETYPE.Reflective && max == TILETYPE.Regular) max = TILETYPE.Reflective;
            else if (result == TILETYPE.Absorptive) {
                if (max == TILETYPE.Regular || max == TILETYPE.Reflective)
                    max = TILETYPE.Absorptive;
            }


            return max;
        }

        return TILETYPE.None;
    }

    public TILETYPE SafeGetTiletype(int x, int y)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
            return TILETYPE.None;

        return buildingTiles[x, y];
    }

    /// <summary>
    /// Only the tiles directly above and below count: any non-None one makes the tile vertical. The
    /// y checks keep the lookups inside the grid on the first and last rows.
    /// </summary>
    public bool IsTileVertical(int x, int y)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
            return false;

        if (y != 0)
            if (buildingTiles[x, y - 1] != TILETYPE.None)
                return true;

        if (y != height-1)
            if (buildingTiles[x, y + 1] != TILETYPE.None)
                return true;

        return false;
    }

    public int GetWindowType(int x, int y)
    {
        return -1;
    }

    /// <summary>
    /// Randomizes the given building with random tiles. 
    /// </summary>
    public void RandomizeBuilding()
    {
        // About a quarter of tiles get a type. The int overload of Random.Range excludes its upper
        // bound, so only Pillar, Regular, Reflective and Absorptive are drawn.
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Random.value < 0.25f)
                    buildingTiles[i, j] = (TILETYPE)Random.Range((int)TILETYPE.Pillar, (int)TILETYPE.Window);
                else
                    buildingTiles[i, j] = TILETYPE.None;
            }
        }
    }

    /// <summary>
    /// Makes the building a solid mass of reflective material.
    /// </summary>
    public void FillBuilding()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                buildingTiles[i, j] = TILETYPE.Reflective;
            }
        }
    }

    public void Checkerboard()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // A tile is Reflective when x and y share parity, so (0,0) and (1,1) are filled
                // while (1,0) stays empty.
                if ((j % 2 == 0 && i % 2 == 0) || (j % 2 == 1 && i % 2 == 1))
                    buildingTiles[i, j] = TILETYPE.Reflective;
                else
                    buildingTiles[i, j] = TILETYPE.None;
            }
        }
    }

    /// <summary>
    /// Clears the given building.
    /// </summary>

    public void Clear()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                buildingTiles[i, j] = TILETYPE.None;
            }
        }
    }
}
