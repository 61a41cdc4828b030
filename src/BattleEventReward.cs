/// <summary>
/// A battle event reward, granted once the event points reach points.
/// </summary>
public class BattleEventReward
{
    public int points;
    public MissionRewardAttr reward;
}
