/*
 * Lays out the right-hand inventory panel in screen pixels at start. The panel is sized invenSize
 * wide and full screen height and pinned to the right edge. The router and extender icons sit near
 * its top, the run and pause buttons near its bottom, and the calculating text is centred at the
 * top of the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPositionSetScript : MonoBehaviour
{
    /// <summary>
    /// With these values the pause button sits at y 26 (100/4 + 1) and the run button at y 70 (50 +
    /// 18 + 2). The router icon sits 44 pixels below the panel height and the extender icon 125
    /// below it.
    /// </summary>
    private const int borderGap = 6;
    private const int borderSize = 1;
    private const int invenSize = 100;

    [SerializeField] private GameObject routerIcon;
    [SerializeField] private GameObject extenderIcon;
    [SerializeField] private GameObject pauseButton;
    [SerializeField] private GameObject runButton;
    
    [SerializeField] private GameObject calculatingText;

    // Start is called before the first frame update
    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(invenSize, Screen.height);
        // On a 1920-pixel-wide screen the panel centre is at x 1869 (1920 - 50 - 1). Every icon
        // below reuses this x.
        rect.position = new Vector3(Screen.width - invenSize / 2 - borderSize, Screen.height / 2);

        // set alignment of router square
        routerIcon.GetComponent<RectTransform>().position = new Vector3(rect.position.x, rect.rect.height - (invenSize / 2 - borderGap * 2 - borderSize) - borderGap - borderSize);

        // extender icon
        extenderIcon.GetComponent<RectTransform>().position = new Vector3(rect.position.x, rect.rect.height - (invenSize + borderGap * 2) - borderGap * 2 - borderSize);

        // pause icon
        pauseButton.GetComponent<RectTransform>().position = new Vector3(rect.position.x, invenSize / 4 + borderSize);

        // run icon
        runButton.GetComponent<RectTransform>().position = new Vector3(rect.position.x, invenSize / 2 + borderGap * 3 + borderSize * 2);

        // calculating text
        calculatingText.GetComponent<RectTransform>().position = new Vector3(Screen.width / 2, Screen.height - calculatingText.GetComponent<RectTransform>().rect.height / 2 - borderSize * 10);


    }

    // Update is called once per frame
    void Update()
    {   
        
    }
}
