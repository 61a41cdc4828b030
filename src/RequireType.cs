/// <summary>
/// Seven requirement kinds, with implicit values 0 (Monster) to 6 (Weapon).
/// </summary>
public enum RequireType
{
    Monster,
    MonsterSize,
    Boss,
    Item,
    AllRarity,
    OneOfEach,
    Weapon
}
