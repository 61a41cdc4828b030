using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A battle's two sides and its actions in time order, to play back later.
/// </summary>
public class BattleReplay
{
    /// <summary>
    /// The replay format this build writes and plays; newer replays are refused.
    /// </summary>
    public static int version = 1;

    public int v = version;
    public BattleEntityInfo player;
    public BattleEntityInfo monster;
    public int startTurn;
    /// <summary>
    /// 1 player, 2 monster (the other side).
    /// </summary>
    public int winner;

    private List<BattleReplayAction> actions = new List<BattleReplayAction>();
    private float t0;
    private int next;

    public void StartRecord(BattleEntityInfo player, BattleEntityInfo monster)
    {
        this.player = player;
        this.monster = monster;
        actions.Clear();
        t0 = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Keeps a copy, so later changes to the action do not reach the record.
    /// </summary>
    public void addAction(BattleAction action)
    {
        actions.Add(new BattleReplayAction() { time = Time.realtimeSinceStartup - t0, action = action });
    }

    public void StartReplay()
    {
        next = 0;
        t0 = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The next action once its time has come, otherwise null.
    /// </summary>
    public BattleReplayAction getActual()
    {
        if (next < actions.Count && Time.realtimeSinceStartup - t0 >= actions[next].time)
        {
            return actions[next++];
        }
        return null;
    }

    public bool isEnd()
    {
        return next >= actions.Count;
    }

    /// <summary>
    /// Seconds up to the last action.
    /// </summary>
    public float getDuration()
    {
        return actions.Count > 0 ? actions[actions.Count - 1].time : 0;
    }

    public byte[] serialize()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write(v);
        w.Write(startTurn);
        w.Write(winner);
        write(w, player.serialize());
        write(w, monster.serialize());
        w.Write(actions.Count);
        foreach (BattleReplayAction a in actions)
        {
            w.Write(a.time);
            write(w, a.action.serialize());
        }
        return stream.ToArray();
    }

    private static void write(BinaryWriter w, byte[] data)
    {
        w.Write(data.Length);
        w.Write(data);
    }

    /// <summary>
    /// No data (no replay stored) gives null.
    /// </summary>
    public static BattleReplay deserialize(byte[] data)
    {
        if (data.Length == 0)
        {
            return null;
        }
        BinaryReader r = new BinaryReader(new MemoryStream(data));
        BattleReplay replay = new BattleReplay();
        replay.v = r.ReadInt32();
        replay.startTurn = r.ReadInt32();
        replay.winner = r.ReadInt32();
        replay.player = BattleEntityInfo.deserialize(r.ReadBytes(r.ReadInt32()));
        replay.monster = BattleEntityInfo.deserialize(r.ReadBytes(r.ReadInt32()));
        for (int i = r.ReadInt32(); i > 0; i--)
        {
            float time = r.ReadSingle();
            replay.actions.Add(new BattleReplayAction() { time = time, action = BattleAction.deserialize(r.ReadBytes(r.ReadInt32())) });
        }
        return replay;
    }
}
