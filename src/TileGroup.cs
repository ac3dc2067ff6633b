using System.Collections.Generic;
using UnityEngine;

public class TileGroup : TileComposite
{
    [SerializeField] [Range(0, float.PositiveInfinity)]
    float minWiFi;
    [SerializeField]
    float maxWiFi = float.PositiveInfinity;

    [SerializeField] TileComposite[] subGroups;

    // Start is called before the first frame update
    void Start()
    {
        // Rebuilt from the subgroups in Start; TileRect fills its own set in Awake, so that set is
        // ready before this runs.
        tileCoordinates = new HashSet<Vector2Int>();
        foreach(TileComposite c in subGroups)
        {
            tileCoordinates.UnionWith(c.getCoordinates());
        }
    }

    public override HashSet<Vector2Int> getCoordinates()
    {
        // An outer group may ask before this group's own Start has run, so the set is built first.
        Start();
        return tileCoordinates;
    }

    public override bool validateCoverage()
    {
        foreach (TileComposite c in subGroups)
        {
            if (!c.validateCoverage())
                return false;
        }

        float tileResult = Tally();

        // Both bounds are exclusive, so a tally equal to minWiFi fails.
        if (tileResult > minWiFi && tileResult < maxWiFi)
            return true;

        return false;
    }
}
