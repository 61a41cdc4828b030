/*
 * Runs a time-limited battle event: an event definition is read from remote JSON, previewed on a
 * screen, and adopted as the active event when the player enters. While an event is active, each
 * started battle counts against a daily quota, and added points unlock rewards at point
 * thresholds, granting every threshold crossed at once. Update watches the remaining time to reset
 * the quota at each whole-day boundary and to end the event when it expires. State is split
 * between actual (the joined event), cloud (the previewed offer) and enterAction (the caller's
 * callback). save and load persist the active event, its counters and its reward list through
 * SecurePrefs.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleEventManager : SaveLoad
{
    public static BattleEventManager instance;

    public GameObject screen;

    public Image titleImage;
    public Text titleText;
    public Text pointsText;
    public Text battlesText;
    public Text expireText;
    public BattleEventRewardItem baseItem;
    public Transform rewardsView;
    public GameObject enterButton;
    public GameObject exitButton;

    /// <summary>
    /// Event points earned so far. [NonSerialized] keeps it out of Unity's serialized data, so its
    /// value comes only from load and from play.
    /// </summary>
    [NonSerialized]
    public int points;
    /// <summary>
    /// Battles started since the last daily reset; battlesLeft compares it with actual.dayBattles.
    /// </summary>
    [NonSerialized]
    public int dayBattles;
    /// <summary>
    /// Whole days left before expiry, truncated, as of the last reset. Update resets the daily
    /// counter when the remaining days drop below it.
    /// </summary>
    int lastBattleDay;

    /// <summary>
    /// The event the player has joined, or null when none is active.
    /// </summary>
    BattleEventInfo actual;
    /// <summary>
    /// The offer fetched by show for preview; enterEvent copies it into actual.
    /// </summary>
    BattleEventInfo cloud;
    /// <summary>
    /// Callback stored by show. enterEvent and exitEvent answer it with true; cancel answers false,
    /// and so does show when no event is available.
    /// </summary>
    Action<bool> enterAction;

    /// <summary>
    /// Set at the end of load, so save never writes defaults over stored data before that data has
    /// been read.
    /// </summary>
    bool loaded;

    private void Awake()
    {
        instance = this;
    }

    public override void Update()
    {
        base.Update();

        if (actual != null)
        {
            // Fractional days until expiry, negative once the expire date has passed.
            double days = getDays();
            // Expired: show the end message, then clear the points, the daily counter and the
            // active event.
            if (days < 0)
            {
                MsgManager.show(TextLang.get("battle_event_end"), null, true);
                points = 0;
                dayBattles = 0;
                actual = null;
            }
            else if (days < lastBattleDay)
            {
                // Example: entering with 6.7 days left stores 6. When 5.99 days remain, 5.99 < 6,
                // so the counter resets and 5 is stored. The reset follows the countdown to the
                // expire time, not calendar midnight.
                lastBattleDay = (int)days;
                dayBattles = 0;
                print("reset day battles: " + days);
            }
        }
    }

    /// <summary>
    /// Returns 0 when no event is active.
    /// </summary>
    private double getDays()
    {
        if (actual != null)
            return actual.expireDate.Subtract(DateTime.Now).TotalDays;
        return 0;
    }

    private DateTime addDays(long days)
    {
        return DateTime.Now.AddDays(days);
    }

    /// <summary>
    /// Builds an event from the "BattleEvent/.json" data of MultiplayerSocial. It returns null when
    /// that data is missing, or when it is disabled and Globals debug is off. The expire date is
    /// now plus the "days" field, so every fetch restarts the countdown.
    /// </summary>
    BattleEventInfo getCloudEvent()
    {
        var t = MultiplayerSocial.instance.getData("BattleEvent/.json");

        if (t == null)
            return null;

        var enable = t.Value<bool>("enable");

        if (!enable && !Globals.get().debug)
            return null;

        BattleEventInfo info = new BattleEventInfo();
        info.expireDate = addDays(t.Value<long>("days"));
        // A missing day_battles field defaults to 10 battles per day, the same default load uses.
        info.dayBattles = (int)(t.Value<long?>("day_battles") ?? 10);
        info.name = t.Value<string>("name");
        info.rewards = new List<BattleEventReward>();
        UnityEngine.ColorUtility.TryParseHtmlString(t.Value<string>("color"), out info.color);

        var rewards = t.Value<long>("rewards");
        print(rewards);
        // Entries are read as reward_0 up to reward_(n-1), where n comes from the "rewards" field.
        for (int i = 0; i < rewards; i++)
        {
            try
            {
                BattleEventReward br = new BattleEventReward();
                br.points = (int)t["reward_" + i].Value<long>("points");
                br.reward = new MissionRewardAttr();
                // "gems" is the only recognized type and marks the reward as coins; any other type
                // leaves coin false. xp maps to stars; xp and value default to 0 and quantity
                // defaults to 1.
                switch (t["reward_" + i].Value<string>("type"))
                {
                    case "gems":
                        br.reward.coin = true;
                        break;
                }
                br.reward.stars = (int)(t["reward_" + i].Value<long?>("xp") ?? 0);
                br.reward.value = (int)(t["reward_" + i].Value<long?>("value") ?? 0);
                br.reward.itemName = t["reward_" + i].Value<string>("item");
                br.reward.itens = (int)(t["reward_" + i].Value<long?>("quantity") ?? 1);

                print(br.points);
                print(br.reward.stars);
                print(br.reward.value);
                print(br.reward.itemName);
                info.rewards.Add(br);
            }
            catch (Exception e)
            {

                // A malformed entry is logged and skipped, so the list can hold fewer rewards than
                // the declared count.
                print(e.Message);
            }
        }

        return info;
    }

    /// <summary>
    /// With an event active, the callback gets true at once. Otherwise the screen opens and the
    /// answer comes later from enterEvent or cancel, or false at once if no event is offered.
    /// </summary>
    public void getEvent(Action<bool> action)
    {
        if (actual != null)
        {
            if (action != null)
                action(true);
        }
        else
        {
            show(action);
        }
    }

    public void show()
    {
        show(null);
    }

    /// <summary>
    /// An active event is shown read-only, with the exit button only in debug. Otherwise the remote
    /// offer is fetched into cloud and shown with the enter button.
    /// </summary>
    public void show(Action<bool> action)
    {
        enterAction = action;
        if (actual != null)
        {
            _show(actual);
            enterButton.SetActive(false);
            exitButton.SetActive(Globals.get().debug);
        }
        else
        {
            cloud = getCloudEvent();

            if (cloud != null)
            {
                _show(cloud);
                enterButton.SetActive(true);
                exitButton.SetActive(false);
            }
            else
            {
                MsgManager.show(TextLang.get("no_battle_event"), null, true);

                if (enterAction != null)
                    enterAction(false);
            }
        }
    }

    void _show(BattleEventInfo info)
    {
        screen.SetActive(true);

        // Index of the first reward still out of reach. Rewards before it are built as reached,
        // and the one at it as the current target. Example: 150 points with thresholds 100, 200
        // and 300 gives 1, so reward 0 is reached and reward 1 is next.
        int rp = getActualReward(info);
        titleImage.color = info.color;
        titleText.text = info.name;
        pointsText.text = points.ToString();
        battlesText.text = battlesLeft().ToString();
        expireText.text = TextLang.get("util") + " " + info.expireDate.ToShortDateString() + " " + info.expireDate.ToShortTimeString();

        int i = 0;
        // Clears the previous entries. DestroyImmediate removes the child at once so childCount
        // falls on each pass, and the 999 cap bounds the loop.
        while (rewardsView.childCount > 0 && i++ < 999)
            GameObject.DestroyImmediate(rewardsView.GetChild(0).gameObject);
        for (int j = 0; j < info.rewards.Count; j++)
        {
            var r = info.rewards[j];
            var item = Instantiate(baseItem.gameObject, rewardsView).GetComponent<BattleEventRewardItem>();
            item.build(r, j < rp, j == rp);
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Adopts the previewed offer and starts its counters from zero. lastBattleDay takes the
    /// truncated days remaining, so the first reset comes at the next whole-day boundary.
    /// </summary>
    public void enterEvent()
    {
        hide();
        actual = cloud;
        dayBattles = 0;
        points = 0;
        lastBattleDay = (int)getDays();
        if (enterAction != null)
            enterAction(true);
    }

    public void cancel()
    {
        hide();
        if (enterAction != null)
            enterAction(false);
    }

    /// <summary>
    /// Leaves the active event and clears the points; the callback still receives true.
    /// </summary>
    public void exitEvent()
    {
        hide();
        actual = null;
        points = 0;
        if (enterAction != null)
            enterAction(true);
    }

    /// <summary>
    /// Zero when no event is active, so a cloud preview shows 0 battles left.
    /// </summary>
    public int battlesLeft()
    {
        return actual == null ? 0 : actual.dayBattles - dayBattles;
    }

    public bool hasBattles()
    {
        return battlesLeft() > 0;
    }

    /// <summary>
    /// Returns the first index whose threshold is above points, or rewards.Count once every
    /// threshold is met.
    /// </summary>
    int getActualReward(BattleEventInfo info)
    {
        for (int i = 0; i < info.rewards.Count; i++)
        {
            var r = info.rewards[i];
            if (points < r.points)
            {
                return i;
            }
        }
        return info.rewards.Count;
    }

    public void startBattleEvent()
    {
        dayBattles++;
        print("day battles: " + dayBattles);
    }

    /// <summary>
    /// Must only be called while an event is active. The index is taken before the points are
    /// added, so only thresholds crossed by this call are granted. Example: 150 points with
    /// thresholds 100, 200 and 300, plus 160, gives 310 and grants rewards 1 and 2, each processed
    /// and shown on the reward screen.
    /// </summary>
    public void addPoints(int p)
    {
        int i = getActualReward(actual);

        points += p;

        while (i < actual.rewards.Count && i >= 0 && points >= actual.rewards[i].points)
        {
            var r = actual.rewards[i].reward;
            r.process();

            RewardScreen.show(r, TextLang.get("earned"), Color.black, Color.white, null);

            i++;
        }
    }

    public void hide()
    {
        screen.SetActive(false);
    }

    public override void save()
    {
        // Skipped until load has run, so stored progress is not overwritten with defaults.
        if (!loaded)
            return;

        SecurePrefs.instance.disableUpload();

        SecurePrefs.instance.set("battle-event-points", points);
        // A 1 or 0 flag telling load whether the event keys that follow exist.
        SecurePrefs.instance.set("battle-event", actual != null ? 1 : 0);

        if (actual != null)
        {
            SecurePrefs.instance.set("battle-event-name", actual.name);
            // Only the RGB channels are stored; load rebuilds the color with alpha 1.
            SecurePrefs.instance.set("battle-event-color.r", actual.color.r);
            SecurePrefs.instance.set("battle-event-color.g", actual.color.g);
            SecurePrefs.instance.set("battle-event-color.b", actual.color.b);
            SecurePrefs.instance.set("battle-event-day-battles", actual.dayBattles);

            SecurePrefs.instance.set("battle-event-rewards", actual.rewards.Count);
            for (int i = 0; i < actual.rewards.Count; i++)
            {
                SecurePrefs.instance.set("battle-event-reward" + i + ".points", actual.rewards[i].points);
                SecurePrefs.instance.set("battle-event-reward" + i + ".coins", actual.rewards[i].reward.coin ? 1 : 0);
                SecurePrefs.instance.set("battle-event-reward" + i + ".value", actual.rewards[i].reward.value);
                SecurePrefs.instance.set("battle-event-reward" + i + ".stars", actual.rewards[i].reward.stars);
                SecurePrefs.instance.set("battle-event-reward" + i + ".item", actual.rewards[i].reward.itemName);
                SecurePrefs.instance.set("battle-event-reward" + i + ".quantity", actual.rewards[i].reward.itens);
            }

            // ToBinary keeps the DateTime kind along with the ticks. The long is stored as text,
            // and load parses it back.
            SecurePrefs.instance.set("battle-event-expire", actual.expireDate.ToBinary().ToString());
            SecurePrefs.instance.set("battle-event-battles", dayBattles);
            SecurePrefs.instance.set("battle-event-lastday", lastBattleDay);
        }

        SecurePrefs.instance.enableUpload();
    }

    /// <summary>
    /// Points are read even without an active event. Defaults mirror the cloud parser: 10 daily
    /// battles and a quantity of 1.
    /// </summary>
    public override void load()
    {
        SecurePrefs.instance.disableUpload();

        var active = SecurePrefs.instance.getInt("battle-event", 0) == 1;
        points = SecurePrefs.instance.getInt("battle-event-points", 0);

        if (active)
        {
            actual = new BattleEventInfo();

            actual.name = SecurePrefs.instance.getString("battle-event-name", string.Empty);
            actual.color = new Color(SecurePrefs.instance.getFloat("battle-event-color.r", 0),
                                     SecurePrefs.instance.getFloat("battle-event-color.g", 0),
                                     SecurePrefs.instance.getFloat("battle-event-color.b", 0));
            actual.dayBattles = SecurePrefs.instance.getInt("battle-event-day-battles", 10);

            actual.rewards = new List<BattleEventReward>();
            var size = SecurePrefs.instance.getInt("battle-event-rewards", 0);
            for (int i = 0; i < size; i++)
            {
                BattleEventReward br = new BattleEventReward();
                br.points = SecurePrefs.instance.getInt("battle-event-reward" + i + ".points", 0);
                br.reward = new MissionRewardAttr();
                br.reward.coin = SecurePrefs.instance.getInt("battle-event-reward" + i + ".coins", 0) == 1;
                br.reward.value = SecurePrefs.instance.getInt("battle-event-reward" + i + ".value", 0);
                br.reward.stars = SecurePrefs.instance.getInt("battle-event-reward" + i + ".stars", 0);
                br.reward.itemName = SecurePrefs.instance.getString("battle-event-reward" + i + ".item", string.Empty);
                br.reward.itens = SecurePrefs.instance.getInt("battle-event-reward" + i + ".quantity", 1);

                actual.rewards.Add(br);
            }

            // A missing expiry defaults to now, so such an event expires at a following Update
            // check.
            actual.expireDate = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("battle-event-expire", DateTime.Now.ToBinary().ToString())));
            dayBattles = SecurePrefs.instance.getInt("battle-event-battles", 0);
            lastBattleDay = SecurePrefs.instance.getInt("battle-event-lastday", 0);
        }
        else
        {
            actual = null;
        }

        SecurePrefs.instance.enableUpload();

        // From here on, save may write.
        loaded = true;
    }
}
