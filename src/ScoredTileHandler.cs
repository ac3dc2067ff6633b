using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class ScoredTileHandler : MonoBehaviour
{
    [SerializeField] Tilemap map;

    [SerializeField] float minScore;
    [SerializeField] TileComposite tiles;

    int mapSize;

    [HideInInspector] public Dictionary<Vector2Int, ScoredNotTile> scoreTiles;
    public static ScoredTileHandler instance;

    private void Awake()
    {
        // Only the first handler becomes the instance, but every handler builds its own
        // dictionary.
        if(instance == null)
        {
            instance = this;
        }
        scoreTiles = new Dictionary<Vector2Int, ScoredNotTile>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string showResults()
    {
        // Specification checks run before the score, so a failed spec hides the coverage value.
        if (!tiles.validateCoverage())
            return "Level failed due to failure to follow specifications";

        // Else validation was successful!
        float percentCovered = 0;

        foreach(ScoredNotTile n in scoreTiles.Values)
        {
            percentCovered += n.wifiStrength;
        }

        
        // minScore is compared against the average that is shown. With no tiles, the division
        // gives NaN, which counts as below it.
        if (!(percentCovered / scoreTiles.Count >= minScore))
            return "All specifications met but with only " + percentCovered / scoreTiles.Count + "% coverage";
        
        return "Level successfully completed with " + percentCovered / scoreTiles.Count + "% coverage";
    }
}
