/*
 * Keeps level selection alive across scene loads. On Awake it writes any of the four bundled
 * default levels that are missing to the levels folder. It then records the chosen level path and
 * the edit flag and loads either the editor or the play scene. It also instantiates both music
 * objects once.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelHandler : MonoBehaviour
{

    public TextAsset defLevel1;
    public TextAsset defLevel2;
    public TextAsset defLevel3;
    public TextAsset defLevel4;
    public GameObject mainMusic;
    public GameObject tempMusic;


    private string curLevel;

    private bool editMode;

    void Awake()
    {
        
        // Survives scene loads so the play or editor scene can read curLevel and editMode after
        // setCurLevel.
        DontDestroyOnLoad(transform.gameObject);

        

        CreateDefaultLevels();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Holds the text "null", not a null reference, until setCurLevel picks a level.
        curLevel = "null";

        //create levels folder 
        SaveLoadScript.SetUpFolders();

        // Music objects are created only when none is found by this name, so a later Start does
        // not stack a second copy of the music.
        if (GameObject.Find("MainMusic(Clone)") == null)
        {
            Instantiate(mainMusic);
            Instantiate(tempMusic);
        }

    }

    public void CreateDefaultLevels()
    {
        SaveLoadScript.SetUpFolders();

        // Files that already exist are left alone, so level1 to level4 keep any edits. Only
        // missing ones are rewritten from the TextAssets.
        if (!System.IO.File.Exists(Application.persistentDataPath + "/levels/level1.txt")) 
        {
            Debug.Log("Creating default level 1");
            SaveLoadScript.SaveLevel(defLevel1.text, Application.persistentDataPath + "/levels/level1.txt");
        }

        if (!System.IO.File.Exists(Application.persistentDataPath + "/levels/level2.txt"))
        {
            Debug.Log("Creating default level 2");
            SaveLoadScript.SaveLevel(defLevel2.text, Application.persistentDataPath + "/levels/level2.txt");
        }
        if (!System.IO.File.Exists(Application.persistentDataPath + "/levels/level3.txt"))
        {
            Debug.Log("Creating default level 3");
            SaveLoadScript.SaveLevel(defLevel3.text, Application.persistentDataPath + "/levels/level3.txt");
        }

        if (!System.IO.File.Exists(Application.persistentDataPath + "/levels/level4.txt"))
        {
            Debug.Log("Creating default level 4");
            SaveLoadScript.SaveLevel(defLevel4.text, Application.persistentDataPath + "/levels/level4.txt");
        }
    }


    /// <summary>
    /// The index is into the level files sorted by name, so it follows the names as text, not the
    /// numbers in them.
    /// </summary>
    public void setCurLevel(int i)
    {
        // Each call rescans the folder. An index past the end prints a message and loads nothing.
        if (SaveLoadScript.GetLevelNames().Length > i)
        {
            // This is a full file path, because GetLevelNames returns paths.
            curLevel = SaveLoadScript.GetLevelNames()[i];


            // setEditMode must be called before this if the editor scene is wanted.
            if (editMode)
            {
                SceneManager.LoadScene("LevelEditor");
            }
            else
            {
                SceneManager.LoadScene("testScene");
            }
            
        }
        else
            print("Error! Invalid levle number!");
    }

    public string getLevel ()
    {
        return curLevel;
    }


    public void setEditMode (bool inEditMode)
    {
        editMode = inEditMode;
    }

    public bool getEditMode ()
    {
        return editMode;
    }


    // Update is called once per frame
    void Update()
    {
        
    }


}
