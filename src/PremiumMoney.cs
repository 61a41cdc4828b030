using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gems: a balance with a cap, shown in text; reached is the highest balance held.
/// </summary>
public class PremiumMoney : SaveLoad
{
	public Text text;
	public ValueChangeAnim valuechange;
	public int max = 99999;
	public int start;

	int _money;
	int lastMoney = -1;
	int reached;

	static PremiumMoney p;
	bool loaded;

	public int money {
		get {
			return _money;
		}
		set {
			if (value < 0 || value > max) {
				Analytics.LogException("Inconsistent data, gems count out of range!", false);
				_money = 0;
			} else {
				_money = value;
			}
			reached = Mathf.Max(reached, _money);
		}
	}

	public override void Update()
	{
		base.Update();
		if (lastMoney != money) {
			text.text = Money.getFormated(money);
			lastMoney = money;
		}
	}

	public static void add(int total)
	{
		if (p.money + total > p.max) return;
		p.valuechange.Animate(total, null);
		p.money += total;
		Analytics.logEarnGems(total);
		p.save();
		PlayerPrefs.Save();
	}

	public static void remove(int total, string name)
	{
		if (p.money - total < 0) return;
		p.valuechange.Animate(-total, null);
		p.money -= total;
		Analytics.logSpentGems(name, total);
	}

	public static bool canAdd(int total)
	{
		return (p.money + total <= p.max);
	}

	public static bool canRemove(int total)
	{
		return (p.money - total >= 0);
	}

	public static int getReached()
	{
		return p.reached;
	}

	void Awake()
	{
		p = this;
		money = start;
	}

	public override void save()
	{
		if (!loaded) return;
		SecurePrefs.instance.set("premium_money", money);
		SecurePrefs.instance.set("premium_money_reached", reached);
	}

	public override void load()
	{
		loaded = true;
		reached = SecurePrefs.instance.getInt("premium_money_reached", 0);
		money = SecurePrefs.instance.getInt("premium_money", start);
	}
}
