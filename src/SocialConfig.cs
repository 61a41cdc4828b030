/// <summary>
/// Online settings read from Config in the database.
/// </summary>
public class SocialConfig
{
    public int pvpFilter;
}
