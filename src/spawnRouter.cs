/*
 * A placed router. A click toggles whether it follows the mouse and a mouse release stops it.
 * Trigger contacts track whether it currently overlaps another collider.
 */
using UnityEngine;

public class spawnRouter : MonoBehaviour
{
    private bool validPlacement = false;
    private bool dragged = false;
    public dragDropScript routerIcon;
    /// <summary>
    /// RunButton clears this during a run so the router stays put while coverage is calculated.
    /// </summary>
    public bool canMove = true;

    void checkIfValid()
    {
        if (!validPlacement)
        {
           Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (dragged)
        {
            // z is set to 0 to keep the router on the 2D plane.
            transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);
            
        }

        

    }

    public bool isValid()
    {
        return validPlacement;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any collider entering sets the flag and any exit clears it, even while another overlap
        // remains.
        validPlacement = true;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        validPlacement = false;
    }    

    public void OnMouseDown()
    {
        if (canMove)
        {
            
            if (!dragged)
                dragged = true;
            else
                dragged = false;
            
            
        }
        

    }


    public void OnMouseUp()
    {
        dragged = false;
    }
}
