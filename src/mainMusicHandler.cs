using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class mainMusicHandler : MonoBehaviour
{

    public AudioSource aud;

    // Start is called before the first frame update
    void Start()
    {

        // Keeps the music playing across scene loads.
        DontDestroyOnLoad(gameObject);

        aud = GetComponent<AudioSource>();

        // Avoids restarting the clip if Play On Awake already started it.
        if (!aud.isPlaying)
        {
            aud.Play();
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
