/*
 * Static helpers for level text files in a levels folder under Unity's persistent data path. They
 * list the files, write a file with overwrite or to the next free numbered name, and read a file
 * back.
 */
using System.IO;
using UnityEngine;

public static class SaveLoadScript
{
    static string baseFilepath = Application.persistentDataPath;
    public static string levelsFilepath = (baseFilepath + "/levels/");

    public static void Setup ()
    {
        // Reads the path again at call time, since the static fields capture it when the class
        // first loads.
        baseFilepath = Application.persistentDataPath;
        levelsFilepath = baseFilepath + "/levels/";
    }

    /// <summary>
    /// Returns full file paths, sorted by name.
    /// </summary>
    public static string[] GetLevelNames()
    {
        SetUpFolders();
        // Lists every file in the folder, whatever its extension.
        string[] names = Directory.GetFiles(levelsFilepath);
        System.Array.Sort(names);
        return names;
    }

    public static void SetUpFolders()
    {
        if (!Directory.Exists(levelsFilepath))
        {
            Directory.CreateDirectory(levelsFilepath);
        }
    }

    public static string SaveLevel(string levelData, string filename)
    {

        // Passing false overwrites any existing file. WriteLine appends a line break after the
        // data.
        StreamWriter writer = new StreamWriter(filename, false);
        writer.WriteLine(levelData);
        writer.Close();

        return filename;
    }

    public static string SaveLevel(string LevelData)
    {
        SetUpFolders();

        int num = 1;
        // If level1 and level2 exist, num ends at 3. If only level2 exists, level1 is reused
        // first.
        while (System.IO.File.Exists(levelsFilepath + "level" + num + ".txt"))
        {
            num += 1;
        }

        SaveLoadScript.SaveLevel(LevelData, levelsFilepath + "level" + num + ".txt");

        return levelsFilepath + "level" + num + ".txt";
    }

    public static bool LoadLevel(string filepath, out string levelData)
    {
        StreamReader reader = new StreamReader(filepath);
        levelData = reader.ReadToEnd();
        reader.Close();

        // Returns true whenever the read does not throw.
        return true;

    }
}
