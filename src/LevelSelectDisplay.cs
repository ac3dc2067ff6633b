using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectDisplay : MonoBehaviour
{

    [SerializeField] private Button bt;
    private int totalLevelNum;

    // Start is called before the first frame update
    void Start()
    {


        // Counts every file in the levels folder, creating the folder first if it is missing.
        totalLevelNum = SaveLoadScript.GetLevelNames().Length;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
