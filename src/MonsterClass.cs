public enum MonsterClass
{
	Normal,
	Special,
	Boss
}
