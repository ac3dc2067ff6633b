// The start: what Unity does for the game's scripts. It builds the four scenes with the objects and
// fields the scripts look up, loads mainMenu, then steps frames and feeds the input of a script.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Runs the script file named by the first argument, or standard input when none is given, one
    /// line per Script.Do call, after Scenes.Start has already run two frames.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.Start();
        using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        // The quit flag is tested before each read, so once a script calls Application.Quit no
        // further line is consumed.
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
            Script.Do(line);
    }
}

/// <summary>The scenes as the Unity project lays them out; art is blank placeholders.</summary>
public static class Scenes
{
    public static void Start()
    {
        Engine.Reset();
        Engine.RegisterScene("mainMenu", MainMenu);
        // sceneOne holds only the camera and the two menu objects; LevelEditor is the house with
        // editing on, and testScene is the same house with editing off plus the run interface.
        Engine.RegisterScene("sceneOne", () => { Camera(); Menus(); });
        Engine.RegisterScene("LevelEditor", () => House(true));
        Engine.RegisterScene("testScene", TestScene);
        SceneManager.LoadScene("mainMenu");
        // The load happens at the end of the first frame; the second runs the menu's Starts, as
        // the player does before it takes any input.
        Engine.Step();
        Engine.Step();
    }

    static void MainMenu()
    {
        Camera();
        var handler = new GameObject("LevelManager").AddComponent<LevelHandler>();
        string levels = Path.Combine(AppContext.BaseDirectory, "Levels");
        // Reads level1.txt to level4.txt from a Levels folder beside the program; a missing file
        // throws out of the frame that loads the menu, and nothing here catches it.
        TextAsset[] defaults = Enumerable.Range(1, 4).Select(n => new TextAsset(File.ReadAllText(Path.Combine(levels, "level" + n + ".txt")))).ToArray();
        (handler.defLevel1, handler.defLevel2, handler.defLevel3, handler.defLevel4) = (defaults[0], defaults[1], defaults[2], defaults[3]);
        // MakePrefab takes both music objects out of the scene list, so no frame sends them Start
        // or Update while they sit in the handler's fields.
        handler.mainMusic = Engine.MakePrefab(new GameObject("MainMusic", typeof(AudioSource), typeof(mainMusicHandler)));
        handler.tempMusic = Engine.MakePrefab(new GameObject("TempMusic", typeof(AudioSource), typeof(testMusic)));
        var title = new GameObject("Title", typeof(Text));
        Set(title.AddComponent<FancyMenuStuff>(), ("title", title.GetComponent<Text>()));
        Menus();
    }

    static void Menus()
    {
        new GameObject("Menu", typeof(MenuOptions));
        new GameObject("LevelSelect", typeof(LevelSelectDisplay));
    }

    static void Camera()
    {
        // With the camera 10 units back and orthographicSize 10, ScreenToWorldPoint maps one pixel
        // to 20 / 1080, about 0.0185 world units, so screen point (1920, 540) lands near (17.8,
        // 0).
        var camera = new GameObject("Main Camera", typeof(UnityEngine.Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<UnityEngine.Camera>().orthographicSize = 10;
    }

    /// <summary>The floor plan: wall tilemap, coverage tilemap, the tagged collider parents and the texts.</summary>
    static void House(bool editing)
    {
        Camera();
        var house = new GameObject("House");
        var script = house.AddComponent<TileHouseScript>();
        script.editing = editing;
        // Both tilemaps are children of House, so they are removed with it when another scene
        // loads.
        script.coverageMapTilemap = Child(new GameObject("CoverageMap", typeof(Tilemap)), house).GetComponent<Tilemap>();
        script.coverageMapTile = new Tile { name = "coverage" };
        script.editorText = new GameObject("editorText", typeof(Text)).GetComponent<Text>();
        script.GeneralEditorText = new GameObject("generalEditorText", typeof(Text)).GetComponent<Text>();
        // tiles gets one Tile for each of the first five names of Building.TILETYPE, in the enum's
        // order, each named after its value.
        Set(script, ("tilemap", Child(new GameObject("Walls", typeof(Tilemap)), house).GetComponent<Tilemap>()),
            ("tiles", Enum.GetNames<Building.TILETYPE>().Take(5).Select(n => new Tile { name = n }).ToList()),
            ("ReflectiveWallsParent", new GameObject("ReflectiveWalls") { tag = "Reflective" }),
            ("RegularWallsParent", new GameObject("RegularWalls") { tag = "Regular" }),
            ("AbsorptiveWallsParent", new GameObject("AbsorptiveWalls") { tag = "Absorptive" }));
    }

    static void TestScene()
    {
        House(false);
        var inventory = Ui("Inventory", 0, 0, typeof(UIPositionSetScript));
        var particle = Engine.MakePrefab(new GameObject("WiFiParticle", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(WiFiParticle)));
        particle.GetComponent<CircleCollider2D>().radius = 0.05f;
        var router = Engine.MakePrefab(new GameObject("Router", typeof(spawn), typeof(spawnRouter), typeof(WifiParticlePool), typeof(circleRenderScript)));
        // Copy points references to the original's own parts at the copy's parts, so an
        // instantiated router's spawn uses that router's own pool, while wifi and particlePrefab
        // still name the particle prefab.
        var pool = router.GetComponent<WifiParticlePool>();
        pool.particlePrefab = particle;
        (router.GetComponent<spawn>().wifi, router.GetComponent<spawn>().particlePool) = (particle, pool);

        var calculating = Ui("calculatingText", 400, 60, typeof(Text), typeof(AnimateText));
        calculating.SetActive(false);
        var pauseBox = Ui("pauseBox", 600, 300);
        // scoreText is a child of pauseBox so the GetComponentInChildren below finds its Text.
        Child(Ui("scoreText", 500, 60, typeof(Text)), pauseBox);
        pauseBox.SetActive(false);
        var run = Ui("runButton", 76, 76, typeof(RunButton));
        // Long enough for spawn's 8 waves, 5 s apart, and the last wave's 5 s of fading.
        Set(run.GetComponent<RunButton>(), ("message", calculating), ("scoreDisplay", pauseBox.transform.GetComponentInChildren<Text>()),
            ("pauseDisplay", pauseBox), ("timeBeforeReset", 45f));
        var icon = Ui("routerIcon", 76, 76, typeof(dragDropScript));
        Set(icon.GetComponent<dragDropScript>(), ("rout", router), ("rnbtn", run.GetComponent<RunButton>()));
        var pause = Ui("pauseButton", 76, 76, typeof(toggleScript));
        Set(pause.GetComponent<toggleScript>(), ("pauseBox", pauseBox));
        Set(inventory.GetComponent<UIPositionSetScript>(), ("routerIcon", icon), ("extenderIcon", Ui("extenderIcon", 76, 76)),
            ("pauseButton", pause), ("runButton", run), ("calculatingText", calculating));
        Child(Ui("tasksText", 400, 100, typeof(Text)), Ui("tasksPanel", 400, 100, typeof(tasksPanelScript)));
        Ui("homeButton", 76, 76, typeof(GoHome));
    }

    /// <summary>
    /// Prepending RectTransform makes it the object's transform, which the cast below needs; width
    /// and height become the box, centred on the position, that the engine tests a press against.
    /// </summary>
    static GameObject Ui(string name, float width, float height, params Type[] types)
    {
        var go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject Child(GameObject child, GameObject parent)
    {
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>Sets serialized fields, as the scene file does.</summary>
    public static void Set(object target, params (string field, object value)[] fields)
    {
        // A name that matches no field makes GetField return null and the call throw
        // NullReferenceException; a value of the wrong type makes SetValue throw
        // ArgumentException.
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}

/// <summary>One line of an input script: click, key, down, move, up, wait, show; # starts a comment.</summary>
public static class Script
{
    /// <summary>
    /// Every handled command except show ends with one Engine.Step, so each such line costs at
    /// least a frame; blank lines, # comments, show and unknown commands cost none.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith('#'))
            return;
        switch (words[0])
        {
            case "click":
                Click(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "key":
                // The key is held through one frame, so GetKeyDown is true in that frame only; the
                // Step at the end then runs a frame with the key released.
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                Engine.SetKey(key, true);
                Engine.Step();
                Engine.SetKey(key, false);
                break;
            case "down":
                // The mouse moves before the button goes down, so the press frame reads the new
                // position; the button stays down until an up line, and move lines in between
                // change the position while it is held.
                Engine.SetMouse(Number(words[2]), Number(words[3]));
                Engine.SetButton(int.Parse(words[1]), true);
                break;
            case "move":
                Engine.SetMouse(Number(words[1]), Number(words[2]));
                break;
            case "up":
                Engine.SetButton(int.Parse(words[1]), false);
                break;
            case "wait":
                // The loop runs one frame fewer than the rounded count and the Step below adds the
                // last: wait 1 gives 1 / 0.02 = 50 frames, and wait 0 still gives one.
                for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 1 && !Engine.quitRequested; frames--)
                    Engine.Step();
                break;
            case "show":
                // Prints the text of the first Text on the named object or under it, or nothing
                // after the colon when either is missing; no frame passes.
                Console.WriteLine(words[1] + ": " + GameObject.Find(words[1])?.transform.GetComponentInChildren<Text>()?.text);
                return;
            default:
                Console.WriteLine("unknown line: " + line);
                return;
        }
        Engine.Step();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>What a button's onClick does: calls the public method on the object's scripts.</summary>
    static void Click(string name, string method, string arg)
    {
        // The lambda stores each looked-up method in call, and FirstOrDefault stops at the first
        // script with a public method of that name, so call ends as that script's method.
        GameObject target = GameObject.Find(name);
        MethodInfo call = null;
        Component script = target?.GetComponents<MonoBehaviour>().FirstOrDefault(c => (call = c.GetType().GetMethod(method)) != null);
        if (script == null)
        {
            Console.WriteLine("nothing to click: " + name + " " + method);
            return;
        }
        try
        {
            // A single argument is converted to the first parameter's type, so "3" becomes the int
            // 3 for an int parameter; with no argument the method is invoked with none.
            call.Invoke(script, arg == null ? null : new[] { Convert.ChangeType(arg, call.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }
}
