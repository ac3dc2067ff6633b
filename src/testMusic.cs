/*
 * A persistent music track that starts once and fades in while the scene's runButton reports
 * running, and fades out otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class testMusic : MonoBehaviour
{

    public AudioSource aud;

    // Start is called before the first frame update
    void Start()
    {

        // Keeps the music playing across scene loads.
        DontDestroyOnLoad(gameObject);

        aud = GetComponent<AudioSource>();

        if (!aud.isPlaying)
        {
            aud.Play();
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Searched each frame because the button exists only in some scenes. Without it the volume
        // is left as it is.
        GameObject runButtonObject = GameObject.Find("runButton");
        if (runButtonObject != null)
        {
            RunButton runButton = runButtonObject.GetComponent<RunButton>();

            if (runButton != null)
            {
                if (runButton.running)
                {

                    // At 2 per second a full fade takes about half a second. The checks below keep
                    // the volume within 0 to 1.
                    if (aud.volume < 1)
                        aud.volume += 2f * Time.deltaTime;
                    if (aud.volume > 1)
                        aud.volume = 1;

                } 
                else
                {

                    if (aud.volume > 0)
                        aud.volume -= 2f * Time.deltaTime;
                    if (aud.volume < 0)
                        aud.volume = 0;
                }

            }
        }

    }
}
