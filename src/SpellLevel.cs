using System;

[Serializable]
public class SpellLevel
{
    /// <summary>
    /// The effect's level this spell level uses.
    /// </summary>
    public int effectLevel;
    public int minRank;
    /// <summary>
    /// Skill points to learn this level.
    /// </summary>
    public int points;
    public int mana;
}
