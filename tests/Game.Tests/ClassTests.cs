/*
 * Checks the game's model classes through their public calls: a Building and its CoverageMap on a
 * tilemap, the scored tiles of a loaded scene, the wall-and-pillar floor plan, and the particle
 * pool. Results are read back from the tile and zone arrays, from return values and, through
 * Host.Capture, from what the calls print. Engine state is static, so most tests reset it first
 * through NewTilemap, Engine.Reset or Host.Start. Engine.Step runs a frame where components must
 * start or update.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;
using static Building.TILETYPE;

/// <summary>The jobs that are classes, through their public calls, and the rules they rest on.</summary>
public class ClassTests
{
    static readonly Tile tile = new Tile();

    /// <summary>
    /// Engine.Reset runs before the map's GameObject is made, because that constructor adds the
    /// object to Engine.scene.
    /// </summary>
    static Tilemap NewTilemap()
    {
        Engine.Reset();
        return new GameObject("map", typeof(Tilemap)).GetComponent<Tilemap>();
    }

    [Fact]
    public void SavedBuildingLoadsBackWithItsTilesAndZones()
    {
        Host.UseNewDataFolder();
        Tilemap map = NewTilemap();
        var building = new Building(6, 3, map, tile, true);
        building.SetTileType(0, 0, Building.TILETYPE.Pillar);
        building.SetTileType(2, 1, Reflective);
        building.SetTileType(5, 2, Absorptive);
        // A cell one column past the 6-wide grid is logged as "out of bounds 6,0" instead of
        // throwing.
        Assert.Contains("out of bounds 6,0", Host.Capture(() => building.SetTileType(6, 0, Regular)));
        // The zone grid is twice as wide and high as the tile grid (12 by 6 here), so [11,5] is
        // its far corner, and that corner must survive saving.
        building.coverageMap.roomIndex[11, 5] = (char)1;

        var loaded = new Building(building.SaveBuilding(), map, tile, true);
        Assert.Equal((6, 3), (loaded.width, loaded.height));
        Assert.Equal(building.buildingTiles, loaded.buildingTiles);
        Assert.Equal(building.coverageMap.roomIndex, loaded.coverageMap.roomIndex);
    }

    [Fact]
    public void PillarTakesItsStrongestNeighbouringWall()
    {
        var building = new Building(5, 3, NewTilemap(), tile, false);
        building.SetTileType(1, 1, Building.TILETYPE.Pillar);
        Assert.Equal(Regular, building.GetWallStrength(1, 1));
        building.SetTileType(0, 1, Reflective);
        Assert.Equal(Reflective, building.GetWallStrength(1, 1));
        building.SetTileType(1, 2, Absorptive);
        building.SetTileType(2, 1, Regular);
        // Neighbours above and to the right count as well: Absorptive at (1,2) beats Reflective at
        // (0,1) and Regular at (2,1), so strength rises from Regular through Reflective to
        // Absorptive.
        Assert.Equal(Absorptive, building.GetWallStrength(1, 1));
        building.SetTileType(4, 0, Window);
        // A window reports None, and so does (5,0), one column past the 5-wide grid, without
        // throwing.
        Assert.Equal(None, building.GetWallStrength(4, 0));
        Assert.Equal(None, building.GetWallStrength(5, 0));
    }

    [Fact]
    public void FillCheckerboardRandomizeAndClearCoverTheWholeGrid()
    {
        var building = new Building(60, 16, NewTilemap(), tile, false);
        Func<Building.TILETYPE, int> count = type => building.buildingTiles.Cast<Building.TILETYPE>().Count(t => t == type);
        building.FillBuilding();
        Assert.Equal(960, count(Reflective));
        building.Checkerboard();
        // Checkerboard leaves 480 of the 960 cells Reflective, and (3,1) and (3,2), which sit one
        // row apart, differ.
        Assert.Equal((480, Reflective, None), (count(Reflective), building.buildingTiles[3, 1], building.buildingTiles[3, 2]));
        building.RandomizeBuilding();
        Assert.InRange(count(None), 100, 900);
        Assert.All(building.buildingTiles.Cast<Building.TILETYPE>(), t => Assert.InRange(t, None, Absorptive));
        building.Clear();
        Assert.Equal(960, count(None));
    }

    [Fact]
    public void MalformedLevelFilesAreLoggedAndShortOrMissingOnesThrow()
    {
        Tilemap map = NewTilemap();
        string path = Path.Combine(Host.UseNewDataFolder(), "malformed.txt");
        // The file gives width 3 and height 2, then two tile rows, then the 6 by 4 zone grid as 24
        // values; the x is the bad tile.
        File.WriteAllText(path, "3\r\n2\r\n1,x,2\r\n3,0,4\r\n" + string.Concat(Enumerable.Repeat("1,", 24)));
        Building building = null;
        string log = Host.Capture(() => building = new Building(path, map, tile, false));
        Assert.Contains("Malformed tile: x", log);
        Assert.Contains("Malformed save file. OOps. Length = 5", log);
        // The array is indexed [column, row]: row "1,x,2" fills [0,*,0] as Pillar, None, Regular,
        // and row "3,0,4" fills Reflective, None, Absorptive, so the unreadable x becomes None.
        Assert.Equal(new[,] { { Building.TILETYPE.Pillar, Reflective }, { None, None }, { Regular, Absorptive } }, building.buildingTiles);
        Assert.Equal((char)1, building.coverageMap.roomIndex[5, 3]);

        File.WriteAllText(path, "wide\r\n0\r\n");
        // A width that is not a number is logged, and the building is left with an empty tile
        // array.
        Assert.Contains("malformed width wide", Host.Capture(() => building = new Building(path, map, tile, false)));
        Assert.Equal(0, building.buildingTiles.Length);

        File.WriteAllText(path, "3\r\n2\r\n1,0,2\r\n");
        // A file with fewer rows than its height throws IndexOutOfRangeException, and a missing
        // file throws FileNotFoundException.
        Assert.Throws<IndexOutOfRangeException>(() => new Building(path, map, tile, false));
        Assert.Throws<FileNotFoundException>(() => new Building(path + ".gone", map, tile, false));
    }

    [Fact]
    public void CoverageIsThePercentageOverTheZonesWhenThereAreAnyElseOverTheWholeMap()
    {
        var coverage = new CoverageMap(4, 2, NewTilemap(), tile, false);
        coverage.StrongestTouch(0, 0, 1);
        coverage.StrongestTouch(1, 0, 0.5f);
        // The 4 by 2 map has 8 cells holding 1 and 0.5, so with no zones the coverage is 1.5 / 8 =
        // 18.75 percent.
        Assert.Equal(18.75f, coverage.GetCoverage(), 3);
        coverage.roomIndex[1, 0] = (char)1;
        coverage.roomIndex[2, 1] = (char)1;
        // Once zones exist only their cells count: (1,0) holds 0.5 and (2,1) holds 0, so 0.5 / 2 =
        // 25 percent.
        Assert.Equal(25f, coverage.GetCoverage(), 3);
    }

    [Fact]
    public void StrongestSignalIsKeptAndPaintedAtItsCell()
    {
        Tilemap map = NewTilemap();
        var coverage = new CoverageMap(4, 2, map, tile, false);
        coverage.StrongestWorldBased(0, 0, 0.8f);
        coverage.StrongestTouch(2, 1, 0.3f);
        // The weaker 0.3 at cell (2,1), where the world origin landed, is dropped, and (4,0) lies
        // past the 4-wide map, so the sum stays 0.8.
        coverage.StrongestTouch(4, 0, 1);
        Assert.Equal(0.8f, coverage.map[2, 1]);
        Assert.Equal(0.8f, coverage.map.Cast<float>().Sum(), 3);
        coverage.SetTileColors();
        // Tile positions are the map cells shifted by (-2,-1), so cell (2,1) is painted at tile
        // (0,0) with a hue of 0.2777 times its strength.
        Assert.Equal(Color.HSVToRGB(0.2777f * 0.8f, 1, 0.5f), map.GetColor(new Vector3Int(0, 0, 0)));
        Assert.Equal(default, map.GetColor(new Vector3Int(-2, -1, 0)));
        coverage.Reset();
        Assert.Equal(0, coverage.map.Cast<float>().Sum());
    }

    [Fact]
    public void ZoneRectangleIsTheSameWhicheverWayItIsDraggedAndClampsToTheMap()
    {
        Host.Start();
        Tilemap map = new GameObject("map", typeof(Tilemap)).GetComponent<Tilemap>();
        Vector3 Screen(float x, float y) => new Vector3(960 + x * 54, 540 + y * 54, 0);
        char[,] Drag(Vector3 from, Vector3 to)
        {
            var coverage = new CoverageMap(120, 32, map, tile, true);
            coverage.SetMouseRectOverRoom(from, to, (char)1);
            return coverage.roomIndex;
        }
        // At four zone cells a unit, centred on column 60 and row 16, x -1.1 falls in column 55
        // and 1.1 in column 64, and y -1.1 in row 11 and 0.6 in row 18, which gives 10 by 8 = 80
        // cells.
        char[,] zone = Drag(Screen(-1.1f, -1.1f), Screen(1.1f, 0.6f));
        Assert.Equal(10 * 8, zone.Cast<char>().Count(z => z == 1));
        Assert.Equal((char)1, zone[55, 11]);
        Assert.Equal((char)1, zone[64, 18]);
        Assert.Equal(zone, Drag(Screen(1.1f, 0.6f), Screen(-1.1f, -1.1f)));
        Assert.Equal(zone, Drag(Screen(-1.1f, 0.6f), Screen(1.1f, -1.1f)));
        Assert.Equal(zone, Drag(Screen(1.1f, -1.1f), Screen(-1.1f, 0.6f)));
        // Pixel (0,0) is about (-17.8, -10) in world units, beyond the lower-left corner, so the
        // rectangle clamps to columns 0 to 55 and rows 0 to 11, giving 56 by 12 cells.
        Assert.Equal(56 * 12, Drag(Screen(-1.1f, -1.1f), new Vector3(0, 0, 0)).Cast<char>().Count(z => z == 1));
    }

    [Fact]
    public void ScoredTilesRegisterAndShowResultsGivesItsThreeMessages()
    {
        Engine.Reset();
        ScoredTileHandler.instance = null;
        Tilemap map = null;
        Engine.RegisterScene("spec", () =>
        {
            GameObject cell = Engine.MakePrefab(new GameObject("cell", typeof(SpriteRenderer), typeof(ScoredNotTile)));
            Scenes.Set(cell.GetComponent<ScoredNotTile>(), ("sprite", cell.GetComponent<SpriteRenderer>()));
            // The outer group starts first, before the inner group it holds.
            TileGroup outer = new GameObject("outer", typeof(TileGroup)).GetComponent<TileGroup>();
            var go = new GameObject("spec", typeof(Tilemap), typeof(ScoredTileHandler), typeof(TileRect), typeof(TileGroup));
            Scenes.Set(outer, ("subGroups", new TileComposite[] { go.GetComponent<TileGroup>() }));
            map = go.GetComponent<Tilemap>();
            Scenes.Set(go.GetComponent<TileRect>(), ("upperRight", new Vector2Int(1, 0)));
            // The inner group covers the rectangle up to (1,0) and needs a signal of at least 15,
            // and the handler needs a score of 50.
            Scenes.Set(go.GetComponent<TileGroup>(), ("minWiFi", 15f), ("subGroups", new TileComposite[] { go.GetComponent<TileRect>() }));
            Scenes.Set(go.GetComponent<ScoredTileHandler>(), ("minScore", 50f), ("tiles", outer));
            map.SetTile(new Vector3Int(0, 0, 0), new ScoredTile { gameObject = cell });
            map.SetTile(new Vector3Int(1, 0, 0), new ScoredTile { gameObject = cell });
        });
        SceneManager.LoadScene("spec");
        Engine.Step();
        Engine.Step();
        ScoredTileHandler handler = ScoredTileHandler.instance;
        ScoredNotTile first = handler.scoreTiles[new Vector2Int(0, 0)], second = handler.scoreTiles[new Vector2Int(1, 0)];
        Assert.Equal(new Vector3(1.25f, 0.25f, 0), second.transform.position);
        // With no signal anywhere the minimum of 15 is not met.
        Assert.Equal("Level failed due to failure to follow specifications", handler.showResults());

        first.receiveSignal(30);
        first.receiveSignal(150);
        first.receiveSignal(20);
        // Only 30 is kept: the later 20 is weaker, and 150 does not raise it either.
        Assert.Equal(30, first.wifiStrength);
        Assert.Equal("Level failed due to failure to follow specifications", handler.showResults());
        second.receiveSignal(40);
        // Both tiles now pass 15, but the mean of 30 and 40 is 35, which is below 50; 30 and 90
        // later average 60.
        Assert.Equal("All specifications met but with only 35% coverage", handler.showResults());
        second.receiveSignal(90);
        Assert.Equal("Level successfully completed with 60% coverage", handler.showResults());
    }

    [Fact]
    public void FloorPlanInsertsPillarsIntoWallsAndDestroysWallsAndPillars()
    {
        var house = new House();
        Pillar left = new Pillar(0, 0), right = new Pillar(4, 0), middle = new Pillar(2, 0);
        house.pillars.AddRange(new[] { left, right, middle });
        var wall = new Wall(left, right, Wall.WALLTYPE.Reflective, house);
        house.walls.Add(wall);

        // The old wall is shortened to run from left to middle, and a new wall of the same type,
        // from middle to right, is appended to house.walls at index 1.
        wall.InsertBetween(middle);
        Wall added = house.walls[1];
        Assert.Equal((left, middle, middle, right, Wall.WALLTYPE.Reflective), (wall.start, wall.end, added.start, added.end, added.wallType));
        Assert.Equal(new[] { added }, right.walls);
        Assert.Equal(new[] { added, wall }, middle.walls);

        // Destroying a wall removes it from the house and from the lists of both its pillars.
        house.Destroy(wall);
        Assert.Equal(new[] { added }, house.walls);
        Assert.Empty(left.walls);
        Assert.Equal(new[] { added }, middle.walls);

        // Destroying a pillar also destroys every wall on it, so right loses its last wall.
        house.Destroy(middle);
        Assert.Empty(house.walls);
        Assert.Empty(right.walls);
        Assert.Equal(new[] { left, right }, house.pillars);
    }

    [Fact]
    public void EmptyParticlePoolGivesNothingUntilAParticleComesBack()
    {
        TileHouseScript.building = new Building(4, 4, NewTilemap(), tile, false);
        GameObject prefab = Engine.MakePrefab(new GameObject("particle", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(WiFiParticle)));
        var pool = new GameObject("pool").AddComponent<WifiParticlePool>();
        (pool.particlePrefab, pool.numberPrespawn) = (prefab, 2);
        Engine.Step();

        GameObject first = pool.SpawnNew();
        GameObject second = pool.SpawnNew(0.5f);
        // With the two prespawned particles both out, a third request gives null.
        Assert.Null(pool.SpawnNew());
        Assert.Equal(0.5f, second.GetComponent<WiFiParticle>().strength);
        Engine.Step();
        // One frame lowers the strength by 0.02 / 5.
        Assert.Equal(0.5f - 0.02f / 5, second.GetComponent<WiFiParticle>().strength, 4);
        // A returned particle is deactivated, and the next SpawnNew hands out that same object.
        pool.DestroyParticle(first, first.GetComponent<WiFiParticle>());
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.SpawnNew());
        Assert.Null(pool.SpawnNew());
    }
}
