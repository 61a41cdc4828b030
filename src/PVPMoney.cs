/*
 * Keeps the player's PVP coin balance in one scene instance that static methods reach, shows it in
 * a text field, and persists it through SecurePrefs once load has run.
 */
using UnityEngine;
using UnityEngine.UI;


public class PVPMoney : SaveLoad
{

	public Text text;
	public ValueChangeAnim valuechange;
	public int max = 9999;

	int _money = 0;
	/// <summary>
	/// Starts at -1 so the first Update always writes the text, because the balance is never
	/// negative.
	/// </summary>
	int lastMoney = -1;
	int reached;
	int offset;

	static PVPMoney instance;
	bool loaded;

	public PVPMoney()
	{
	}

	/// <summary>
	/// The stored value is the balance plus 8534985, so a balance of 50 is held as 8535035; a value
	/// outside 0..max is logged and resets the balance to zero.
	/// </summary>
	public int money {
		get {
			return _money - 8534985;
		}
		set {
			if (value < 0 || value > max) {
				Analytics.LogException("Inconsistent data, pvp-coins count out of range!", false);
				_money = 8534985;
			} else {
				value = Mathf.Clamp(value, 0, max);
				_money = value + 8534985;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (lastMoney != money) {
			text.text = money.ToString();
			lastMoney = money;
		}
	}

	public static void add(int total)
	{
		// An amount that would push the balance past max is dropped without animation or logging.
		if (instance.money + total > instance.max) return;
		instance.valuechange.Animate(total, null);
		instance.money += total;
		Analytics.logEarnPVPCoins(total);
		instance.save();
		PlayerPrefs.Save();
	}

	public static void remove(int total, string name)
	{
		if (instance.money - total < 0) return;
		instance.valuechange.Animate(-total, null);
		instance.money -= total;
		Analytics.logSpentPVPCoins(name, total);
	}

	public static bool canAdd(int total)
	{
		return (instance.money + total <= instance.max);
	}

	public static bool canRemove(int total)
	{
		return (instance.money - total >= 0);
	}

	public static float get()
	{
		return instance.money;
	}

	public static int getReached()
	{
		return instance.reached;
	}

	void Awake()
	{
		instance = this;
		money = 0;
	}

	public override void save()
	{
		// Until load has run, saving is skipped so the zero set in Awake cannot overwrite the
		// stored balance.
		if (!loaded) return;
		SecurePrefs.instance.set("pvp_money", money);
	}

	public override void load()
	{
		loaded = true;
		money = SecurePrefs.instance.getInt("pvp_money", money);
	}

	public void click()
	{
		if (Globals.get().moneyHack) {
			add(999);
		} else {
			MsgManager.show(TextLang.get("pvp_coins_hint"), null, true);
		}
	}
}
