/*
 * Runs a daily reward cycle. The list of days comes from remote config, and the current day index
 * and last-claim date are kept in secure prefs. Update opens the screen once per calendar date.
 * show builds one item per day, and take grants the current day's reward and advances. When the
 * last day is claimed, the list is cleared, so the next show parses the config again. save writes
 * nothing until load has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : SaveLoad {
    public static DailyRewardManager instance;
    public GameObject screen;
    public string rewards;
	public DailyRewardItem baseItem;
	public Transform view;
	public ScrollRect scroll;
	private int day;
	private DateTime date;
	private DailyReward[] days = new DailyReward[0];
	private bool isLoaded;

    void OnEnable() {}

    public void show() {
        screen.SetActive(true);

        // The config is parsed only when no days are held, either at a cycle start or after load
        // found none. E.g. "gems=5,coins=100,xp=3,shield=2" gives four days: gems sets coin true,
        // coins sets it false, xp fills stars, and any other name becomes an item count.
        if(days.Length == 0) {
            string config = RemoteConfig.instance.getString("daily_reward", rewards);
            List<DailyReward> newRewards = new List<DailyReward>();
            string[] reward = config.Split(',');
            foreach(string r in reward) {
                string[] value = r.Split('=');
                // An entry without exactly one '=' or with a non-integer value is dropped, so the
                // cycle gets shorter instead of keeping a blank day.
                if(value.Length != 2) continue;
                MissionRewardAttr attr = new MissionRewardAttr();
                string attrName = value[0].Trim();
                string attrValue = value[1].Trim();
                if(attrName.ToLower().Equals("gems")) {
                    attr.coin = true;
                    if(!int.TryParse(attrValue, out attr.value)) continue;
                } else if(attrName.ToLower().Equals("coins")) {
                    attr.coin = false;
                    if(!int.TryParse(attrValue, out attr.value)) continue;
                } else if(attrName.ToLower().Equals("xp")) {
                    if(!int.TryParse(attrValue, out attr.stars)) continue;
                } else {
                    attr.itemName = attrName;
                    if(!int.TryParse(attrValue, out attr.itens)) continue;
                }
                newRewards.Add(new DailyReward{ reward = attr });
            }
            days = newRewards.ToArray();
        }

		int iterations = 0;
		// DestroyImmediate lowers childCount at once; with Destroy the removal would wait until
		// frame end and the loop would only stop at the 999 cap.
		while(view.childCount > 0 && iterations++ < 999) {
			DestroyImmediate(view.GetChild(0).gameObject);
		}
		for(int i=0; i<days.Length; i++) {
			// Days before the current index are built as already claimed.
			Instantiate(baseItem.gameObject, view).GetComponent<DailyRewardItem>().build(i, days[i].reward, (day > i));
		}

		// The layout is rebuilt first so the normalized scroll uses the new content size. E.g. day
		// 3 of 7 scrolls to 3/6 = 0.5.
		LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.GetComponent<RectTransform>());
		// Scrolls so today is in view; a single day has nothing to scroll.
		if(days.Length > 1) scroll.normalizedPosition = new Vector2((float)day/(float)(days.Length-1),0);
    }

    public void take() {
        screen.SetActive(false);
        // Any exception from granting or showing the reward is swallowed, so the day still
        // advances and the date is stamped.
        try {
            days[day].reward.process();
            RewardScreen.show(days[day].reward, TextLang.get("earned"), Color.black, Color.white, null);
        } catch(Exception) {}
        // E.g. with 7 days, claiming day 6 resets to day 0 with an empty list.
        if(day >= days.Length-1) {
            days = new DailyReward[0];
            day = 0;
        } else day++;
        // Stamping now keeps Update from reopening the screen until the calendar date changes.
        date = DateTime.Now;
    }
	
	public override void Update () {
        base.Update ();
        // The check waits while the multiplayer view is open or the tutorial is unfinished; the
        // activeSelf test stops show from running every frame.
        if(MultiplayerSocial.instance.isView() || !TutorialManager.isFinish()) return;
		if(DateTime.Now.Date != date.Date && !screen.activeSelf) show();
	}
    public override void save() {
        // Skipped before load so that empty defaults do not overwrite stored progress.
        if(!isLoaded) return;
		SecurePrefs.instance.set("RewardDay", day);
		SecurePrefs.instance.set("RewardDayDate", date.ToBinary().ToString());
		SecurePrefs.instance.set("daily_rewards", days.Length);
		for(int i=0; i<days.Length; i++) {
			SecurePrefs.instance.set("daily_reward"+i+"_value", days[i].reward.value);
			SecurePrefs.instance.set("daily_reward"+i+"_item_name", days[i].reward.itemName);
			SecurePrefs.instance.set("daily_reward"+i+"_itens", days[i].reward.itens);
			SecurePrefs.instance.set("daily_reward"+i+"_coins", days[i].reward.coin ? 1 : 0);
			SecurePrefs.instance.set("daily_reward"+i+"_stars", days[i].reward.stars);
		}
    }
    public override void load() {
        isLoaded = true;
		day = SecurePrefs.instance.getInt("RewardDay", 0);
		// The date is stored as a ToBinary string. With no stored value it defaults to now, so a
		// first run waits for the next calendar day.
		date = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("RewardDayDate", DateTime.Now.ToBinary().ToString()))); 
		// The per-index keys are read back in the order save wrote them; a count of 0 leaves the
		// list empty so show parses the config again.
		days = new DailyReward[SecurePrefs.instance.getInt("daily_rewards", 0)];
		for(int i=0; i<days.Length; i++) {
			days[i] = new DailyReward();
			days[i].reward = new MissionRewardAttr();
			days[i].reward.value = SecurePrefs.instance.getInt("daily_reward"+i+"_value", 0);
			days[i].reward.itemName = SecurePrefs.instance.getString("daily_reward"+i+"_item_name", string.Empty);
			days[i].reward.itens = SecurePrefs.instance.getInt("daily_reward"+i+"_itens", 0);
			days[i].reward.coin = SecurePrefs.instance.getInt("daily_reward"+i+"_coins", 0) == 1;
			days[i].reward.stars = SecurePrefs.instance.getInt("daily_reward"+i+"_stars", 0);
		}
    }
}
