using System.IO;

/// <summary>
/// One move of a battle: a pass, or an attack or spell of one side. It travels as bytes to the
/// other player and into replays. A value: the side that acts flips isSelf on its own copy.
/// </summary>
public struct BattleAction
{
    public bool pass;
    /// <summary>
    /// True when the player side acts.
    /// </summary>
    public bool isSelf;
    public string selfName;
    public int pd;
    /// <summary>
    /// 0 hit, 1 critical, 2 miss, 3 fatal, 4 super effective.
    /// </summary>
    public int type;
    public StrokeAnimType strokeAnim;
    public int power;
    public EffectSnapshot effect;
    public string effectName;
    public int mp;

    public byte[] serialize()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write(pass);
        w.Write(isSelf);
        w.Write(selfName ?? string.Empty);
        w.Write(pd);
        w.Write(type);
        w.Write((int)strokeAnim);
        w.Write(power);
        w.Write((int)effect.e);
        w.Write(effect.damage);
        w.Write(effect.poisonDamage);
        w.Write(effect.power);
        w.Write(effect.turns);
        w.Write(effectName ?? string.Empty);
        w.Write(mp);
        return stream.ToArray();
    }

    public static BattleAction deserialize(byte[] data)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(data));
        BattleAction a = new BattleAction();
        a.pass = r.ReadBoolean();
        a.isSelf = r.ReadBoolean();
        a.selfName = r.ReadString();
        a.pd = r.ReadInt32();
        a.type = r.ReadInt32();
        a.strokeAnim = (StrokeAnimType)r.ReadInt32();
        a.power = r.ReadInt32();
        a.effect.e = (EffectType)r.ReadInt32();
        a.effect.damage = r.ReadSingle();
        a.effect.poisonDamage = r.ReadSingle();
        a.effect.power = r.ReadSingle();
        a.effect.turns = r.ReadInt32();
        a.effectName = r.ReadString();
        a.mp = r.ReadInt32();
        return a;
    }
}
