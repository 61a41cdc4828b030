/*
 * Per-renderer flags that tell rotation code to leave the material or sorting order alone.
 */
using UnityEngine;

public class TileObjectSprite : MonoBehaviour {
    public bool lockMaterial;
    public bool lockOrder;
	void Start () {}
	void Update () {}
}
