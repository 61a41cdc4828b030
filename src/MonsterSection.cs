/// <summary>
/// Monster sections; Land is 0, so an unset field reads as Land.
/// </summary>
public enum MonsterSection
{
	Land,
	Aquatic,
	Dungeon
}
