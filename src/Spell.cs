using System;

[Serializable]
public class Spell
{
    public string name;
    public EffectType effect;
    public int power = 1;
    public SpellLevel[] levels;

    /// <summary>
    /// -1 means not learned; the scene's values are a new player's.
    /// </summary>
    public int level = -1;
    public bool equiped;

    /// <summary>
    /// Not learned reads as the first level.
    /// </summary>
    public SpellLevel getLevel()
    {
        return levels[Math.Max(level, 0)];
    }

    public int getMana()
    {
        return getLevel().mana;
    }

    public float getAccuracy()
    {
        return EffectTypesAttrs.instance.get(effect, getLevel().effectLevel).accuracy;
    }

    public string getPowerName()
    {
        return EffectTypesAttrs.instance.powerName(effect);
    }

    public string getPowerString()
    {
        return EffectTypesAttrs.instance.powerToString(effect, getLevel().effectLevel, power);
    }

    public int getMinTurns()
    {
        return EffectTypesAttrs.instance.get(effect, getLevel().effectLevel).minTurns;
    }

    public int getMaxTurns()
    {
        return EffectTypesAttrs.instance.get(effect, getLevel().effectLevel).maxTurns;
    }

    /// <summary>
    /// What the next level asks; at the top level, the current one's.
    /// </summary>
    public int getNextMinRank()
    {
        return levels[Math.Min(level + 1, levels.Length - 1)].minRank;
    }

    public int getNextPoints()
    {
        return levels[Math.Min(level + 1, levels.Length - 1)].points;
    }

    public bool isMaxLevel()
    {
        return level >= levels.Length - 1;
    }
}
