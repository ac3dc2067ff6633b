using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public abstract class TileComposite : MonoBehaviour
{
    protected HashSet<Vector2Int> tileCoordinates = new HashSet<Vector2Int>();

    public abstract bool validateCoverage();

    /// <summary>
    /// Gets the sum total WiFi strength from all tiles within the composite.
    /// </summary>
    /// <returns>The total WiFi provided within the grouped tiles</returns>
    public virtual float Tally()
    {
        float sum = 0;

        foreach (Vector2Int v in tileCoordinates)
        {
            if (ScoredTileHandler.instance.scoreTiles.ContainsKey(v))
                sum += ScoredTileHandler.instance.scoreTiles[v].wifiStrength;
        }

        // Averages over every coordinate, so a coordinate with no tile counts as 0. With an empty
        // set the result is NaN.
        return sum / tileCoordinates.Count;
    }

    public virtual HashSet<Vector2Int> getCoordinates()
    {
        return tileCoordinates;
    }
}
