using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid layer of tile objects: map[i,j] is the object covering that cell. An object fits where all
/// its cells are inside the grid and free. A layer with a preName keeps its objects in SecurePrefs
/// under it (preName.n=, preName,k.name=, .i=, .j=, .r=, and a hunt cabin's start time .t=).
/// </summary>
public class MapLayer : MonoBehaviour
{
    [NonSerialized]
    public TileObject[,] map;
    public TileMap tileMap;
    public string spriteLayer;
    public int layerOffset;
    public string preName;
    [NonSerialized]
    public bool loaded;

    public virtual TileObject getObject(int i, int j)
    {
        if (i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols)
        {
            return null;
        }
        return map[i, j];
    }

    public virtual bool objectInside(TileObject o, int i, int j, int rotation)
    {
        for (int k = i; k < i + o.lines; k++) for (int l = j; l < j + o.cols; l++)
        {
            if (o.getSpace(k - i, l - j, rotation) && (k < 0 || k >= tileMap.lines || l < 0 || l >= tileMap.cols)) return false;
        }
        return true;
    }

    public virtual bool objectInside(TileObject o)
    {
        return objectInside(o, o.i, o.j, o.rotation);
    }

    /// <summary>
    /// The object's own cells count as free, so it may move or turn over itself.
    /// </summary>
    public virtual bool validObject(TileObject o, int i, int j, int rotation)
    {
        if (!objectInside(o, i, j, rotation)) return false;
        for (int k = i; k < i + o.lines; k++) for (int l = j; l < j + o.cols; l++)
        {
            if (o.getSpace(k - i, l - j, rotation) && map[k, l] != null && map[k, l] != o) return false;
        }
        return true;
    }

    public virtual bool validObject(TileObject o)
    {
        return validObject(o, o.i, o.j, o.rotation);
    }

    public virtual void placeObject(TileObject o, int i, int j, int rotation)
    {
        if (o == null || !validObject(o, i, j, rotation)) return;
        o.map = this;
        o.transform.SetParent(transform);
        o.gameObject.SetActive(true);
        set(o, i, j, rotation);
    }

    public virtual void moveObject(TileObject o, int i, int j)
    {
        if (o == null || !validObject(o, i, j, o.rotation)) return;
        fill(o, null);
        set(o, i, j, o.rotation);
    }

    /// <summary>
    /// Turns to the next rotation that fits; with none, it comes back to its own.
    /// </summary>
    public virtual void rotateObject(TileObject o)
    {
        if (o == null) return;
        fill(o, null);
        do o.rotate(); while (!validObject(o));
        fill(o, o);
    }

    public virtual void removeObject(TileObject o)
    {
        if (o == null) return;
        fill(o, null);
        o.map = null;
    }

    void set(TileObject o, int i, int j, int rotation)
    {
        o.i = i;
        o.j = j;
        o.rotation = rotation;
        o.transform.position = o.tileToWorld(i, j);
        o.updateSprite();
        fill(o, o);
    }

    void fill(TileObject o, TileObject v)
    {
        for (int k = o.i; k < o.i + o.lines; k++) for (int l = o.j; l < o.j + o.cols; l++)
        {
            if (o.getSpace(k - o.i, l - o.j) && k >= 0 && k < tileMap.lines && l >= 0 && l < tileMap.cols) map[k, l] = v;
        }
    }

    /// <summary>
    /// The objects that are saved, in cell order.
    /// </summary>
    List<TileObject> saved()
    {
        List<TileObject> l = new List<TileObject>();
        foreach (TileObject o in map)
        {
            if (o != null && o.canSave && !l.Contains(o)) l.Add(o);
        }
        return l;
    }

    public void save()
    {
        if (string.IsNullOrEmpty(preName)) return;
        SecurePrefs p = SecurePrefs.instance;
        List<TileObject> l = saved();
        p.set(preName + ".n=", l.Count);
        for (int k = 0; k < l.Count; k++)
        {
            string s = preName + "," + k;
            p.set(s + ".name=", l[k].name);
            p.set(s + ".i=", l[k].i);
            p.set(s + ".j=", l[k].j);
            p.set(s + ".r=", l[k].rotation);
            HuntCabinObject h = l[k].GetComponent<HuntCabinObject>();
            if (h != null) p.set(s + ".t=", h.t0.Ticks.ToString());
        }
    }

    /// <summary>
    /// Builds the saved objects from their item prefabs; call it once the layer is active.
    /// </summary>
    public void load()
    {
        loaded = true;
        if (string.IsNullOrEmpty(preName)) return;
        SecurePrefs p = SecurePrefs.instance;
        int n = p.getInt(preName + ".n=", 0);
        for (int k = 0; k < n; k++)
        {
            string s = preName + "," + k;
            string name = p.getString(s + ".name=", string.Empty);
            TileObject o = Instantiate(ItemsAttrs.get(name).o).GetComponent<TileObject>();
            o.name = name;
            o.gameObject.AddComponent<Manager.Click>();
            placeObject(o, p.getInt(s + ".i=", 0), p.getInt(s + ".j=", 0), p.getInt(s + ".r=", 0));
            if (o.map != this)
            {
                Destroy(o.gameObject);
                continue;
            }
            HuntCabinObject h = o.GetComponent<HuntCabinObject>();
            if (h != null) h.t0 = new DateTime(long.Parse(p.getString(s + ".t=", h.t0.Ticks.ToString())));
        }
    }

    /// <summary>
    /// Takes the saved objects off (before other data is loaded); the next load rebuilds them.
    /// </summary>
    public void clear()
    {
        loaded = false;
        if (string.IsNullOrEmpty(preName) || map == null) return;
        foreach (TileObject o in saved())
        {
            removeObject(o);
            Destroy(o.gameObject);
        }
    }

    /// <summary>
    /// Loads every active layer under g that is not loaded yet.
    /// </summary>
    public static void loadAll(GameObject g)
    {
        foreach (MapLayer l in g.GetComponentsInChildren<MapLayer>())
        {
            if (!l.loaded) l.load();
        }
    }

    /// <summary>
    /// Clears every layer under g and loads again the active ones.
    /// </summary>
    public static void reload(GameObject g)
    {
        foreach (MapLayer l in g.GetComponentsInChildren<MapLayer>(true))
        {
            l.clear();
        }
        loadAll(g);
    }
}
