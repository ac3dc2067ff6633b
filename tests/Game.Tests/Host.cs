using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh data folder, and drives it by script lines.</summary>
static class Host
{
    /// <summary>Returns the levels folder.</summary>
    public static string Start()
    {
        UseNewDataFolder();
        Scenes.Start();
        return SaveLoadScript.levelsFilepath;
    }

    /// <summary>An empty data folder beside the tests; returns its path.</summary>
    public static string UseNewDataFolder()
    {
        string data = Path.Combine(AppContext.BaseDirectory, "data");
        if (Directory.Exists(data))
            Directory.Delete(data, true);
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        SaveLoadScript.Setup();
        return data;
    }

    /// <summary>Runs the lines and returns what the game printed.</summary>
    public static string Run(params string[] lines) => Capture(() => Array.ForEach(lines, Script.Do));

    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Screen pixels of a world point (camera size 10 on 1080 rows: 54 pixels a unit).</summary>
    public static string At(float x, float y) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + x * 54, 540 + y * 54);

    /// <summary>Screen pixels of the centre of a wall tile of the 60×16 grid.</summary>
    public static string AtTile(int i, int j) => At((i - 29.5f) / 2, (j - 7.5f) / 2);

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static int Count(string name) => Engine.scene.Count(g => g.name == name && g.IsLive);
}
