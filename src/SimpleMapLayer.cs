using UnityEngine;

/// <summary>
/// A layer of one-tile objects laid out as its children (ground, event ground); each child fills
/// the tile under its origin.
/// </summary>
public class SimpleMapLayer : MapLayer
{
    void Awake()
    {
        map = new TileObject[tileMap.lines, tileMap.cols];
        foreach (TileObject o in GetComponentsInChildren<TileObject>(true))
        {
            Vector2Int t = tileMap.pointToTile(o.getOriginPos());
            o.map = this;
            o.i = t.x;
            o.j = t.y;
            map[t.x, t.y] = o;
        }
    }
}
