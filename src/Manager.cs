using UnityEngine;

/// <summary>
/// Object editor of the castle floors and maps below it: a click selects an object; the selected
/// one moves, rotates or goes back to the items where it fits; an owned item is placed on the
/// active layer of its item layer. Each change is saved at once. The last enabled editor is the
/// current one.
/// </summary>
public class Manager : MonoBehaviour
{
    static Manager actual;

    public ManagerValues values;
    /// <summary>
    /// UI shown at each of an object's active UI points, by point index.
    /// </summary>
    public TileObjectUI[] uiObjects;
    public Transform uiGroup;

    private TileObject select;

    public static Manager get()
    {
        return actual;
    }

    void OnEnable()
    {
        actual = this;
    }

    void OnDisable()
    {
        setSelect(null);
        if (actual == this)
        {
            actual = null;
        }
    }

    public TileObject getSelect()
    {
        return select;
    }

    public void setSelect(TileObject o)
    {
        if (select != null)
        {
            select.setColor(values.objectNormalColor);
        }
        select = o != null && o.canSelect ? o : null;
        if (select != null)
        {
            select.setColor(values.objectSelectColor);
        }
    }

    /// <summary>
    /// Places one owned item on the free cell nearest to the camera's centre and selects it.
    /// </summary>
    public void place(string name)
    {
        ItemAttrs item = ItemsAttrs.get(name);
        TileMapLayer[] layers = GetComponentsInChildren<TileMapLayer>();
        if (item.count <= 0)
        {
            return;
        }
        MapLayer l = layers[item.layer];
        TileObject o = Instantiate(item.o).GetComponent<TileObject>();
        o.name = name;
        Vector2 c = Camera.main.transform.position;
        int bi = -1, bj = 0;
        float best = float.MaxValue;
        for (int i = 0; i < l.tileMap.lines; i++) for (int j = 0; j < l.tileMap.cols; j++)
        {
            float d = (l.tileMap.tileToPoint(i, j) - c).sqrMagnitude;
            if (d < best && l.validObject(o, i, j, 0))
            {
                best = d;
                bi = i;
                bj = j;
            }
        }
        if (bi < 0)
        {
            Destroy(o.gameObject);
            Sounds.PlayBuySellFailed();
            return;
        }
        o.gameObject.AddComponent<Click>();
        l.placeObject(o, bi, bj, 0);
        item.count--;
        l.save();
        values.placeSound.Play();
        setSelect(o);
    }

    public void move(int i, int j)
    {
        if (select == null || !select.canMove)
        {
            return;
        }
        select.map.moveObject(select, i, j);
        select.map.save();
        values.placeSound.Play();
    }

    /// <summary>
    /// One cell up (0), right (1), down (2) or left (3).
    /// </summary>
    public void step(int d)
    {
        if (select != null)
        {
            move(select.i + (d == 0 ? -1 : d == 2 ? 1 : 0), select.j + (d == 1 ? 1 : d == 3 ? -1 : 0));
        }
    }

    public void rotate()
    {
        if (select == null || !select.canMove || !select.canRotate())
        {
            return;
        }
        select.map.rotateObject(select);
        select.map.save();
        values.rotateSound.Play();
    }

    /// <summary>
    /// Takes the selected object off its layer and gives it back to the items.
    /// </summary>
    public void remove()
    {
        if (select == null || !select.canMove || !select.canSave)
        {
            return;
        }
        TileObject o = select;
        MapLayer l = o.map;
        setSelect(null);
        l.removeObject(o);
        ItemsAttrs.get(o.name).count++;
        l.save();
        Destroy(o.gameObject);
    }

    public void createUIObject(TileObject o)
    {
        if (o.UIObjects != null)
        {
            foreach (TileObjectUI u in o.UIObjects)
            {
                if (u != null && u.all) Destroy(u.gameObject);
            }
        }
        o.UIObjects = new TileObjectUI[o.UIPoints.Length];
        for (int i = 0; i < o.UIPoints.Length && i < uiObjects.Length; i++)
        {
            if (i < o.UIactive.Length && !o.UIactive[i])
            {
                continue;
            }
            o.UIObjects[i] = uiObjects[i].all ? Instantiate(uiObjects[i], uiGroup) : uiObjects[i];
            o.UIObjects[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// On each object the editor places or loads: a click on it selects it in the current editor.
    /// </summary>
    public class Click : MonoBehaviour
    {
        void OnClick()
        {
            if (actual != null)
            {
                actual.setSelect(GetComponent<TileObject>());
            }
        }
    }
}
