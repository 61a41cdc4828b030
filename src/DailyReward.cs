/// <summary>
/// One day of the daily reward track.
/// </summary>
public class DailyReward
{
	public MissionRewardAttr reward;
}
