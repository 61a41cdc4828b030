using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An NPC's mission dialog: its text, a row per requirement and per monster, copied from the
/// inactive row templates beside where they go.
/// </summary>
public class DialogNPC : MonoBehaviour
{
    public Text text;
    public MissionRequire requireBase;
    public MissionMonster monsterBase;

    private List<GameObject> rows = new List<GameObject>();

    public void build(NPCS.Mission mission, int i)
    {
        text.text = TextLang.get(mission.text);
        foreach (GameObject g in rows)
        {
            Destroy(g);
        }
        rows.Clear();
        foreach (MissionRequireAttr r in mission.requires)
        {
            MissionRequire m = Instantiate(requireBase, requireBase.transform.parent);
            m.set(r);
            rows.Add(m.gameObject);
        }
        foreach (MissionMonsterAttr r in mission.monsters)
        {
            MissionMonster m = Instantiate(monsterBase, monsterBase.transform.parent);
            m.set(r);
            rows.Add(m.gameObject);
        }
    }

    public void show()
    {
        foreach (GameObject g in rows)
        {
            g.SetActive(true);
        }
    }
}
