/*
 * Runs the level scene: it loads the current level's building, draws it into a wall tilemap, and
 * rebuilds 2D box colliders grouped by wall material. In editing mode, Update reads keys that
 * switch between wall editing and scoring-zone editing and that save the level. HandleMouseInput
 * then paints tiles or drags rectangles of room marks. Each tile change here goes through
 * RemakeTilemap, which redraws and then calls RemakeCollisionBoxes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TileHouseScript : MonoBehaviour
{
    [Header("Background tilemap:")]
    public Tilemap coverageMapTilemap;
    public Tile coverageMapTile;
    public enum SELECTIONMODE
    {
        Thinwall,
        Thickwall,
        Window,
        Pillar,
        Delete
    };

    [SerializeField] Tilemap tilemap;
    [Header("Wall collider parents:")]
    [SerializeField] GameObject ReflectiveWallsParent;
    [SerializeField] GameObject RegularWallsParent;
    [SerializeField] GameObject AbsorptiveWallsParent;

    public Text editorText;
    public Text GeneralEditorText;
    /// <summary>
    /// Empty until a level is loaded or first saved; the save key uses it to choose between saving
    /// to a new path and overwriting this one.
    /// </summary>
    string LevelFilepath = string.Empty;

    /// <summary>
    /// Static, so every instance of this script shares one building, which is replaced wholesale
    /// when a level loads.
    /// </summary>
    public static Building building;

    /// <summary>
    /// Indexed by the integer value of Building.TILETYPE, so it needs entries in enum order up to
    /// Absorptive at index 4.
    /// </summary>
    [SerializeField] List<Tile> tiles;

    public int width = 60;
    public int height = 16;

    public bool editing;

    private SELECTIONMODE selectionMode = SELECTIONMODE.Pillar;
    private Vector3 editingRoomsMousePos;
    private bool hasRoomIDOriginMousePos;
    /// <summary>
    /// The room mark applied when the left button is released in zone mode: 1 marks a scoring zone
    /// and 0 clears it.
    /// </summary>
    private char roomID;
    private bool isEditingRooms;
    /// <summary>
    /// Tiles per world unit; 2 makes each tile half a unit wide.
    /// </summary>
    public int tileScaleWidth = 2;
    public int tileScaleHeight = 2;

    // Start is called before the first frame update
    void Start()
    {
        LevelFilepath = string.Empty;
        building = new Building(width, height, coverageMapTilemap, coverageMapTile, editing);

        // Needs a GameObject named LevelManager carrying a LevelHandler; the path it returns is
        // the level that is loaded.
        LevelHandler handler = GameObject.Find("LevelManager").GetComponent<LevelHandler>();
        BuildFromTextFile(handler.getLevel());

        RemakeTilemap();
    }

    void BuildFromTextFile(string filepath){
        LevelFilepath = filepath;
        // The path is kept so that later saves overwrite the same file.
        building = new Building(filepath, coverageMapTilemap, coverageMapTile, editing);
    }

    // Update is called once per frame
    void Update()
    {   
        // Coverage colours are redrawn every frame, in play as well as editing; the rest of Update
        // is editor-only.
        building.coverageMap.SetTileColors();
        if (!editing)
            return;
        if (Input.GetKeyDown(KeyCode.E))
        {
            building.Clear();
            RemakeTilemap();
        }
        // Key 1 depends on the mode: it selects Pillar when editing walls and mark value 1 when
        // editing zones. Keys 2 and 3 act only in wall mode.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (!isEditingRooms)
            {
                selectionMode = SELECTIONMODE.Pillar;
                editorText.text = "Placing Pillars";
            }
            else
            {
                roomID = (char) 1;
                editorText.text = "Placing Scoring Zone";
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) && !isEditingRooms)
        {
            selectionMode = SELECTIONMODE.Thinwall;
            editorText.text = "Placing Thin Walls";
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) && !isEditingRooms)
        {
            selectionMode = SELECTIONMODE.Thickwall;
            editorText.text = "Placing Thick Walls";
        }
        else if (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.BackQuote))
        {
            if (!isEditingRooms)
            {
                selectionMode = SELECTIONMODE.Delete;
                editorText.text = "Deleting Walls";
            }
            else
            {
                editorText.text = "Deleting Scoring Zones";
                roomID = (char)0;
            }
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Toggling also resets the wall tool and the room mark to their defaults, so the
            // labels set here match the state.
            isEditingRooms = !isEditingRooms;
            GeneralEditorText.text = isEditingRooms ? "Editing Scoring Zone:" : "Editing Walls:";
            editorText.text = isEditingRooms ? "Placing Scoring Zone" : "Placing Pillars";
            selectionMode = SELECTIONMODE.Pillar;
            roomID = (char) 1;
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            // The first save without a path lets SaveLoadScript choose one, and the returned path
            // is stored so the next save overwrites that file.
            if(LevelFilepath.Equals(string.Empty)){
                LevelFilepath = building.SaveBuilding();
            } else {
                LevelFilepath = building.SaveBuilding(LevelFilepath);
            }
        }

        HandleMouseInput();
    }

    void HandleMouseInput(){
        // In wall mode, holding the button paints under the cursor every frame; Shift or the
        // Delete tool turns left clicks into erasing.
        if (Input.GetMouseButton(0))
        {
            if (!isEditingRooms)
            {
                Vector2Int tilePos = GetMouseTilePos();
                if (selectionMode == SELECTIONMODE.Delete || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.None);
                    RemakeTilemap();
                }
                else if (selectionMode == SELECTIONMODE.Thinwall)
                {
                    building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.Regular);
                    RemakeTilemap();
                }
                else if (selectionMode == SELECTIONMODE.Thickwall)
                {
                    building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.Reflective);
                    RemakeTilemap();
                }
                else if (selectionMode == SELECTIONMODE.Pillar)
                {
                    building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.Pillar);
                    RemakeTilemap();
                }
                else if (selectionMode == SELECTIONMODE.Window)
                {
                    building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.Window);
                    RemakeTilemap();
                }
            } else
            {
                // Only the first held frame records the drag origin. The rectangle is applied on
                // release, with roomID for the left button and 0 for the right.
                if (!hasRoomIDOriginMousePos)
                {
                    editingRoomsMousePos = Input.mousePosition;
                    hasRoomIDOriginMousePos = true;
                }
            }

        }
        else if (Input.GetMouseButton(1))
        {
            // The right button erases walls whatever tool is selected.
            if (!isEditingRooms)
            {
                Vector2Int tilePos = GetMouseTilePos();

                building.SetTileType(tilePos.x, tilePos.y, Building.TILETYPE.None);
                RemakeTilemap();
            }
            else
            {
                if (!hasRoomIDOriginMousePos)
                {
                    editingRoomsMousePos = Input.mousePosition;
                    hasRoomIDOriginMousePos = true;
                }
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isEditingRooms && hasRoomIDOriginMousePos)
            {
                building.coverageMap.SetMouseRectOverRoom(editingRoomsMousePos, Input.mousePosition, roomID);
                // Clearing the flag lets the next drag record a new origin.
                hasRoomIDOriginMousePos = false; 
            }
        } else if (Input.GetMouseButtonUp(1))
        {
            if (isEditingRooms && hasRoomIDOriginMousePos)
            {
                building.coverageMap.SetMouseRectOverRoom(editingRoomsMousePos, Input.mousePosition, (char)0);
                hasRoomIDOriginMousePos = false;
            }
        }
    }

    /// <summary>
    /// Gets the mouse position in world coordinates then converts
    /// it into tile coordinates.
    /// </summary>
    /// <returns></returns>
    Vector2Int GetMouseTilePos(){
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;

        // Example with width 60 and scale 2: a world x of -3.2 gives -6.4 + 30 = 23.6, truncated
        // to column 23. Positions outside the grid are rejected later by SetTileType.
        return new Vector2Int((int)(mousePos.x*tileScaleWidth+width/2), (int)(mousePos.y*tileScaleHeight+height/2) );
    }

    /// <summary>
    /// Merges wall tiles into rectangular BoxCollider2D components, one per straight run of a
    /// single material, attached to that material's parent object.
    /// </summary>
    void RemakeCollisionBoxes(){
        // Old colliders are removed first. Destroy takes effect at the end of the frame, so old
        // and new components exist together until then.
        BoxCollider2D[] boxes = RegularWallsParent.GetComponents<BoxCollider2D>();
        for (int i = 0; i < boxes.Length; i++)
        {
            Destroy(boxes[i]);
        }
        boxes = AbsorptiveWallsParent.GetComponents<BoxCollider2D>();
        for (int i = 0; i < boxes.Length; i++)
        {
            Destroy(boxes[i]);
        }
        boxes = ReflectiveWallsParent.GetComponents<BoxCollider2D>();
        for (int i = 0; i < boxes.Length; i++)
        {
            Destroy(boxes[i]);
        }

        // Marks tiles already covered by a collider. It is padded by one cell on every side and
        // indexed with a +1 offset, so the run searches can look one tile past the grid edge and
        // stay inside the array.
        int[,] isCombined = new int[width + 2, height + 2];

        for (int i = 0; i < width; i++)
        {
            int boundaryXMarker = i + 1;

            for (int j = 0; j < height; j++)
            {
                int boundaryYMarker = j + 1;

                if (isCombined[boundaryXMarker, boundaryYMarker] == 0)
                {
                    // Pillars report their strongest neighbouring material, so they merge into
                    // adjacent runs of it; empty, window and door tiles get no collider.
                    Building.TILETYPE matchType = building.GetWallStrength(i, j);
                    if (matchType == Building.TILETYPE.None)
                        continue;

                    int searchMaxX = 0, searchMaxY = 0;

                    Building.TILETYPE currentType = building.GetWallStrength(i, j);

                    //Search Horizontally
                    while (matchType == currentType)
                    {
                        // Each step looks one tile further. The loop stops on a different
                        // material, which includes off-grid None, or on an already claimed tile.
                        // The decrement afterwards turns the count into tiles beyond the first, so
                        // a run of three Regular tiles ends with searchMaxX = 2.
                        searchMaxX++;
                        currentType = building.GetWallStrength(i + searchMaxX, j);

                        if (isCombined[boundaryXMarker + searchMaxX, boundaryYMarker] != 0)
                            break;
                    }
                    searchMaxX--;

                    //Search vertically
                    currentType = building.GetWallStrength(i, j);

                    while (matchType == currentType)
                    {
                        searchMaxY++;
                        currentType = building.GetWallStrength(i, j + searchMaxY);

                        if (isCombined[boundaryXMarker, boundaryYMarker + searchMaxY] != 0)
                            break;
                    }
                    searchMaxY--;

                    float leftBoundX, leftBoundY, rightBoundX, rightBoundY;

                    leftBoundX = 0;
                    leftBoundY = 0;
                    rightBoundX = 0;
                    rightBoundY = 0;

                    float worldleftBoundX, worldleftBoundY, worldrightBoundX, worldrightBoundY;

                    worldleftBoundX = 0;
                    worldleftBoundY = 0;
                    worldrightBoundX = 0;
                    worldrightBoundY = 0;

                    // The longer direction wins and only that run is claimed; on a tie, including
                    // a lone tile, the horizontal branch is taken.
                    if (searchMaxY > searchMaxX)
                    {
                        for (int k = 0; k <= searchMaxY; k++)
                        {
                            isCombined[boundaryXMarker, boundaryYMarker + k] = 1;
                        }

                        leftBoundX = i;
                        leftBoundY = j;

                        rightBoundX = i + 1;
                        rightBoundY = j + searchMaxY + 1;

                        worldleftBoundX = ((leftBoundX - (width / 2)) / tileScaleWidth);
                        worldleftBoundY = ((leftBoundY - (height / 2)) / tileScaleHeight);
                        worldrightBoundX = ((rightBoundX - (width / 2)) / tileScaleWidth);
                        worldrightBoundY = ((rightBoundY - (height / 2)) / tileScaleHeight);
                    }
                    else
                    {
                        for (int k = 0; k <= searchMaxX; k++)
                        {
                            isCombined[boundaryXMarker + k, boundaryYMarker] = 1;
                        }

                        leftBoundX = i;
                        leftBoundY = j;

                        rightBoundX = i + searchMaxX + 1;
                        rightBoundY = j + 1;

                        // Grid bounds become local offsets by subtracting half the grid and
                        // dividing by the tile scale. With width 60 and scale 2, a run from x 10
                        // to 13 spans -10 to -8.5.
                        worldleftBoundX = ((leftBoundX - (width / 2)) / tileScaleWidth);
                        worldleftBoundY = ((leftBoundY - (height / 2)) / tileScaleHeight);
                        worldrightBoundX = ((rightBoundX - (width / 2)) / tileScaleWidth);
                        worldrightBoundY = ((rightBoundY - (height / 2)) / tileScaleHeight);
                    }

                    // Pillars never reach this switch as their own type, because GetWallStrength
                    // already returned the material they join.
                    GameObject ownerParent = RegularWallsParent;
                    switch (matchType)
                    {
                        case Building.TILETYPE.Reflective:
                            ownerParent = ReflectiveWallsParent;
                            break;
                        case Building.TILETYPE.Absorptive:
                            ownerParent = AbsorptiveWallsParent;
                            break;
                        case Building.TILETYPE.Regular:
                        default:
                            ownerParent = RegularWallsParent;
                            break;
                    }

                    BoxCollider2D boundingBox = ownerParent.AddComponent<BoxCollider2D>();
                    float sizeX = worldrightBoundX - worldleftBoundX;
                    float sizeY = worldrightBoundY - worldleftBoundY;

                    // BoxCollider2D offset is the box centre, so the run above, with size 1.5, is
                    // centred at -9.25.
                    boundingBox.offset = new Vector2(worldleftBoundX + sizeX / 2, worldleftBoundY + sizeY / 2);
                    boundingBox.size = new Vector2(sizeX, sizeY);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the wall tilemap from the building, then its colliders.
    /// </summary>
    void RemakeTilemap()
    {
        // The whole map is cleared and each non-empty tile is drawn again, so removed tiles
        // disappear without separate tracking.
        tilemap.ClearAllTiles();
        for (int i = 0; i < building.width; i++)
        {
            for (int j = 0; j < building.height; j++)
            {
                if (building.buildingTiles[i, j] != Building.TILETYPE.None)
                {
                    Tile tile = tiles[(int)Building.TILETYPE.Pillar];
                    switch (building.buildingTiles[i, j])
                    {
                        case Building.TILETYPE.Reflective:
                            tile = tiles[(int)Building.TILETYPE.Reflective];
                            break;
                        case Building.TILETYPE.Absorptive:
                            tile = tiles[(int)Building.TILETYPE.Absorptive];
                            break;
                        case Building.TILETYPE.Regular:
                            tile = tiles[(int)Building.TILETYPE.Regular];
                            break;
                        case Building.TILETYPE.Pillar:
                            tile = tiles[(int)Building.TILETYPE.Pillar];
                            break;
                        case Building.TILETYPE.None:
                            tile = null;
                            break;
                        default:
                            break;
                    }

                    if (tile != null)
                    {
                        // Cells are shifted by half the grid so the building is centred on the
                        // tilemap origin.
                        Vector3Int position = new Vector3Int(i - width / 2, j - height / 2, 0);
                        tilemap.SetTile(position, tile);
                        tile.color = Color.white;
                        if (building.IsTileVertical(i,j))
                        {
                            // Vertical tiles are rotated 90 degrees about z so the wall art runs
                            // along the column.
                            tilemap.SetTransformMatrix(position, Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 90), Vector3.one));
                        }
                    }
                }
            }
        }
        
        // Colliders are rebuilt after every redraw, so they come from the current grid.
        RemakeCollisionBoxes();
    }
}
