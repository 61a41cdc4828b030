/*
 * Takes the two tile axes from three scene markers into shared static vectors. getPos turns tile
 * coordinates into a world offset, and getIsoPos turns it back.
 */
using UnityEngine;

public class TileSize : MonoBehaviour {
	public GameObject p0, pw, ph;
	public static Vector2 width, height;
    public void Awake() {
        Update(this);
    }
	public static void Update (TileSize t) {
		// Each axis is the negated offset from p0 to its marker.
		width = -(Vector2)(t.pw.transform.position-t.p0.transform.position);
		height = -(Vector2)(t.ph.transform.position-t.p0.transform.position);
	}
    public static Vector2 getIsoPos(Vector2 pos) {
        Vector2 mNormal = ortho(height);
        Vector2 nNormal = ortho(width);
        // Dividing by dot products with the perpendicular of the other axis undoes getPos exactly,
        // even when the axes are not orthogonal.
        return new Vector2(Vector2.Dot(pos, mNormal)/Vector2.Dot(width, mNormal), Vector2.Dot(pos, nNormal)/Vector2.Dot(height, nNormal));
    }
    public static Vector2 getPos(Vector2 pos) {
        return width*pos.x+height*pos.y;
    }
    private static Vector2 ortho(Vector2 v) {
        return new Vector2(v.y, -v.x);
    }
}
