using UnityEngine;

/// <summary>
/// The castles, indexed by CastleValues.id, and the active one (saved). Ownership is CastleAttrs'.
/// </summary>
public class Castles : SaveLoad
{
    public Castle[] castles;
    public int[] actualCastle = { 0 };

    private bool loaded;

    public Castle get()
    {
        return castles[actualCastle[0]];
    }

    public CastleValues getAttrs()
    {
        foreach (CastleValues c in CastleAttrs.attrs.castlesAttrs)
        {
            if (c.id == actualCastle[0])
            {
                return CastleAttrs.get(c.name);
            }
        }
        return null;
    }

    public void set(int castleId)
    {
        actualCastle[0] = castleId;
        save();
    }

    public void toEditMenu()
    {
        get().toEditMenu();
    }

    /// <summary>
    /// Takes every placed object and pet off, before other data is loaded; nothing is saved until
    /// the next load.
    /// </summary>
    public void clearCastle()
    {
        loaded = false;
        foreach (Castle c in castles)
        {
            foreach (MapLayer l in c.GetComponentsInChildren<MapLayer>(true))
            {
                l.clear();
            }
            if (c.dragonport != null)
            {
                c.dragonport.clear();
            }
        }
    }

    public override void save()
    {
        if (!loaded)
        {
            return;
        }
        SecurePrefs.instance.set("actualCastle", actualCastle[0]);
    }

    public override void load()
    {
        loaded = true;
        actualCastle[0] = SecurePrefs.instance.getInt("actualCastle", 0);
        foreach (Castle c in castles)
        {
            MapLayer.reload(c.gameObject);
            if (c.dragonport != null)
            {
                c.dragonport.clear();
                c.dragonport.load();
            }
        }
    }
}
