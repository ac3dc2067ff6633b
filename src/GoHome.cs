/*
 * Destroys the LevelManager object, then loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoHome : MonoBehaviour
{
    public void gohome ()
    {
        Destroy(GameObject.Find("LevelManager"));
        SceneManager.LoadScene("mainMenu");
    }
}
