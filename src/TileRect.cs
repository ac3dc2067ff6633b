using UnityEngine;

public class TileRect : TileComposite
{
    [SerializeField] Vector2Int lowerLeft;
    [SerializeField] Vector2Int upperRight;

    void Awake()
    {
        // Both corners are inclusive. If lowerLeft exceeds upperRight on an axis, the set stays
        // empty.
        for (int i = lowerLeft.x; i <= upperRight.x; i++)
        {
            for (int j = lowerLeft.y; j <= upperRight.y; j++)
            {
                tileCoordinates.Add(new Vector2Int(i, j));
            }
        }
    }

    public override bool validateCoverage()
    {
        // For now, no requirement to be in a specific bound!
        return true;
    }
}
