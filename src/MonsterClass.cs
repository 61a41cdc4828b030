/// <summary>
/// Has no named values; a field of this type defaults to 0.
/// </summary>
public enum MonsterClass
{
}
