/// <summary>
/// Weapon stroke animations: None is 0 and Slash implicitly 1.
/// </summary>
public enum StrokeAnimType
{
    None = 0, Slash
}
