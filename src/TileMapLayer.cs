/*
 * Holds a grid of TileObject references in which each object claims the cells set in its current
 * rotation's space mask. Placing an object destroys any object already on those cells. Moving and
 * rotating remove the object first so its own cells don't block the check, and put it back if the
 * check fails. Each change sets a dirty flag, and the sorting order of all objects is rebuilt once
 * in the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMapLayer : MapLayer {

	public MapLayer[] groundSpaces;
	private bool dirty = false;
	private int[,] priority;

	private List<TileObject> objects = new List<TileObject>();
	private List<TileObject> toRemove = new List<TileObject>();

	void Awake() {
		map = new TileObject[tileMap.lines,tileMap.cols];
		priority = new int[tileMap.lines,tileMap.cols];
		updateMap();
	}

	void updateMap() {
		// Changes only set the flag, so several changes in one frame cost a single draw-order
		// pass.
		dirty = true;
	}

	void Update() {
		if(!dirty) return;
		updateDrawOrder();
		dirty = false;
	}

	/// <summary>
	/// A repeated greedy pick: each pass gives the next order index to the first object with none
	/// of the checked neighbor cells behind any of its occupied cells holding an undone object.
	/// With n objects there are at most n+1 passes of one pick each. Objects are marked done by
	/// their origin cell. If some remain when the passes run out, a message is printed and those
	/// objects keep their previous order.
	/// </summary>
	void updateDrawOrder() {
		bool[,] done = new bool[tileMap.lines,tileMap.cols];
		int total = 0;
		int loops = 0;
		do {
			for(int i=0; i<objects.Count; i++) {
				if(done[objects[i].i, objects[i].j]) continue;
				bool skip = false;
				for(int k=objects[i].i; k<objects[i].i+objects[i].lines && !skip; k++) for(int l=objects[i].j; l<objects[i].j+objects[i].cols; l++) {
					if(!objects[i].getSpace(k-objects[i].i, l-objects[i].j)) continue;
					// Taller objects check further along the diagonal: one step per unit of
					// height, plus one.
					for(int h=0; h<objects[i].height+1; h++) {
						TileObject o = getObject(k+h+1,l-h);
						if(o != null && o != objects[i] && !done[o.i,o.j]) { skip = true; break; }
						o = getObject(k+h+1,l-h-1);
						if(o != null && o != objects[i] && !done[o.i,o.j]) { skip = true; break; }
						o = getObject(k+h,l-h-1);
						if(o != null && o != objects[i] && !done[o.i,o.j]) { skip = true; break; }
					}
					if(skip) break;
				}
				if(!skip) {
					done[objects[i].i, objects[i].j] = true;
					objects[i].setDrawOrder(SortingLayer.NameToID(spriteLayer), layerOffset, total);
					total++;
					break;
				}
			}
			if(total >= objects.Count) break;
		} while(loops++ < objects.Count);
		if(total < objects.Count) print("draw order problem");
	}

	/// <summary>
	/// A cell is cleared only if it still points at o, so cells already taken by another object are
	/// kept.
	/// </summary>
	void remove(TileObject o) {
		objects.Remove(o);

		for(int i=o.i; i<o.i+o.lines; i++) for(int j=o.j; j<o.j+o.cols; j++) {
			if(i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;
			if(o.getSpace(i-o.i, j-o.j) && map[i,j] == o) map[i,j] = null;
		}
	}

	void add(TileObject o) {
		objects.Add(o);

		// The first pass removes and destroys every object that overlaps a claimed cell. Only
		// after that does the second pass write o into those cells. Cells outside the grid are
		// skipped in both passes.
		for(int i=o.i; i<o.i+o.lines; i++) for(int j=o.j; j<o.j+o.cols; j++) {
			if(i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;
			if(o.getSpace(i-o.i, j-o.j) && map[i,j] != null) {
				GameObject g = map[i,j].gameObject;
				remove(map[i,j]);
				Destroy(g);
			}
		}

		for(int i=o.i; i<o.i+o.lines; i++) for(int j=o.j; j<o.j+o.cols; j++) {
			if(i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;
			if(o.getSpace(i-o.i, j-o.j)) map[i,j] = o;
		}
	}

	/// <summary>
	/// Fails if any occupied cell is outside the grid, or has no tile in some non-null ground layer
	/// other than the one indexed by o.groundType. It also fails if the cell holds an object whose
	/// priority is not greater than o's. E.g. priority 1 may replace priority 2, but not another 1.
	/// </summary>
	public override bool validObject(TileObject o, int i, int j, int rotation) {
		for(int k=i; k<i+o.lines; k++) for(int l=j; l<j+o.cols; l++) {
			if(!o.getSpace(k-i,l-j,rotation)) continue;
			if(k < 0 || k >= tileMap.lines || l < 0 || l >= tileMap.cols) return false;
			for(int h=0; h<groundSpaces.Length; h++) if(h != o.groundType && groundSpaces[h] != null && groundSpaces[h].map[k,l] == null) return false;
			if(map[k,l] != null && o.priority >= map[k,l].priority) return false;
		}
		return true;
	}

	public override bool validObject(TileObject o) {
		return validObject(o, o.i, o.j, o.rotation);
	}

	public override bool objectInside(TileObject o, int i, int j, int rotation) {
		for(int k=i; k<i+o.lines; k++) for(int l=j; l<j+o.cols; l++) {
			if(!o.getSpace(k-i,l-j,rotation)) continue;
			if(k < 0 || k >= tileMap.lines || l < 0 || l >= tileMap.cols) return false;
		}
		return true;
	}

	public override bool objectInside(TileObject o) {
		return objectInside(o, o.i, o.j, o.rotation);
	}

	public List<TileObject> getObjects() {
		return objects;
	}

	public override void removeObject(TileObject o) {
		if(o == null) return;
		remove(o);
        o.map = null;
        updateMap();
	}

	public override void placeObject(TileObject o, int i, int j, int r) {
		// An invalid placement returns silently. setObject runs before add so that add uses the
		// new position and rotation.
		if(o == null || !validObject(o, i, j, r)) return;
		o.map = this;
		o.transform.SetParent(gameObject.transform);
		o.gameObject.SetActive(true);
		o.updateMaterial();
		setObject(o, i, j, r);
		add(o);
	}

	public override void moveObject(TileObject o, int i, int j) {
		if(o == null) return;
		remove(o);
		updateMap();
		// On failure the object is added back at its unchanged i and j.
		if(!validObject(o, i, j, o.rotation)) {
			add(o);
			updateMap();
			return;
		}
		setObject(o, i, j, o.rotation);
		add(o);
	}

	private void setObject(TileObject o, int i, int j, int r) {
		o.i = i;
		o.j = j;
		o.rotation = r;
        // With centerOrigin the sprite is moved by half the footprint along both tile axes.
        o.transform.position = o.tileToWorld(i, j) + (o.centerOrigin ? (Vector3)(TileSize.width * o.cols * 0.5f + TileSize.height * o.lines * 0.5f) : Vector3.zero);
		o.updateSprite();
		updateMap();
	}

	public override void rotateObject(TileObject o) {
		if(o == null) return;
		remove(o);
		updateMap();
		// Steps through rotations until one fits; after a full cycle that can be the starting
		// rotation again.
		do o.rotate(); while(!validObject(o));
		add(o);
		updateMap();
	}
}
