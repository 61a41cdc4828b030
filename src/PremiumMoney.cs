/// <summary>
/// Gems: Money's balance with its own cap, keys and logs.
/// </summary>
public class PremiumMoney : Money
{
	/// <summary>
	/// Set by the latest Awake; the static methods throw until an instance has woken.
	/// </summary>
	static PremiumMoney p;

	public PremiumMoney()
	{
		max = 99999;
	}

	protected override void Awake()
	{
		p = this;
	}

	public new static void add(int total)
	{
		p.earn(total);
	}

	public static void remove(int total, string name)
	{
		p.spend(total, null, name);
	}

	public new static bool canAdd(int total)
	{
		// max itself is reachable: 99990 + 9 passes.
		return (p.money + total <= p.max);
	}

	public new static bool canRemove(int total)
	{
		return (p.money - total >= 0);
	}

	public new static int getReached()
	{
		return p.reached;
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
