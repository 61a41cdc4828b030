/*
 * Keeps a castle's pets as live copies under this object. add and remove move one unit between the
 * item's count and the port, then save at once; load and clear only build or drop the copies and
 * leave item counts as they are.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A castle's pets, at most limit, each a copy of its item prefab under this object; kept in
/// SecurePrefs under preName as the floors are (preName.n=, preName,k.name=).
/// </summary>
public class Dragonport : MonoBehaviour
{
    public int limit;
    public string preName;

    /// <summary>
    /// names[k] and pets[k] are the same pet; show and remove change both at one index.
    /// </summary>
    private List<string> names = new List<string>();
    private List<GameObject> pets = new List<GameObject>();

    public bool hasDragon(string name)
    {
        return names.Contains(name);
    }

    public bool canAdd()
    {
        return names.Count < limit;
    }

    public void add(string name)
    {
        ItemsAttrs.get(name).count--;
        show(name);
        save();
    }

    public void remove(string name)
    {
        // With a name held twice, only the first one goes.
        int i = names.IndexOf(name);
        if (i < 0)
        {
            return;
        }
        Destroy(pets[i]);
        names.RemoveAt(i);
        pets.RemoveAt(i);
        ItemsAttrs.get(name).count++;
        save();
    }

    void show(string name)
    {
        GameObject o = Instantiate(ItemsAttrs.get(name).o, transform);
        o.SetActive(true);
        names.Add(name);
        pets.Add(o);
    }

    void save()
    {
        // Keys of an earlier, longer list stay, but load reads only up to .n=.
        SecurePrefs.instance.set(preName + ".n=", names.Count);
        for (int i = 0; i < names.Count; i++)
        {
            SecurePrefs.instance.set(preName + "," + i + ".name=", names[i]);
        }
    }

    public void load()
    {
        int n = SecurePrefs.instance.getInt(preName + ".n=", 0);
        for (int i = 0; i < n; i++)
        {
            show(SecurePrefs.instance.getString(preName + "," + i + ".name=", string.Empty));
        }
    }

    public void clear()
    {
        foreach (GameObject o in pets)
        {
            Destroy(o);
        }
        names.Clear();
        pets.Clear();
    }
}
