/*
 * Keeps a bounded list of local battle replays and lists either those or the multiplayer records
 * on a screen. addRecord builds a record from a replay and, once the list is above the limit,
 * drops the oldest record. save and load store each record under indexed "b-r" keys in
 * SecurePrefs, with the replay bytes as Base64. load must run first: it creates the list, and save
 * does nothing until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BattleRecordsManager : SaveLoad
{
    public static BattleRecordsManager instance;

    /// <summary>
    /// Maximum number of local records kept.
    /// </summary>
    public int limit = 10;

    public GameObject screen;
    public Transform contentArea;
    public BattleRecordItem itemBase;

    List<RecordInfo> records;


    bool loaded;

    private void Awake()
    {
        instance = this;
    }

    public void showMultiplayer()
    {
        screen.SetActive(true);
        show(MultiplayerSocial.instance.getBattleRecords());
    }

    public void showLocal()
    {
        screen.SetActive(true);
        show(records);
    }

    /// <summary>
    /// Sorts the given list in place, newest first. Each comparison subtracts the two ages in
    /// seconds, so a younger record gives a negative result and sorts earlier. The cast to int
    /// makes records less than a second apart compare equal.
    /// </summary>
    public void show(List<RecordInfo> list)
    {
        list.Sort((a, b) => (int)(DateTime.Now.Subtract(a.date).TotalSeconds - DateTime.Now.Subtract(b.date).TotalSeconds));
        while (contentArea.childCount > 0)
            GameObject.DestroyImmediate(contentArea.GetChild(0).gameObject);
        foreach (var r in list)
        {
            var item = GameObject.Instantiate(itemBase.gameObject).GetComponent<BattleRecordItem>();
            item.build(r);
            item.transform.SetParent(contentArea, false);
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(true);
        }
    }

    public void hide()
    {
        screen.SetActive(false);
    }

    public void addRecord(BattleReplay replay)
    {
        RecordInfo ri = new RecordInfo();

        ri.date = DateTime.Now;
        ri.player_A = replay.player.playerName;
        ri.player_B = replay.monster.playerName;
        ri.duration = replay.getDuration();
        ri.data = replay.serialize();

        records.Add(ri);

        // Example: with a limit of 10, the eleventh record triggers the scan. The scan keeps the
        // index with the largest age and removes it; ties keep the earliest index because the
        // comparison is strict.
        if (records.Count > limit)
        {
            int oldest = 0;
            for (int i = 0; i < records.Count; i++)
            {
                if (DateTime.Now.Subtract(records[i].date).TotalSeconds > DateTime.Now.Subtract(records[oldest].date).TotalSeconds)
                {
                    oldest = i;
                }
            }
            records.RemoveAt(oldest);
        }
    }

    public override void save()
    {
        if (!loaded)
            return;

        SecurePrefs.instance.disableUpload();

        SecurePrefs.instance.set("battle-records", this.records.Count);
        for (int i = 0; i < this.records.Count; i++)
        {
            var record = this.records[i];
            SecurePrefs.instance.set("b-r" + i + ".pa", record.player_A);
            SecurePrefs.instance.set("b-r" + i + ".pb", record.player_B);
            SecurePrefs.instance.set("b-r" + i + ".date", record.date.ToBinary().ToString());
            SecurePrefs.instance.set("b-r" + i + ".duration", record.duration);
            // The replay bytes are stored as Base64 text under the bare "b-r"+i key.
            SecurePrefs.instance.set("b-r" + i, System.Convert.ToBase64String(record.data, 0, record.data.Length));
        }

        SecurePrefs.instance.enableUpload();
    }

    public override void load()
    {
        this.records = new List<RecordInfo>();
        SecurePrefs.instance.disableUpload();
        int numberOfRecords = SecurePrefs.instance.getInt("battle-records", 0);
        for (int i = 0; i < numberOfRecords; i++)
        {
            RecordInfo r = new RecordInfo();

            r.player_A = SecurePrefs.instance.getString("b-r" + i + ".pa", string.Empty);
            r.player_B = SecurePrefs.instance.getString("b-r" + i + ".pb", string.Empty);
            // A missing date defaults to now.
            r.date = DateTime.FromBinary(
                long.Parse(SecurePrefs.instance.getString("b-r" + i + ".date", DateTime.Now.ToBinary().ToString())));
            r.duration = SecurePrefs.instance.getFloat("b-r" + i + ".duration", 0);
            // A missing entry decodes the empty string to an empty byte array.
            r.data = System.Convert.FromBase64String(SecurePrefs.instance.getString("b-r" + i, string.Empty));
            records.Add(r);
        }
        SecurePrefs.instance.enableUpload();

        loaded = true;
    }
}
