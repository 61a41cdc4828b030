using UnityEngine;

[System.Serializable]
public class ObjectRotation {
    public TileObjectRotation o;
	public bool[] space;
}
