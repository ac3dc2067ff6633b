using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuOptions : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Play and Edit open different scenes; level choice and edit mode are held by LevelHandler.
    /// </summary>
    public void clickPlay()
    {
        SceneManager.LoadScene("testScene");
        
    }

    public void clickEdit()
    {
        SceneManager.LoadScene("sceneOne");
    }

    public void clickReturnToMenu()
    {
        SceneManager.LoadScene("mainMenu");
    }

    public void clickQuit()
    {
        print("quit");
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
