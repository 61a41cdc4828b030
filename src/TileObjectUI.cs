using UnityEngine;

/// <summary>
/// Screen UI kept over a tile object's UI point. all: a copy belongs to each object and dies with
/// it; otherwise the one scene object is shared.
/// </summary>
public class TileObjectUI : MonoBehaviour
{
    public bool all;
}
