/*
 * Shows one scored cell's signal as a tinted sprite. receiveSignal keeps the highest strength up
 * to 100, and Update repaints only after a change. Start registers the cell in the handler's
 * dictionary under its position.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ScoredNotTile : MonoBehaviour
{
    [Range(0, 100)]
    public float wifiStrength = 0;

    [SerializeField] SpriteRenderer sprite;
    private bool wifiHasChanged = false;

    public Vector2Int position;

    // Start is called before the first frame update
    void Start()
    {
        ScoredTileHandler.instance.scoreTiles.Add(position, this);
        sprite.color = new Color(.5f, .5f, .5f, .5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (wifiHasChanged)
        {
            // A strength of 0 gives red and 100 gives green; 25 gives (0.75, 0.25, 0).
            sprite.color = new Color((1 - wifiStrength/100), wifiStrength / 100, 0, .5f);
            wifiHasChanged = false;
        }
    }

    public void receiveSignal(float signalStrength)
    {
        if(signalStrength > wifiStrength && signalStrength <= 100) { 
            wifiStrength = signalStrength;
            wifiHasChanged = true;
        }
    }
}
