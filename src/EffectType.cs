/// <summary>
/// Kinds of effect a skill or snapshot carries; None is 0, the default.
/// </summary>
public enum EffectType
{
    None = 0, Normal, Super, Fire, Water, Earth, Thunder, Sleep, Ice, Poison, Silence, Drain, Cure, Defence, MagicDefence, Agility
}
