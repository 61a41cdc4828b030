using UnityEngine;

/// <summary>
/// The maps, each a scene object holding its MapValues, layers and generator; only the current
/// one is shown, and no castle, while the map screen is open. Keeps the outdoor light in step
/// with the time of day.
/// </summary>
public class Maps : SaveLoad
{
    public MapValues[] maps;

    private MapValues map;

    public MapValues get(string name)
    {
        foreach (MapValues m in maps)
        {
            if (m.name == name)
            {
                return m;
            }
        }
        return null;
    }

    public bool isLocked(string name)
    {
        return get(name).isLocked;
    }

    public void setMap(string name)
    {
        map = get(name);
    }

    public MapValues getMap()
    {
        return map;
    }

    public string getMapName()
    {
        return TextLang.get(map.showName);
    }

    public void showMap()
    {
        foreach (Castle c in Globals.castles.castles)
        {
            c.gameObject.SetActive(false);
        }
        foreach (MapValues m in maps)
        {
            m.gameObject.SetActive(m == map);
        }
        MapLayer.loadAll(map.gameObject);
    }

    public void exitMap()
    {
        if (map != null)
        {
            map.gameObject.SetActive(false);
        }
    }

    public override void Update()
    {
        Sun.apply();
    }

    /// <summary>
    /// What is placed on the maps is saved as it changes.
    /// </summary>
    public override void save()
    {
    }

    public override void load()
    {
        foreach (MapValues m in maps)
        {
            MapLayer.reload(m.gameObject);
        }
    }
}
