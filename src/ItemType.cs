/// <summary>
/// Item categories; Object is 0, so an unset type reads as Object.
/// </summary>
public enum ItemType
{
	Object,
	Bait,
	Potion,
	Powerup,
	Drop,
	HuntCabin,
	Pet
}
