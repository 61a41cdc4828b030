/// <summary>
/// Gems: Money's balance with its own cap, keys and logs.
/// </summary>
public class PremiumMoney : Money
{
	/// <summary>
	/// Hides Money's static field, so gold and gems each keep their own static target.
	/// </summary>
	static PremiumMoney instance;

	public PremiumMoney()
	{
		max = 99999;
	}

	protected override void Awake()
	{
		// base.Awake is not called, so Money.instance stays on the gold object.
		instance = this;
	}

	public new static void add(int total)
	{
		instance.earn(total);
	}

	public static void remove(int total, string name)
	{
		// Passes no transform, so the gem animation gets a null origin.
		instance.spend(total, null, name);
	}

	public new static bool canAdd(int total)
	{
		return (instance.money + total <= instance.max);
	}

	public new static bool canRemove(int total)
	{
		return (instance.money - total >= 0);
	}

	public new static int getReached()
	{
		return instance.reached;
	}

	protected override string key()
	{
		return "premium_money";
	}

	protected override void logEarn(int total)
	{
		Analytics.logEarnGems(total);
	}

	protected override void logSpent(string name, int total)
	{
		Analytics.logSpentGems(name, total);
	}
}
