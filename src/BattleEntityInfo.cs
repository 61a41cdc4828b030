using System.IO;
using UnityEngine;

/// <summary>
/// One side of a battle as it starts: a player (sent to the opponent in PvP) or a monster.
/// </summary>
public class BattleEntityInfo
{
    public string playerName = string.Empty;
    public int level;
    public int playerSkin;
    public Element e;
    public int maxHP;
    public int maxMP;
    public int mp;
    public float barSpeedFactor = 1;
    public bool isMonster;
    public string monsterName = string.Empty;
    public string specialName = string.Empty;
    /// <summary>
    /// Breaks ties over who opens a PvP battle.
    /// </summary>
    public float rnd;

    /// <summary>
    /// The player as they are now: life grows with rank and the best weapon owned, e.g. rank 3
    /// with weapon 2 gives 100 + 30 + 40 = 170 HP.
    /// </summary>
    public static BattleEntityInfo getDefault()
    {
        int rank = Stars.instance.rank;
        return new BattleEntityInfo()
        {
            playerName = Player.instance.getName(),
            level = rank,
            playerSkin = Skins.instance.getID(),
            e = Player.instance.affinity,
            maxHP = 100 + 10 * rank + 20 * Globals.weapons.getMax(),
            maxMP = 10 + rank,
            mp = Player.instance.mp,
            rnd = Random.value
        };
    }

    public byte[] serialize()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write(playerName ?? string.Empty);
        w.Write(level);
        w.Write(playerSkin);
        w.Write((int)e);
        w.Write(maxHP);
        w.Write(maxMP);
        w.Write(mp);
        w.Write(barSpeedFactor);
        w.Write(isMonster);
        w.Write(monsterName ?? string.Empty);
        w.Write(specialName ?? string.Empty);
        w.Write(rnd);
        return stream.ToArray();
    }

    public static BattleEntityInfo deserialize(byte[] data)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(data));
        return new BattleEntityInfo()
        {
            playerName = r.ReadString(),
            level = r.ReadInt32(),
            playerSkin = r.ReadInt32(),
            e = (Element)r.ReadInt32(),
            maxHP = r.ReadInt32(),
            maxMP = r.ReadInt32(),
            mp = r.ReadInt32(),
            barSpeedFactor = r.ReadSingle(),
            isMonster = r.ReadBoolean(),
            monsterName = r.ReadString(),
            specialName = r.ReadString(),
            rnd = r.ReadSingle()
        };
    }
}
