/*
 * A placeable multi-cell object. Each rotation pairs a visual with a row-major occupancy mask.
 * Colour, material, alpha and layer calls go to every rotation, while hit testing and display use
 * only the current one. The object also tracks the current Manager so that its screen-space UI
 * overlays are created or destroyed when the manager changes. Each frame it places those overlays
 * over their anchor points.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileObject : MonoBehaviour {
    public string name;
	[System.NonSerialized]
	public MapLayer map;
	public Vector3 originPos;
	public bool[] UIactive;
	public Transform[] UIPoints;
	[System.NonSerialized]
	public TileObjectUI[] UIObjects;
	[System.NonSerialized]
	public int i;
	[System.NonSerialized]
	public int j;
	public int lines;
	public int cols;
	[System.NonSerialized]
	public int rotation;
	public int priority;
	public int height = 1;
	public bool centerOrigin;
	public ObjectRotation[] rotations = new ObjectRotation[4];
    public bool canSelect = true;
    public bool canMove = true;
    public bool canChangeColor = true;
    public bool canSave = true;
	public int groundType;

	public Material material;
    public TileObject original;

    private Color baseColor = Color.white;
    private Color color = Color.clear;
    private float border;
    private Manager manager;

    public void hide() {
        for(int i=0; i<rotations.Length; i++) rotations[i].o.hide();
    }

    public void show() {
        rotations[rotation].o.show();
    }

	void Update() {
        // Manager.get() is compared every frame; a change creates UI through the new manager, or
        // destroys it when there is none.
        if(manager != Manager.get()) {
            manager = Manager.get();
            if(UIPoints.Length > 0) {
                if(manager != null) manager.createUIObject(this);
                else destroyUI();
            }
        }
		if(UIObjects != null) {
			for(int i=0; i<UIObjects.Length; i++) {
				if(UIObjects[i] != null) {
					// An overlay with a matching UI point follows that point on screen. The others
					// go to the right-middle of the current rotation's renderer bounds.
					if(i < UIPoints.Length && UIPoints[i] != null) UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(UIPoints[i].transform.position);
					else if(UIPoints.Length > 0) {
                        List<Renderer> a = rotations[rotation].o.getSprites();
                        // The negative-infinity size lets the first Encapsulate take that
                        // renderer's bounds without pulling in the origin.
                        Bounds b = new Bounds(Vector3.zero, Vector3.one*float.NegativeInfinity);
                        foreach(Renderer r in a) b.Encapsulate(r.bounds);
                        UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(b.center+b.extents.x*Vector3.right);
                    }
				}
			}
		}
	}

    public bool getSpace(int i, int j) {
        // The mask is row-major with cols entries per row for every rotation. E.g. with cols 3,
        // cell (1,2) reads index 5.
        return rotations[rotation].space[i*cols+j];
    }

	public bool getSpace(int i, int j, int r) {
        return rotations[r].space[i*cols+j];
	}

	public void updateSprite() {
		for(int i=0; i<rotations.Length; i++) rotations[i].o.hide();
		rotations[rotation].o.show();
	}

	public void rotate() {
		// Wraps around: with 4 rotations, 3 goes to 0.
		rotation = (rotation+1)%rotations.Length;
		updateSprite();
	}

    public bool canRotate() {
        return rotations.Length > 1;
    }

    public void setDrawOrder(int baseLayer, int layerOffset, int layer) {
        for(int i=0; i<rotations.Length; i++) rotations[i].o.setLayer(baseLayer, layerOffset, layer);
    }

    public bool pointInside(Vector2 p) {
        return rotations[rotation].o.pointInside(p);
    }

    public void setAlpha(float a) {
        for(int i=0; i<rotations.Length; i++)  rotations[i].o.setAlpha(a);
    }

	public void setColor(Color c) {
		color = c;
		updateColor();
	}

	public void setBorder(float b) {
		border = b;
		updateColor();
	}

    public Color getBaseColor() {
        return baseColor;
    }

	public void setBaseColor(Color c) {
		baseColor = c;
		updateColor();
	}

    public void updateMaterial() {
        for(int i=0; i<rotations.Length; i++) rotations[i].o.setMaterial(material);
    }

	void updateColor() {
        for(int i=0; i<rotations.Length; i++) {
            // The base tint is applied only when canChangeColor is set; the over colour and border
            // are always pushed.
            if(canChangeColor) rotations[i].o.setColor(baseColor);
            rotations[i].o.setOverColor(color);
            rotations[i].o.setBorder(border);
        }
	}

	public Vector3 tileToWorld(int i, int j) {
		// Requires map to be set. originPos is subtracted so the object's origin point sits on the
		// tile.
		return (Vector3)map.tileMap.tileToPoint(i,j)-originPos;
	}

    public Vector3 getOriginPos() {
        return transform.TransformPoint(originPos);
    }

    public bool loaded() {
        for(int i=0; i<rotations.Length; i++) if(!rotations[i].o.loaded()) return false;
        return true;
    }

    void OnDestroy() {
        destroyUI();
    }

    void destroyUI() {
        if(UIObjects != null) for(int i=0; i<UIObjects.Length; i++) {
			// Only overlays with the all flag are destroyed here.
			if(UIObjects[i] != null && UIObjects[i].all) Destroy(UIObjects[i].gameObject);
        }
    }
}
