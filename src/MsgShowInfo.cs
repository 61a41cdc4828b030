/// <summary>
/// One queued message of MsgManager.
/// </summary>
public class MsgShowInfo
{
	public string str;
	public System.Action action;
	public bool playSound;
}
