/*
 * Shifts each scored cell's GameObject a quarter unit up and right and gives it its cell position;
 * with no GameObject, startup reports false.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ScoredTile : Tile
{
    static Vector2 offset = new Vector2(.25f, .25f);

    public override bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go)
    {
        if (go == null)
            return false;

        go.transform.Translate(offset);
        go.GetComponent<ScoredNotTile>().position = new Vector2Int(position.x, position.y);

        return true;
    }
}
