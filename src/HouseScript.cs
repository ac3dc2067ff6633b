using UnityEngine.Tilemaps;
using UnityEngine;

public class HouseScript : MonoBehaviour
{
    

    // Start is called before the first frame update
    void Start()
    {
        



    }




    // Update is called once per frame
    void Update()
    {
        
    }
}



/// <summary>
/// Editor selection state: the active mode plus the pillar or wall it applies to.
/// </summary>
public class SelectionInfo
{
    public enum SELECTIONMODE
    {
        None,
        Add,
        Delete,
        Move,
    }

    public SELECTIONMODE selectionMode;
    public Pillar selectedPillar;
    public Wall selectedWall;

   
}
