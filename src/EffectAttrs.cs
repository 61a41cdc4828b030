using System;

/// <summary>
/// One level of an effect. damage and poisonDamage are read only by custom (monster) attributes;
/// effect levels derive them from power.
/// </summary>
[Serializable]
public class EffectAttrs
{
    public float power;
    public float accuracy = 1;
    public int minTurns;
    public int maxTurns;
    public float damage;
    public float poisonDamage;
}
