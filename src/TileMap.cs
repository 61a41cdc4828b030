using UnityEngine;

/// <summary>
/// A grid of lines x cols tiles; tile (i, j) lies i steps along TileSize.height and j steps along
/// TileSize.width from this object.
/// </summary>
public class TileMap : MonoBehaviour
{
    public int lines;
    public int cols;

    public Vector2 tileToPoint(int i, int j)
    {
        return (Vector2)transform.position + TileSize.getPos(new Vector2(j, i));
    }

    /// <summary>
    /// The tile (x: i, y: j) nearest to a world point.
    /// </summary>
    public Vector2Int pointToTile(Vector2 p)
    {
        Vector2 v = TileSize.getIsoPos(p - (Vector2)transform.position);
        return new Vector2Int(Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.x));
    }
}
