using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every interval seconds of game time, while fewer than maxJumps are out, puts what getActual
/// gives for a random tile on the objects layer, if it fits there (not saved). A click on a monster
/// starts its hunt; beaten, it leaves the map.
/// </summary>
public class MonsterJumpGenerator : MonoBehaviour
{
    public MapLayer objects;
    public float interval = 5;
    public int maxJumps = 3;

    private float t;
    private List<TileObject> jumps = new List<TileObject>();

    protected void Update()
    {
        jumps.RemoveAll(o => o == null);
        t += Time.deltaTime;
        if (t < interval || jumps.Count >= maxJumps)
        {
            return;
        }
        t = 0;
        int i = Random.Range(0, objects.tileMap.lines);
        int j = Random.Range(0, objects.tileMap.cols);
        bool special;
        string name;
        TileObject p = getActual(i, j, out special, out name);
        if (p == null || !objects.validObject(p, i, j, 0))
        {
            return;
        }
        TileObject o = Instantiate(p);
        o.name = name;
        o.canSave = false;
        o.gameObject.AddComponent<Jump>();
        objects.placeObject(o, i, j, 0);
        jumps.Add(o);
    }

    /// <summary>
    /// A monster of the current map, drawn by MonsterAttrs.getProb among those with a map tile, of
    /// the map's dungeon level and out at this time of day; special when it is an NPC's special
    /// monster. Null when there is none.
    /// </summary>
    public virtual TileObject getActual(int i, int j, out bool special, out string name)
    {
        MapValues map = Globals.maps.getMap();
        List<MonsterValues> l = new List<MonsterValues>();
        int total = 0;
        foreach (MonsterValues m in MonsterAttrs.attrs.monstersAttrs)
        {
            if (m.tile != null && m.dungeonLevel == map.dungeonLevel && (TimeSystem.isNight() ? m.night : m.day))
            {
                l.Add(m);
                total += MonsterAttrs.getProb(m.name);
            }
        }
        int r = Random.Range(0, total);
        foreach (MonsterValues m in l)
        {
            r -= MonsterAttrs.getProb(m.name);
            if (r < 0)
            {
                string s;
                float d, p, f;
                special = NPCS.instance.getSpecialMonster(m.name, out s, out d, out p, out f);
                name = m.name;
                return m.tile;
            }
        }
        special = false;
        name = null;
        return null;
    }

    /// <summary>
    /// On each placed object: a click starts the hunt of the monster it is named after, or on the
    /// PVP arena a battle (event mode on event ground); MonsterCatchManager answers Win or Lose.
    /// </summary>
    public class Jump : MonoBehaviour
    {
        void OnClick()
        {
            if (!Globals.maps.getMap().isPVP)
            {
                MonsterCatchManager.startHunt(GetComponent<TileObject>().name, gameObject);
            }
            else
            {
                MultiplayerBattleManager.instance.StartBattle(GetComponent<TileObject>().name == "PVP-Event");
            }
        }

        void Win()
        {
            TileObject o = GetComponent<TileObject>();
            o.map.removeObject(o);
            Destroy(gameObject);
        }

        void Lose()
        {
        }
    }
}
