/// <summary>
/// Element kinds compared in ElementOrder pairs; None, value 0, is the default.
/// </summary>
public enum Element
{
    None = 0, Fire, Water, Earth, Thunder
}
