using System;

[Serializable]
public class MonsterSkill
{
    public EffectType effect;
    /// <summary>
    /// Weight among the monster's choices.
    /// </summary>
    public float chance;
    /// <summary>
    /// Zero uses the effect's own cooldown.
    /// </summary>
    public int cooldown;
    public EffectAttrs custom;
}
