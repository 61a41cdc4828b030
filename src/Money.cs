/*
 * Keeps a capped gold balance and the highest balance reached, shows it in a text field, and
 * stores both under key() and key() + "_reached". Static calls go to the instance that last ran
 * Awake. earn drops amounts past the cap; otherwise it animates, logs, saves and flushes
 * PlayerPrefs. spend drops amounts that would go below zero; otherwise it animates and logs.
 * Subclasses change only the key, the cap and the log calls.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gold: a balance with a cap, shown in text; reached is the highest balance held. PremiumMoney
/// (gems) is the same balance under its own keys and logs.
/// </summary>
public class Money : SaveLoad
{
	public Text text;
	public ValueChangeAnim valuechange;
	public int max = 999999999;

	int _money;
	/// <summary>
	/// Starts at -1, which a valid balance never equals, so the first Update always draws the text.
	/// </summary>
	int lastMoney = -1;
	protected int reached;

	static Money instance;
	bool loaded;

	public int money {
		get {
			return _money;
		}
		set {
			// Out-of-range values are logged and replaced by zero, not clamped: with max
			// 999999999, setting -5 or 1000000000 leaves 0. reached is updated afterwards and only
			// ever rises here.
			if (value < 0 || value > max) {
				Analytics.LogException("Inconsistent data, " + key() + " count out of range!", false);
				_money = 0;
			} else {
				_money = value;
			}
			reached = Mathf.Max(reached, _money);
		}
	}

	protected virtual void Awake()
	{
		instance = this;
	}

	public override void Update()
	{
		base.Update();
		if (lastMoney != money) {
			text.text = getFormated(money);
			lastMoney = money;
		}
	}

	public static string getFormated(int value)
	{
		// Groups thousands with commas whatever the device culture: 11000 becomes "11,000" and 0
		// stays "0".
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static void add(int total)
	{
		instance.earn(total);
	}

	public static void remove(int total, Transform from, string name)
	{
		instance.spend(total, from, name);
	}

	public static bool canAdd(int total)
	{
		return (instance.money + total <= instance.max);
	}

	public static bool canRemove(int total)
	{
		return (instance.money - total >= 0);
	}

	public static int getReached()
	{
		return instance.reached;
	}

	protected void earn(int total)
	{
		// An amount that would pass the cap is dropped whole, with no animation, log or save.
		if (money + total > max) return;
		valuechange.Animate(total, null);
		money += total;
		logEarn(total);
		save();
		PlayerPrefs.Save();
	}

	protected void spend(int total, Transform from, string name)
	{
		if (money - total < 0) return;
		valuechange.Animate(-total, from);
		money -= total;
		logSpent(name, total);
	}

	protected virtual string key()
	{
		return "money";
	}

	protected virtual void logEarn(int total)
	{
		Analytics.logEarnCoins(total);
	}

	protected virtual void logSpent(string name, int total)
	{
		Analytics.logSpentCoins(name, total);
	}

	public override void save()
	{
		// Nothing is written before load has run, so a starting balance cannot overwrite stored
		// values.
		if (!loaded) return;
		SecurePrefs.instance.set(key(), money);
		SecurePrefs.instance.set(key() + "_reached", reached);
	}

	public override void load()
	{
		loaded = true;
		// Read before the balance, because the money setter then raises reached to at least the
		// loaded balance.
		reached = SecurePrefs.instance.getInt(key() + "_reached", 0);
		// If no key is stored, the current balance is kept.
		money = SecurePrefs.instance.getInt(key(), money);
	}
}
