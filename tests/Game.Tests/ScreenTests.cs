/*
 * Plays the game end to end. Every test starts it through Host.Start on an empty data folder and
 * feeds Host.Run script lines: button clicks, keys, mouse presses at screen pixels and waits. It
 * then checks scene objects found by name, the level files on disk and the static
 * TileHouseScript.building. Host.At and Host.AtTile turn world points and wall tiles into the
 * pixels used in those lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Building.TILETYPE;

/// <summary>The jobs that are screens, driven through the example's scenes, frames and input.</summary>
public class ScreenTests
{
    [Fact]
    public void MainMenuWritesTheDefaultLevelsAndStartsTheMusicOnce()
    {
        // The returned folder path ends in a separator, since file names are appended to it
        // directly.
        string levels = Host.Start();
        Host.Run("wait 0.1");
        Assert.Equal(new[] { "level1.txt", "level2.txt", "level3.txt", "level4.txt" }, Directory.GetFiles(levels).Select(Path.GetFileName).Order());
        // The written level2 matches the shipped Levels/level2.txt with one more "\n".
        Assert.Equal(File.ReadAllText("Levels/level2.txt") + "\n", File.ReadAllText(levels + "level2.txt"));
        Assert.True(Host.Find<AudioSource>("MainMusic(Clone)").isPlaying);
        Assert.Equal(1, Host.Count("TempMusic(Clone)"));

        Host.Run("click LevelManager setCurLevel 0", "wait 0.1", "click homeButton gohome", "wait 0.1");
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Equal(1, Host.Count("LevelManager"));
        // Going to a level and home again must not add a second manager or a second copy of either
        // music object.
        Assert.Equal(1, Host.Count("MainMusic(Clone)"));
        Assert.Equal(1, Host.Count("TempMusic(Clone)"));
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesAndQuitEndsTheRun()
    {
        Host.Start();
        Host.Run("click Menu clickEdit");
        Assert.NotNull(GameObject.Find("LevelSelect"));
        Assert.Null(GameObject.Find("Title"));
        Host.Run("click Menu clickReturnToMenu");
        Assert.NotNull(GameObject.Find("Title"));
        Host.Run("click Menu clickPlay");
        Assert.NotNull(GameObject.Find("runButton"));
        Assert.False(Engine.quitRequested);
        Host.Run("click homeButton gohome", "click Menu clickQuit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void LevelChoiceOpensTheEditorOrThePlaySceneWithTheLevelAtThatPlaceByName()
    {
        string levels = Host.Start();
        for (int n = 5; n <= 9; n++)
            File.WriteAllText(levels + "level" + n + ".txt", "");
        Assert.Equal(Enumerable.Range(1, 9).Select(n => levels + "level" + n + ".txt"), SaveLoadScript.GetLevelNames());

        // Level indices start at 0, so 2 opens level3.txt.
        Host.Run("click LevelManager setEditMode true", "click LevelManager setCurLevel 2", "wait 0.1");
        Assert.True(Host.Find<TileHouseScript>("House").editing);
        Assert.Equal(levels + "level3.txt", Host.Find<LevelHandler>("LevelManager").getLevel());
        Assert.Equal(Reflective, TileHouseScript.building.buildingTiles[45, 10]);

        Host.Run("click LevelManager setEditMode false", "click LevelManager setCurLevel 0", "wait 0.1");
        Assert.False(Host.Find<TileHouseScript>("House").editing);
        Assert.Equal(Reflective, TileHouseScript.building.buildingTiles[20, 5]);

        // Index 9 is past the nine files: the error is printed, the play scene still loads, and
        // the level falls back to level1.txt.
        string output = Host.Run("click LevelManager setCurLevel 9", "wait 0.1");
        Assert.Contains("Error! Invalid levle number!", output);
        Assert.NotNull(GameObject.Find("runButton"));
        Assert.Equal(levels + "level1.txt", Host.Find<LevelHandler>("LevelManager").getLevel());
    }

    [Fact]
    public void EditorPaintsErasesRebuildsCollidersMarksZonesAndSavesTheOpenedLevel()
    {
        string levels = Host.Start();
        // Alpha1, Alpha2 and Alpha3 select pillar, regular and reflective, as the row checked
        // below shows, and dragging over tiles 12 to 14 paints all three.
        Host.Run("click LevelManager setEditMode true", "click LevelManager setCurLevel 1", "wait 0.1", "key E",
            "key Alpha1", "down 0 " + Host.AtTile(10, 5), "up 0",
            "key Alpha2", "down 0 " + Host.AtTile(12, 5), "move " + Host.AtTile(13, 5), "move " + Host.AtTile(14, 5), "up 0",
            "key Alpha3", "down 0 " + Host.AtTile(16, 5), "up 0");
        Building building = TileHouseScript.building;
        Assert.Equal(new[] { Building.TILETYPE.Pillar, None, Regular, Regular, Regular, None, Reflective }, Enumerable.Range(10, 7).Select(i => building.buildingTiles[i, 5]));
        Assert.Equal(1, building.buildingTiles.Cast<Building.TILETYPE>().Count(t => t == Building.TILETYPE.Pillar));

        // Delete mode erases tile 12, LeftShift with Alpha2 erases 13, and mouse button 1 erases
        // 14.
        Host.Run("key Delete", "down 0 " + Host.AtTile(12, 5), "up 0", "key Alpha2");
        Engine.SetKey(KeyCode.LeftShift, true);
        Host.Run("down 0 " + Host.AtTile(13, 5), "up 0");
        Engine.SetKey(KeyCode.LeftShift, false);
        Host.Run("down 1 " + Host.AtTile(14, 5), "up 1");
        Assert.Equal(new[] { Building.TILETYPE.Pillar, None, None, None, None, None, Reflective }, Enumerable.Range(10, 7).Select(i => building.buildingTiles[i, 5]));
        BoxCollider2D box = Assert.Single(GameObject.Find("ReflectiveWalls").GetComponents<BoxCollider2D>());
        // The one reflective tile, (16,5), is centred at ((16 - 29.5) / 2, (5 - 7.5) / 2) =
        // (-6.75, -1.25) and is half a unit square.
        Assert.Equal((new Vector2(-6.75f, -1.25f), new Vector2(0.5f, 0.5f)), (box.offset, box.size));
        Assert.Single(GameObject.Find("RegularWalls").GetComponents<BoxCollider2D>());

        // At four zone cells a unit, the Tab drag marks columns 39 to 52 and rows 7 to 20 (14 by
        // 14), and the BackQuote drag clears columns 43 to 48 and rows 12 to 16 (6 by 5).
        Host.Run("key Tab", "down 0 " + Host.At(-5.1f, -2.1f), "move " + Host.At(-1.9f, 1.1f), "up 0",
            "key BackQuote", "down 0 " + Host.At(-4.1f, -0.9f), "move " + Host.At(-2.9f, 0.1f), "up 0");
        Assert.Equal("Deleting Scoring Zones", Host.Find<Text>("editorText").text);
        char[,] zones = building.coverageMap.roomIndex;
        Assert.Equal(14 * 14 - 6 * 5, zones.Cast<char>().Count(z => z == 1));
        Assert.Equal((char)1, zones[40, 8]);
        Assert.Equal((char)0, zones[44, 13]);

        Host.Run("key S");
        var saved = new Building(levels + "level2.txt", building.coverageMap.tilemap, building.coverageMap.tile, true);
        Assert.Equal(building.buildingTiles, saved.buildingTiles);
        Assert.Equal(zones, saved.coverageMap.roomIndex);
        // S writes back to the opened level2.txt, so the folder still holds four files.
        Assert.Equal(4, Directory.GetFiles(levels).Length);
    }

    [Fact]
    public void EditorOpenedOnItsOwnSavesToANewLevelThenToThatSameFile()
    {
        string levels = Host.Start();
        // With LevelManager destroyed, the first save takes the next free name, level5.txt, and
        // the second reuses it.
        Object.Destroy(GameObject.Find("LevelManager"));
        SceneManager.LoadScene("LevelEditor");
        Host.Run("wait 0.1", "key Alpha2", "down 0 " + Host.AtTile(3, 3), "up 0", "key S");
        Assert.StartsWith("60\r\n16\r\n", File.ReadAllText(levels + "level5.txt"));
        Host.Run("down 0 " + Host.AtTile(4, 3), "up 0", "key S");
        Assert.Equal(5, Directory.GetFiles(levels).Length);
        Assert.Equal(Regular, new Building(levels + "level5.txt", TileHouseScript.building.coverageMap.tilemap, TileHouseScript.building.coverageMap.tile, true).buildingTiles[4, 3]);
    }

    [Fact]
    public void DroppedRouterRunsWavesAndScoresThePercentageItPainted()
    {
        Host.Start();
        Host.Run("click LevelManager setCurLevel 0", "wait 0.1");
        Assert.Equal("Get the best coverage with your router!", Host.Find<Text>("tasksText").text);
        // The press at pixel (1869, 1036) takes the router icon, and dropping it at the screen
        // centre places the router at the world origin.
        Host.Run("down 0 1869 1036", "move 960 540", "up 0", "wait 0.1");
        Assert.Null(GameObject.Find("routerIcon"));
        GameObject router = GameObject.Find("Router(Clone)");
        Assert.Equal(Vector3.zero, router.transform.position);

        // While the run goes on, a 54-pixel drag (one unit) leaves the router where it is.
        Host.Run("click runButton activate", "wait 1", "down 0 960 540", "move 1014 540", "up 0");
        Assert.StartsWith("Calculating.", Host.Find<Text>("calculatingText").text);
        Assert.Equal(1, Host.Find<AudioSource>("TempMusic(Clone)").volume);
        Assert.Equal(Vector3.zero, router.transform.position);
        Assert.Null(GameObject.Find("pauseBox"));

        Host.Run("wait 45");
        float coverage = TileHouseScript.building.coverageMap.GetCoverage();
        Assert.InRange(coverage, 10, 100);
        Assert.Equal("Score is " + coverage.ToString("F4"), Host.Find<Text>("scoreText").text);
        Assert.Null(GameObject.Find("calculatingText"));
        Assert.Equal(0, Host.Find<AudioSource>("TempMusic(Clone)").volume);

        // Once the score is shown, the same drag moves the router one unit.
        Host.Run("down 0 960 540", "move 1014 540", "up 0");
        Assert.Equal(1, router.transform.position.x, 3);
        Host.Run("click pauseButton togglePause");
        Assert.Null(GameObject.Find("pauseBox"));
        // The first toggle leaves no pause box, and the second shows it.
        Host.Run("click pauseButton togglePause");
        Assert.NotNull(GameObject.Find("pauseBox"));
    }

    [Fact]
    public void ReflectiveWallCastsAShadowAndRegularWallHalvesWhatPassesThrough()
    {
        float open = PaintedBehindWall(None), regular = PaintedBehindWall(Regular), reflective = PaintedBehindWall(Reflective);
        Assert.InRange(regular / open, 0.3f, 0.7f);
        Assert.InRange(reflective / open, 0, 0.05f);
    }

    /// <summary>One wave from the centre against a wall 2 units to the right; the signal painted 3 to 6 units out.</summary>
    static float PaintedBehindWall(Building.TILETYPE wall)
    {
        // Each call restarts the game and rewrites level1.txt with its own wall.
        string levels = Host.Start();
        // Column 34 of rows 2 to 13 holds the wall: its centre is (34 - 29.5) / 2 = 2.25 units
        // right, and its tile centres run from -2.75 to 2.75 units high.
        string rows = string.Concat(Enumerable.Range(0, 16).Select(j => string.Join(",", Enumerable.Range(0, 60).Select(i => i == 34 && j > 1 && j < 14 ? (int)wall : 0)) + "\r\n"));
        // The 16 tile rows are followed by 120 by 32 zone values, all 0, so no zones are marked.
        File.WriteAllText(levels + "level1.txt", "60\r\n16\r\n" + rows + string.Concat(Enumerable.Repeat("0,", 120 * 32)) + "\n");
        Host.Run("click LevelManager setCurLevel 0", "wait 0.1", "down 0 1869 1036", "move 960 540", "up 0", "wait 0.1");
        GameObject.Find("Router(Clone)").GetComponent<spawn>().numIterations = 1;
        Host.Run("click runButton activate", "wait 2");
        float[,] map = TileHouseScript.building.coverageMap.map;
        // Zone rows 9 to 22 span -1.75 to 1.75 units, within the wall's height.
        return Enumerable.Range(72, 12).Sum(x => Enumerable.Range(9, 14).Sum(y => map[x, y]));
    }
}
