/*
 * Lets the player drag an inventory icon with the pointer. On release it spawns the rout prefab at
 * the pointer's world position, gives the new object to the run button and links it back to this
 * icon, then destroys the icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class dragDropScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool dragged = false;
    private RectTransform rect;
    Vector3 initPos;
    [SerializeField] GameObject rout;
    [SerializeField] RunButton rnbtn;

    private bool canPlace = true;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        initPos = rect.position;
        
    }

    

    // Update is called once per frame
    void Update()
    {
        if (dragged)
        {
            // The icon follows the mouse in screen pixels, which suits a UI RectTransform.
            rect.position = Input.mousePosition;
        }
    }

    public void resetPlace()
    {
        canPlace = true;
        rect.position = initPos;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        print("clicked");
        if (canPlace)
        {
            dragged = true;
            // Moving it to the last sibling draws it above the other icons while it is dragged.
            rect.SetAsLastSibling();
        }
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (dragged)
        {
            dragged = false;
            canPlace = false;
            rect.position = initPos;

            // z is forced to 0 because ScreenToWorldPoint returns the camera's depth.
            GameObject g = Instantiate(rout, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0), Quaternion.identity);
            // Gives the run button the spawn and spawnRouter components it needs before activate.
            rnbtn.setSpawnedObject(g);
            g.GetComponent<spawnRouter>().routerIcon = this;

            Destroy(this.gameObject);
        }
        else
        {
            // A release without a drag returns the icon to its start.
            resetPlace();
        }
    }
}
