using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
/// <summary>
/// CoverageMaps are the map of wifi strength for the map. This will be a quarter-scale
/// of the given map for which we want to check our coverage, as such this will have
/// double the width and height of the underlying level.
/// </summary>
public class CoverageMap
{
    public int width, height;

    public bool dirty;

    public Tilemap tilemap;
    public Tile tile;

    public float[,] map;
    public char[,] roomIndex;
    public bool isEditing;

    /// <summary>
    /// Cells per world unit. The map is twice the wall grid in each axis and the wall grid uses 2
    /// per unit, so this scale does not line up with it.
    /// </summary>
    public float scale = 4;

    public CoverageMap(int width, int height, Tilemap tilemap, Tile whiteTile, bool isEditing)
    {
        this.width = width;
        this.height = height;
        this.tilemap = tilemap;
        this.tile = whiteTile;

        this.isEditing = isEditing;

        Reset();
    }

    /// <summary>
    /// Mouse sets the Rooms of a map, 1 for no room/without wifi and 2
    /// for the part of the level that the client wants wifi on.
    /// </summary>
    /// <param name="roomId">Which room it should be: 1,2, or 0 for no room.</param>
    public void SetMousedOverRoomID(char roomId)
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        mousePos.z = 0;

        float mouseX = mousePos.x;
        float mouseY = mousePos.y;

        int touchSpotX = Mathf.FloorToInt(mouseX * scale) + width / 2;
        int touchSpotY = Mathf.FloorToInt(mouseY * scale) + height / 2;

        if (touchSpotX < 0 || touchSpotX >= width || touchSpotY < 0 || touchSpotY >= height)
            return;

        roomIndex[touchSpotX, touchSpotY] = roomId;
    }

    /// <summary>
    /// Mouse sets the Rooms of a map, 1 for no room/without wifi and 2
    /// for the part of the level that the client wants wifi on.
    /// </summary>
    /// <param name="mousePos1">Start position of the mouse</param>
    /// <param name="mousePos2">End position of the mouse</param>
    /// <param name="roomID">Which room it should be: 1,2, or 0 for no room.</param>
    public void SetMouseRectOverRoom(Vector3 mousePos1, Vector3 mousePos2, char roomID)
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(mousePos1);

        float mouseX = mousePos.x;
        float mouseY = mousePos.y;

        int touchSpotX = Mathf.FloorToInt(mouseX * scale) + width / 2;
        int touchSpotY = Mathf.FloorToInt(mouseY * scale) + height / 2;

        mousePos = Camera.main.ScreenToWorldPoint(mousePos2);

        mouseX = mousePos.x;
        mouseY = mousePos.y;

        int touchSpotXMax = Mathf.FloorToInt(mouseX * scale) + width / 2;
        int touchSpotYMax = Mathf.FloorToInt(mouseY * scale) + height / 2;

        // Both corners are clamped into the grid, so a drag that ends off-map still fills up to
        // the edge.
        touchSpotXMax = Mathf.Max(0, touchSpotXMax);
        touchSpotXMax = Mathf.Min(width - 1, touchSpotXMax);

        touchSpotX = Mathf.Max(0, touchSpotX);
        touchSpotX = Mathf.Min(width - 1, touchSpotX);


        touchSpotYMax = Mathf.Max(0, touchSpotYMax);
        touchSpotYMax = Mathf.Min(height - 1, touchSpotYMax);

        touchSpotY = Mathf.Max(0, touchSpotY);
        touchSpotY = Mathf.Min(height - 1, touchSpotY);

        // Min and max let the drag go in any direction. Both corners are inclusive.
        for (int i = Mathf.Min(touchSpotX, touchSpotXMax); i <= Mathf.Max(touchSpotX, touchSpotXMax); i++)
        {
            for (int j = Mathf.Min(touchSpotYMax, touchSpotY); j <= Mathf.Max(touchSpotY, touchSpotYMax); j++)
            {
                roomIndex[i, j] = roomID;
            }
        }
    }

    /// <summary>
    /// Used to serialize the rooms that a given map will have.
    /// </summary>
    /// <returns>A serialized version of the RoomIndex, to be put into a level file.</returns>
    public string SerializeRoomIndex()
    {
        string outString = string.Empty;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Column-major (i outer, j inner) with a trailing comma. UnserializeRoomIndex must
                // read in this same order.
                outString += (int) roomIndex[i, j] + ",";
            }
        }

        return outString;
    }

    /// <summary>
    /// Used to unserialize the rooms that a given map will have.
    /// </summary>
    /// <param name="inString">The serialized RoomIndex, as read from a level file.</param>
    public void UnserializeRoomIndex(string inString)
    {
        // The trailing comma leaves one extra empty entry at the end. A short string makes
        // lines[currentLine] throw.
        string[] lines = inString.Split(new string[] { "," }, System.StringSplitOptions.None);
        int currentLine = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int tile = 0;
                // Cells that fail to parse keep their old value, which is 0 after Reset.
                if (int.TryParse(lines[currentLine], out tile))
                {
                    roomIndex[i, j] = (char)tile;
                }
                else
                {
                    Debug.Log("ERROR LOADING SPECIAL PART");
                }
                currentLine++;
            }
        }
    }

    /// <summary>
    /// Resets the map, clearing all values to 0
    /// </summary>
    public void Reset()
    {
        // New arrays, so references held elsewhere keep their old data.
        map = new float[width, height];
        roomIndex = new char[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                Vector3Int position = new Vector3Int(i - width / 2, j - height / 2, 0);
                // Tile is shared and only its colour is set, so the colour already on placed tiles
                // may not follow this change.
                tile.color = Color.black;
                tilemap.SetTile(position, tile);

            }
        }
        dirty = false;
    }

    /// <summary>
    /// Sets the color of the tiles of the map to reflect wifi signal.
    /// </summary>
    public void SetTileColors()
    {
        // Redrawn from scratch each frame. Cells at 0 or below stay empty in play mode, and only
        // zone 1 is shown while editing.
        tilemap.ClearAllTiles();
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                Vector3Int position = new Vector3Int(i - width / 2, j - height / 2, 0);

                if (!isEditing)
                {
                    if (map[i, j] > 0)
                    {
                        // Hue 0.2777 times strength runs from red at 0 toward green at 1, so
                        // strength is expected in 0..1.
                        tile.color = Color.HSVToRGB(0.2777f * map[i, j], 1, 0.5f);
                        tilemap.SetTile(position, tile); 
                    }
                }
                else
                {
                    if (roomIndex[i, j] == (char)1)
                    {
                        // Color takes 0..1 channels, so 249 and 255 saturate to cyan.
                        tile.color = new Color(0, 249, 255);
                        tilemap.SetTile(position, tile);
                    }
                }
            }
        }
    }

    public void StrongestWorldBased(float inx, float iny, float strength)
    {
        // The -0.5 shifts before truncation, so world 0 gives (int)(-0.5) = 0, the centre cell.
        int xCoord = (int)(inx * scale - 0.5f) + width / 2;
        int yCoord = (int)(iny * scale - 0.5f) + height / 2;
        StrongestTouch(xCoord, yCoord, strength);
    }


    /// <summary>
    /// Used to send a gradient down, setting values of the map to the max representing a wifi access point.
    /// </summary>
    public void StrongestTouch(int x, int y, float strength)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
            return;

        // Keeps the maximum: a weaker signal never lowers a cell, so the order of the calls does
        // not matter.
        if (strength > map[x, y])
        {
            map[x, y] = strength;
            Vector3Int position = new Vector3Int(x - width / 2, y - height / 2, 0);
            tile.color = Color.HSVToRGB(0.2777f * strength, 1, 0.5f);
            tilemap.SetTile(position, tile);
        }
    }

    /// <summary>
    /// Provides a percentage of wifi coverage that the user deemed wifi faithful.
    /// </summary>
    /// <returns>The wifi coverage weighted by the editors needs.</returns>
    public float GetCoverage()
    {
        float regionCoverageCount = 0;
        float fullCoverageCount = 0;
        int totalPoints = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                fullCoverageCount += map[i, j];
                if (roomIndex[i, j] > 0)
                {
                    regionCoverageCount += map[i, j];
                    totalPoints++;
                }
            }
        }

        if (totalPoints > 0)
        {
            return (regionCoverageCount / totalPoints) * 100f;
        } else
        {
            return (fullCoverageCount / map.Length) * 100f;
        }       
    }
}
