/*
 * A weapon attack: effect, effect level, accuracy and power (1 by default).
 */
using System;

[Serializable]
public class WeaponSkill
{
    public string name;
    public float accuracy;
    public EffectType effect;
    public int effectLevel;
    public int power = 1;
}
