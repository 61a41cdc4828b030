/*
 * Holds the scene's weapons, the one in use (actual, an index into weapons) and which ones are
 * owned, stored in SecurePrefs as "weapon" and "weapon<i>.a". load always marks weapons[0] as
 * owned, and save waits until load has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Weapons : SaveLoad
{
    public Weapon[] weapons;

    [NonSerialized]
    public int actual = 0;

    private bool loaded;

    private Dictionary<string, Weapon> hash;

    public Weapon get()
    {
        return weapons[actual];
    }

    public Weapon get(string name)
    {
        if (hash == null)
        {
            hash = new Dictionary<string, Weapon>();
            foreach (Weapon w in weapons)
            {
                hash[w.name] = w;
            }
        }
        // The lookup is built once, from the array as it is on the first call. An unknown name
        // throws KeyNotFoundException.
        return hash[name];
    }

    public int countAvailable()
    {
        int n = 0;
        foreach (Weapon w in weapons)
        {
            if (w.available)
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// The highest id the player owns.
    /// </summary>
    public int getMax()
    {
        // Compares the id field, not the array position, starting from 0. For example, owned ids
        // 0, 2 and 5 give 5.
        int max = 0;
        foreach (Weapon w in weapons)
        {
            if (w.available)
            {
                max = Mathf.Max(max, w.id);
            }
        }
        return max;
    }

    public override void save()
    {
        if (!loaded) return;
        SecurePrefs.instance.set("weapon", actual);
        for (int i = 0; i < weapons.Length; i++)
        {
            // Ownership is keyed by array position, so reordering weapons in the scene changes
            // which weapon each stored flag belongs to.
            SecurePrefs.instance.set("weapon" + i + ".a", weapons[i].available ? 1 : 0);
        }
    }

    public override void load()
    {
        actual = SecurePrefs.instance.getInt("weapon", 0);
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].available = SecurePrefs.instance.getInt("weapon" + i + ".a", 0) == 1;
        }

        // The first weapon is always owned.
        weapons[0].available = true;

        loaded = true;
    }
}
