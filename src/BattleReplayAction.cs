/// <summary>
/// A recorded action and its time in real seconds from the start of the record.
/// </summary>
public class BattleReplayAction
{
    public float time;
    public BattleAction action;
}
