using System;
using UnityEngine;

/// <summary>
/// A hunt cabin placed on a map: every 1 / huntSpeed minutes it fills with capacity monsters of
/// that map, and waits full until unloaded.
/// </summary>
public class HuntCabinObject : MonoBehaviour
{
    public float huntSpeed;
    public int capacity;

    /// <summary>
    /// When the current hunt started (saved with the map).
    /// </summary>
    [NonSerialized]
    public DateTime t0;

    void Awake()
    {
        t0 = DateTime.Now;
    }

    public bool complete()
    {
        return (DateTime.Now - t0).TotalMinutes * huntSpeed >= 1;
    }

    /// <summary>
    /// Gives the catch to the player, monsters drawn as the map's generator draws them, and starts
    /// a new hunt.
    /// </summary>
    public void unload()
    {
        TileObject t = GetComponent<TileObject>();
        MonsterJumpGenerator g = GetComponentInParent<MonsterJumpGenerator>();
        bool special;
        string name;
        for (int k = 0; k < capacity && g.getActual(t.i, t.j, out special, out name) != null; k++)
        {
            MonsterValues m = MonsterAttrs.get(name);
            m.add(UnityEngine.Random.Range(m.minSize, m.maxSize));
        }
        t0 = DateTime.Now;
        t.map.save();
    }
}
