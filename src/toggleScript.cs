/*
 * Shows or hides the pause box by flipping its active flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class toggleScript : MonoBehaviour
{

    [SerializeField] GameObject pauseBox;

    public void togglePause ()
    {
        pauseBox.SetActive(!pauseBox.activeSelf);
    }
}
