using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FancyMenuStuff : MonoBehaviour
{

    [SerializeField] private Text title;
    [SerializeField] private GameObject butOne;
    [SerializeField] private GameObject butTwo;
    [SerializeField] private GameObject butThree;

    // Start is called before the first frame update
    void Start()
    {
        // Hides the title at once, then fades it in over 5 seconds.
        title.CrossFadeAlpha(0, .001f, false);
        title.CrossFadeAlpha(1, 5f, false);
    }

    // Update is called once per frame
    void Update()
    {
        


    }
}
