using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The players screen's search: at the end of the field's edit, a row for each player whose name starts with its text.
/// </summary>
public class PlayerSearch : MonoBehaviour
{
    public InputField field;
    public Transform list;
    public DataCloudItem itemBase;

    List<PlayerInfo> players = new List<PlayerInfo>();
    bool[] finished = new bool[1];

    void Awake()
    {
        field.onEndEdit.AddListener(search);
    }

    public void search(string name)
    {
        for (int i = 0; i < list.childCount; i++) Destroy(list.GetChild(i).gameObject);
        finished[0] = false;
        MultiplayerSocial.instance.SearchPlayer(name, players, finished);
    }

    void Update()
    {
        if (!finished[0]) return;
        finished[0] = false;
        foreach (PlayerInfo p in players)
        {
            Instantiate(itemBase, list).build(p);
        }
    }
}
