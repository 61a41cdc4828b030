/*
 * Stores each spell's level and equipped flag in SecurePrefs under "spell-<name>.l" and ".e". load
 * keeps the scene's values where no key exists, and save does nothing until load has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spells by name, with what is learned and equipped.
/// </summary>
public class Spells : SaveLoad
{
    public static Spells instance;

    public Spell[] spells;

    private bool loaded;

    private Dictionary<string, Spell> hash;

    private void Awake()
    {
        instance = this;
    }

    public Spell get(string name)
    {
        if (hash == null)
        {
            hash = new Dictionary<string, Spell>();
            foreach (Spell s in spells)
            {
                hash[s.name] = s;
            }
        }
        // The lookup is built once, on the first call. An unknown name throws
        // KeyNotFoundException, and with duplicate names the later spell in the array wins.
        return hash[name];
    }

    public override void save()
    {
        if (!loaded) return;
        foreach (Spell s in spells)
        {
            SecurePrefs.instance.set("spell-" + s.name + ".l", s.level);
            SecurePrefs.instance.set("spell-" + s.name + ".e", s.equiped ? 1 : 0);
        }
    }

    public override void load()
    {
        foreach (Spell s in spells)
        {
            s.level = SecurePrefs.instance.getInt("spell-" + s.name + ".l", s.level);
            s.equiped = SecurePrefs.instance.getInt("spell-" + s.name + ".e", s.equiped ? 1 : 0) == 1;
        }
        loaded = true;
    }
}
