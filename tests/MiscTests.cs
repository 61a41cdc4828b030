// Messages, one-time notices, daily rewards, free coins, affinity, spells, discoveries, saving,
// analytics and the small views.
using System;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiscTests : GameTest
{
    static SecurePrefs P => SecurePrefs.instance;
    /// <summary>
    /// Unlike the other test classes, it does not name the scene's items first.
    /// </summary>
    static bool On(string path) => GameObject.Find(path) != null;

    // The server's remote config changes and the game fetches it again (on a frame, as at start).
    static void Config(string key, string value)
    {
        // The value is set on the server side. It reaches the game only through the fetch posted
        // next, which runs on a frame.
        FirebaseRemoteConfig.SetServerValue(key, value);
        Engine.Post(() => RemoteConfig.instance.FetchDataAsync());
        Engine.Frames(2);
    }

    // What the game printed and logged (Application.OpenURL prints the address) while a ran.
    static string Printed(Action a)
    {
        // Both streams go to one writer and are restored in finally, even if the action throws.
        var o = Console.Out;
        var l = Console.Error;
        var w = new StringWriter();
        Console.SetOut(w);
        Console.SetError(w);
        try { a(); } finally { Console.SetOut(o); Console.SetError(l); }
        return w.ToString();
    }

    [Fact]
    public void QuestionsAnswerTheAskerAndHintsGoToTheirMenu()
    {
        // Yes on a UnityEvent runs it; No only closes.
        int yes = 0;
        var e = new UnityEngine.Events.UnityEvent();
        e.AddListener(() => yes++);
        // The first question is answered No, so the event must not run.
        AskManager.show("sure", e);
        Press("Canvas/Ask", "no");
        AskManager.show("sure", e);
        Assert.Equal("sure", TextAt("Canvas/Ask/Screen/Text"));
        Press("Canvas/Ask", "yes");
        // Yes ran the event once and closed the screen.
        Assert.Equal(1, yes);
        Assert.False(On("Canvas/Ask/Screen"));
        // A question put again by another asker no longer runs the earlier event.
        AskManager.show("sure", e);
        // After forceHide the question is asked again with a GameObject as the asker. Its Yes
        // leaves the count at 1.
        AskManager.forceHide();
        AskManager.show("other", GameObject.Find("Managers"));
        Press("Canvas/Ask", "yes");
        Assert.Equal(1, yes);

        // The monster menu's hint (rank 3, one time in five) goes to the armory's market.
        Stars.instance.rank = 3;
        // It comes about one time in five, so the menu is opened up to 40 times until it shows.
        for (int i = 0; i < 40 && !On("Canvas/MsgGo/Screen"); i++) Press("Managers/Menu", "goDirect", "5,0,0");
        Assert.Equal("monster_menu_hint", TextAt("Canvas/MsgGo/Screen/Text"));
        Press("Canvas/MsgGo", "go");
        Assert.False(On("Canvas/MsgGo/Screen"));
        Assert.False(On("Canvas/Menus/Armory/Spells"));
        // The hint's go opens the armory on its market, scrolled to 0.71, with the spells list
        // hidden.
        Assert.Equal(.71f, Find<ScrollRect>("Canvas/Menus/Armory/Market").horizontalNormalizedPosition, 3);
        // Forty more visits bring no hint, because it is shown only once.
        for (int i = 0; i < 40; i++) Press("Managers/Menu", "goDirect", "5,0,0");
        Assert.False(On("Canvas/MsgGo/Screen"));
    }

    [Fact]
    public void NoticesShowOnceAndRememberTheAnswer()
    {
        // The update notice: only past the tutorial, once.
        P.set("Tutorial", 1);
        Restart();
        Assert.False(On("Canvas/Msg/Screen"));
        // Deleting the key makes the update notice show on the next start. Hiding it stops it
        // coming back on the start after.
        P.deleteKey("update_1.7_news");
        Restart();
        Assert.Equal("update_1.7", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");
        Restart();
        Assert.False(On("Canvas/Msg/Screen"));

        // The rate prompt once two castles are owned; Yes opens the store page, and it is not asked again.
        Press("Managers/Menu", "goDirect", "1,0,0");
        // With fewer than two castles the castle menu does not ask for a rating.
        Assert.False(On("Canvas/Ask/Screen"));
        foreach (var c in CastleAttrs.attrs.castlesAttrs.Take(2)) c.avalible = true;
        Press("Managers/Menu", "goDirect", "1,0,0");
        Assert.Equal("rate", TextAt("Canvas/Ask/Screen/Text"));
        // OpenURL prints the address, so Printed shows that Yes opened the store page.
        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=", Printed(() => Press("Canvas/Ask", "yes")));
        Press("Managers/Menu", "goMainMenu");
        Press("Managers/Menu", "goDirect", "1,0,0");
        // Once answered, the rate prompt does not come back.
        Assert.False(On("Canvas/Ask/Screen"));
    }

    [Fact]
    public void CrossAppButtonsShowInTurnAndAPressedOneNeverAgain()
    {
        string[] b = { "Canvas/Menus/Main/CrossApp/App0", "Canvas/Menus/Main/CrossApp/App1" };
        // App0 is hidden at frame 890, shown by 910 and gone again by 1210.
        Frames(890);
        Assert.False(On(b[0]));
        Frames(20);
        Assert.True(On(b[0]));
        Frames(300);
        Assert.False(On(b[0]));
        // App1 takes its turn by frame 2110.
        Frames(900);
        Assert.True(On(b[1]));
        Assert.Contains("OpenURL https://apps.example/sea-hunter", Printed(() => Press(b[1], "press")));
        // Pressing the container asks cross_app_1. Yes opens the same page as the button.
        Press("Canvas/Menus/Main/CrossApp", "press");
        Assert.Equal("cross_app_1", TextAt("Canvas/Ask/Screen/Text"));
        Assert.Contains("OpenURL https://apps.example/sea-hunter", Printed(() => Press("Canvas/Ask", "yes")));
        Restart();
        // The pressed App1 stays hidden across a restart, while App0 still shows.
        Frames(2200);
        Assert.False(On(b[1]));
        Assert.True(On(b[0]));

        // Not during the tutorial.
        Globals.get().tutorialOff = false;
        // With the tutorial on, no button shows.
        Frames(2400);
        Assert.False(On(b[0]));
    }

    static DailyRewardManager Daily => GameObject.Find("Canvas/DailyReward").GetComponent<DailyRewardManager>();

    // The last reward was taken yesterday.
    static void Yesterday()
    {
        Daily.save();
        // Save, then overwrite the stored date and load again, in that order, so the manager sees
        // a reward taken a day ago. The date is stored as DateTime.ToBinary text.
        P.set("RewardDayDate", DateTime.Now.AddDays(-1).ToBinary().ToString());
        Daily.load();
    }

    /// <summary>
    /// One "day:value" string for each reward item in the view.
    /// </summary>
    static string[] Days() => Daily.view.GetComponentsInChildren<DailyRewardItem>().Select(d => d.dayText.text + ":" + d.reward.valueText.text).ToArray();

    [Fact]
    public void DailyRewardIsOfferedOnANewDayAndTakenInTurn()
    {
        Frames(2);
        // On a fresh start no reward is offered until the stored date is a day back.
        Assert.False(On("Canvas/DailyReward/Screen"));
        Yesterday();
        Frames(1);
        Assert.Equal(7, Days().Length);
        // The default week holds 7 rewards, starting 500, 5 and 20 xp.
        Assert.Equal(new[] { "day 1:500", "day 2:5", "day 3:20 xp" }, Days().Take(3));
        Press("Canvas/DailyReward", "take");
        Assert.False(On("Canvas/DailyReward/Screen"));
        Assert.Equal("500", TextAt("Canvas/Reward/Screen/Reward/ValueText"));
        Frames(2);
        // The first day's 500 coins take the gold from 1,000 to 1,500.
        Assert.Equal("1,500", TextAt("Canvas/Top/Gold/Text"));
        Assert.False(On("Canvas/DailyReward/Screen"));
        Press("Canvas/Reward", "hide");

        Restart();
        Yesterday();
        Frames(1);
        // Today, the second day, in view.
        Assert.Equal(1 / 6f, Daily.scroll.horizontalNormalizedPosition, 3);
        Assert.Equal("20", TextAt("Canvas/Top/Gems/Text"));
        Press("Canvas/DailyReward", "take");
        Frames(2);
        // The second day's 5 gems take 20 to 25.
        Assert.Equal("25", TextAt("Canvas/Top/Gems/Text"));
    }

    [Fact]
    public void DailyRewardsComeFromRemoteConfigAndStartOverAfterTheLast()
    {
        // Of these entries only "coins=7" and "Bait = 2" become days. "gems=x", "xp" and
        // "LifePotion=1=2" are left out.
        Config("daily_reward", "gems=x, coins=7,Bait = 2, xp, LifePotion=1=2");
        // Not during the tutorial.
        Globals.get().tutorialOff = false;
        Yesterday();
        Frames(2);
        Assert.False(On("Canvas/DailyReward/Screen"));
        Globals.get().tutorialOff = true;
        Frames(1);
        // Two days: 7 coins, then the bait, whose value text reads 0.
        Assert.Equal(new[] { "day 1:7", "day 2:0" }, Days());
        Press("Canvas/DailyReward", "take");
        Yesterday();
        Frames(1);
        Press("Canvas/DailyReward", "take");
        Assert.Equal(2, ItemsAttrs.get("Bait").count);
        // The two days give 7 coins, making 1,000 + 7 = 1,007, and a bait count of 2.
        Assert.Equal("1,007", TextAt("Canvas/Top/Gold/Text"));
        Config("daily_reward", "coins=9");
        Yesterday();
        Frames(1);
        // With a new one-entry list, the next day starts over at day 1.
        Assert.Equal(new[] { "day 1:9" }, Days());
    }

    [Fact]
    public void FreeCoinsComeFromARewardedAd()
    {
        const string button = "Canvas/Menus/Main/FreeCoins/Button";
        Press("Canvas/Menus/Main/FreeCoins", "press");
        // Just after start no ad is ready, so pressing shows the connection message.
        Assert.Equal("video_failed_connection", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");
        Frames(200);
        Assert.Equal("10 free", TextAt(button + "/Text"));
        Press("Canvas/Menus/Main/FreeCoins", "press");
        Frames(2);
        Assert.Equal("10", TextAt("Canvas/Reward/Screen/Reward/ValueText"));
        // The ad's reward of 10 gems takes 20 to 30 and hides the button.
        Assert.Equal("30", TextAt("Canvas/Top/Gems/Text"));
        Assert.False(On(button));
        Press("Canvas/Reward", "hide");
        Frames(1000);
        // After 1000 frames the button is back with the text "3 free".
        Assert.Equal("3 free", TextAt(button + "/Text"));

        // Not off the main menu.
        Press("Managers/Menu", "goDirect", "2,0,0");
        Frames(200);
        // Off the main menu the button stays hidden.
        Assert.False(On(button));

        // A reward for nobody is dropped, and a closed interstitial is loaded again.
        Press("Managers/Ads", "loadInterstitial");
        Frames(1);
        // A reward shown for a null receiver is not given to anyone.
        AdsManager.Show(null);
        AdsManager.ShowInterstitial();
        // About 31 seconds of frames at 30 a second after the interstitial, a new one is loaded.
        Assert.Contains("Ads loadInterstitial", Printed(() => Frames(31 * 30)));
        Assert.True(AdsManager.adLoaded());
    }

    [Fact]
    public void AdsLoadOnlyWhileRemoteConfigEnablesThem()
    {
        // With ads off, nothing loads in 400 frames and the free coins button stays hidden.
        // Turning them on loads an ad within 200 frames.
        Config("enable_ads", "false");
        Frames(400);
        Assert.False(AdsManager.adLoaded());
        Assert.False(On("Canvas/Menus/Main/FreeCoins/Button"));
        Config("enable_ads", "true");
        Frames(200);
        Assert.True(AdsManager.adLoaded());
    }

    [Fact]
    public void AffinityIsChosenOnceAndHandedToTheBattle()
    {
        Press("Canvas/Menus/Main/Battle", "OnPointerClick");
        Frames(5);
        Press("Canvas/Msg", "hide");
        // The battle needs a nickname, then an affinity. The wait room opens only after one is
        // chosen.
        Type("Canvas/NickScreen/Name", "Bob");
        Frames(5);
        Assert.Equal("element_Earth", Find<AffinitySelectItem>("Canvas/Affinity/Screen/Earth").image.sprite.name);
        Assert.False(On("Canvas/WaitRoom"));
        Press("Canvas/Affinity/Screen/Earth", "select");
        Assert.False(On("Canvas/Affinity/Screen"));
        Assert.True(On("Canvas/WaitRoom"));
        Restart();
        Element got = Element.None;
        // After the restart the saved choice is handed to the callback at once, and the screen
        // does not open.
        AffinityManager.instance.get(e => got = e);
        Assert.Equal(Element.Earth, got);
        Assert.False(On("Canvas/Affinity/Screen"));
    }

    [Fact]
    public void SpellListShowsWhatEachSpellIsAndNeeds()
    {
        const string leech = "Canvas/Menus/Armory/Spells/Leech/";
        var heal = Spells.instance.get("Heal");
        // A level of 1 is shown as rank 2. The spell is marked as equipped.
        heal.level = 1;
        Press("Managers/Menu", "goDirect", "3,0,0");
        // An unlearned spell has no level text. Its one-point cost is red while the player has no
        // skill points.
        Assert.Equal("drain (not_learned)", TextAt(leech + "NameText"));
        Assert.Equal("Lv. 0", TextAt(leech + "RequireLeveltext"));
        Assert.Equal("1 skill_points", TextAt(leech + "RequirePointsText"));
        Assert.Equal(Color.red, Find<Text>(leech + "RequirePointsText").color);
        Assert.NotEqual(Color.red, Find<Image>(leech + "Image").color);
        Assert.False(On(leech + "LevelText"));
        Assert.False(On(leech + "EquipedCheck"));
        Assert.Equal("cure", TextAt("Canvas/Menus/Armory/Spells/Heal/NameText"));
        Assert.Equal("rank 2", TextAt("Canvas/Menus/Armory/Spells/Heal/LevelText"));
        Assert.Equal("Lv. 4", TextAt("Canvas/Menus/Armory/Spells/Heal/RequireLeveltext"));
        Assert.True(On("Canvas/Menus/Armory/Spells/Heal/EquipedCheck"));

        // A skill point brings the first level within reach; the chosen spell is marked.
        Player.instance.addSkillPoints(1);
        // Showing info marks this spell with Select and removes the mark from Heal. The point now
        // turns the cost green.
        Press(leech.TrimEnd('/'), "showInfo");
        Frames(1);
        Assert.Equal(Color.green, Find<Text>(leech + "RequirePointsText").color);
        Assert.Equal(Color.red, Find<Image>(leech + "Image").color);
        Assert.True(On(leech + "Select"));
        Assert.False(On("Canvas/Menus/Armory/Spells/Heal/Select"));
        // At level 2 Heal shows its max-level text in place of its requirements.
        heal.level = 2;
        Frames(1);
        Assert.True(On("Canvas/Menus/Armory/Spells/Heal/MaxLevelText"));
        Assert.False(On("Canvas/Menus/Armory/Spells/Heal/RequireView"));
    }

    [Fact]
    public void ADiscoveredMonsterPopsUpOnce()
    {
        MonsterAttrs.get("Wolf").add(1);
        // Two first finds queue up. Wolf shows first and stays until closed.
        MonsterAttrs.get("Bat").add(1);
        Frames(5);
        Assert.Equal("Wolf", TextAt("Canvas/MonsterFound/Screen/MonsterView/NameText"));
        // A discovery also logs an analytics event with the monster's category and quantity.
        Assert.Contains("Analytics Monster_discovered item_name=Wolf item_category=Land quantity=1", FirebaseAnalytics.Logged);
        Frames(10);
        Assert.Equal("Wolf", TextAt("Canvas/MonsterFound/Screen/MonsterView/NameText"));
        Press("Canvas/MonsterFound/Screen/Close", "OnPointerClick");
        Frames(5);
        Assert.Equal("Bat", TextAt("Canvas/MonsterFound/Screen/MonsterView/NameText"));
        Press("Canvas/MonsterFound/Screen/Close", "OnPointerClick");
        // A second wolf is not a new discovery, so no popup shows.
        MonsterAttrs.get("Wolf").add(1);
        Frames(10);
        Assert.False(On("Canvas/MonsterFound/Screen"));
    }

    // Signs in as Bob and visits Alice.
    void VisitAlice()
    {
        // Signs in with a nickname, searches for a player and views that player. The game then
        // shows the other player's data.
        Press("Managers/Social", "loginAndShowScreen");
        Frames(3);
        Press("Canvas/Msg", "hide");
        Type("Canvas/NickScreen/Name", "Bob");
        Frames(3);
        Type("Canvas/Players/Search", "Alice");
        Frames(1);
        Press("Canvas/Players/List/Alice", "view");
        Frames(3);
    }

    [Fact]
    public void ManagersSaveOnPauseAndQuitAndKeepTheirOwnDataWhileVisiting()
    {
        AffinityManager.instance.show();
        Press("Canvas/Affinity/Screen/Water", "select");
        // Choosing does not save. The pause does, and it stores the element as its int value.
        Assert.Equal(0, P.getInt("affinity"));
        Engine.Pause(true);
        Assert.Equal((int)Element.Water, P.getInt("affinity"));
        Assert.False(PlayerPrefs.HasKey("affinityC"));

        VisitAlice();
        // While visiting, the visited player's gold is shown and SecurePrefs leaves normal mode.
        Assert.Equal("52,000", TextAt("Canvas/Top/Gold/Text"));
        Assert.False(P.isNormalMode());
        Player.instance.affinity = Element.Fire;
        // A change made and paused on while visiting does not reach the player's own data.
        // Stopping the visit restores their 1000 gold and Water, and so does a restart.
        Engine.Pause(true);
        Press("Managers/Social", "stopViewUser");
        Assert.True(P.isNormalMode());
        Assert.Equal(1000, P.getInt("money"));
        Assert.Equal(Element.Water, Player.instance.affinity);
        Restart();
        Assert.Equal("1,000", TextAt("Canvas/Top/Gold/Text"));
        Assert.Equal(Element.Water, Player.instance.affinity);
    }

    [Fact]
    public void AnalyticsAreSentOnlyWhileValid()
    {
        const string spend = "Analytics spend_virtual_currency virtual_currency_name=Coins value=100";
        Press("Managers/Menu", "goDirect", "2,1,0");
        // Buying a bait spends 100 coins and logs it.
        Press("Canvas/Menus/Shop/Baits/Bait", "add");
        Assert.Contains(spend, FirebaseAnalytics.Logged);

        // Not while visiting.
        VisitAlice();
        FirebaseAnalytics.Logged.Clear();
        Press("Managers/Menu", "goDirect", "2,1,0");
        Press("Canvas/Menus/Shop/Baits/Bait", "add");
        // While visiting, neither the purchase nor a direct LogEvent is logged.
        Analytics.LogEvent("Visit");
        Assert.Empty(FirebaseAnalytics.Logged);
        Press("Managers/Social", "stopViewUser");

        // Nor past 2,500 gems reached.
        PremiumMoney.add(2480);
        FirebaseAnalytics.Logged.Clear();
        Analytics.LogEvent("AtLimit");
        PremiumMoney.add(1);
        Analytics.LogEvent("PastLimit");
        Assert.Equal(new[] { "Analytics AtLimit" }, FirebaseAnalytics.Logged);
    }

    [Fact]
    public void AFailedLicenceCheckIsSentAtStartAndStopsTheRest()
    {
        // The stored failure is sent once as the start's only event. After that a purchase logs
        // nothing.
        P.set("LicenseCheckFailed", 1);
        Restart();
        Assert.Equal("Analytics License_check_failed", FirebaseAnalytics.Logged.Single());
        Press("Managers/Menu", "goDirect", "2,1,0");
        Press("Canvas/Menus/Shop/Baits/Bait", "add");
        Frames(5);
        Assert.Single(FirebaseAnalytics.Logged);
    }

    [Fact]
    public void ViewsLayOutAndFill()
    {
        // The top bar: its shown children in a row.
        Frames(1);
        var top = Find<RectTransform>("Canvas/Top");
        // The top bar's four shown children sit 100 apart, and its width becomes 400.
        Assert.Equal(new[] { 0f, 100, 200, 300 }, Enumerable.Range(0, 4).Select(i => top.GetChild(i).localPosition.x));
        Assert.Equal(400, top.sizeDelta.x);

        // A shop grid: three cells a row across 800, its height from the rows.
        Press("Managers/Menu", "goDirect", "2,0,0");
        Frames(1);
        var grid = Find<RectTransform>("Canvas/Menus/Shop/Items");
        Assert.Equal(80, grid.GetComponent<GridLayoutGroup>().spacing.x);
        // Three cells a row: (count + 2) / 3 rounds the row count up. For 7 children that is 3
        // rows, 3 * 100 + 40 = 340.
        Assert.Equal((grid.childCount + 2) / 3 * 100 + 40, grid.sizeDelta.y);
        // Narrower than a cell: one column.
        grid.gameObject.SetActive(false);
        grid.sizeDelta = new Vector2(200, 0);
        grid.gameObject.SetActive(true);
        Frames(1);
        Assert.Equal(80, grid.GetComponent<GridLayoutGroup>().spacing.x);
        Assert.Equal(grid.childCount * 100 + 40, grid.sizeDelta.y);

        // The rank view's bar.
        Stars.instance.addStars(5, "test");
        Press("Managers/Menu", "goMainMenu");
        Press("Canvas/Menus/Main/Rank", "OnPointerClick");
        Assert.Equal("5", TextAt("Canvas/ClassView/Screen/FillText"));
        Assert.Equal("5", TextAt("Canvas/ClassView/Screen/EmptyText"));
        Assert.Equal(.5f, ClassViewManager.instance.barView.mask.rectTransform.localScale.x);

        // A castle's picture loads while in its scroll view, and the placeholder comes back when it leaves.
        Press("Managers/Menu", "goDirect", "2,7,0");
        Frames(2);
        var image = Find<Image>("Canvas/Menus/Shop/Castles/Hut/Image");
        Assert.Equal("Hut", image.sprite.name);
        // Moved out of the scroll view's area, the picture falls back to the loading placeholder.
        // It loads again when moved back.
        image.transform.localPosition = new Vector3(1000, 0);
        Frames(2);
        Assert.Equal("loading", image.sprite.name);
        image.transform.localPosition = Vector3.zero;
        Frames(2);
        Assert.Equal("Hut", image.sprite.name);
        // Out of any scroll view it is not loaded.
        var copy = UnityEngine.Object.Instantiate(image.gameObject, GameObject.Find("Canvas").transform).GetComponent<ImageDynamicLoad>();
        Frames(2);
        Assert.False(copy.loaded());
    }

    [Fact]
    public void ScreensShowAndHide()
    {
        // The nickname shows on the players menu once it is set.
        Press("Managers/Social", "loginAndShowScreen");
        Frames(3);
        Press("Canvas/Msg", "hide");
        // Before a nickname is set, the nick view stays hidden.
        Assert.False(On("Canvas/Top/Nick/View"));
        Type("Canvas/NickScreen/Name", "Bob");
        Frames(3);
        Assert.Equal("Bob", TextAt("Canvas/Top/Nick/View/Name"));
        Press("Managers/Menu", "goMainMenu");
        Frames(1);
        // On the main menu the nick view is hidden again.
        Assert.False(On("Canvas/Top/Nick/View"));

        // The main menu's social menus take the place of its buttons.
        const string social = "Canvas/Menus/Main/Social";
        // The argument picks which social menu replaces the buttons, 1 being Records.
        Press(social, "show", 1);
        Assert.True(On(social + "/Records"));
        Assert.False(On(social + "/Buttons"));
        Press(social, "hide", 1);
        Assert.True(On(social + "/Buttons"));
        Press(social, "show", 0);
        // When the shown social menu is turned off by other means, the buttons come back on the
        // next frame.
        GameObject.Find(social + "/Battle").SetActive(false);
        Frames(1);
        Assert.True(On(social + "/Buttons"));

        Press("Canvas/Background", "hide");
        Assert.False(On("Canvas/Background"));
        BackgroundManager.instance.show();
        Assert.True(On("Canvas/Background"));
        Press("Canvas/Charapter", "show");
        Assert.True(On("Canvas/Charapter/Screen"));
        Press("Canvas/Charapter", "hide");
        Assert.False(On("Canvas/Charapter/Screen"));

        // A screenshot is saved as a PNG beside the saved game.
        var shot = Path.Combine(Path.GetDirectoryName(prefsFile), "screenshot.png");
        // The file is deleted before and after, so only this share can produce it, and its first
        // four bytes are then compared.
        File.Delete(shot);
        Press("Managers/ScreenShot", "share");
        Frames(1);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot).Take(4));
        File.Delete(shot);
    }

    [Fact]
    public void GlobalsApplyTheirSettings()
    {
        var g = Globals.get();
        // Forcing the time to 2 makes it night. Forcing 1 makes it day with white light.
        g.forceTime = 2;
        Frames(1);
        Assert.Equal(1, Shader.GetGlobalFloat("_Night"));
        g.forceTime = 1;
        Frames(1);
        Assert.Equal(0, Shader.GetGlobalFloat("_Night"));
        Assert.Equal(Color.white, Shader.GetGlobalColor("_LightColor"));

        // PVP coins: a hint, or 999 in money hack mode.
        Press("Canvas/Top/PVPCoins", "click");
        Assert.Equal("pvp_coins_hint", TextAt("Canvas/Msg/Screen/Text"));
        // With money hack on, a click on the PVP coins sets them to 999 in place of showing the
        // hint.
        g.moneyHack = true;
        Press("Canvas/Top/PVPCoins", "click");
        Frames(1);
        Assert.Equal("999", TextAt("Canvas/Top/PVPCoins/Text"));

        // Another start with a forced language and a reset.
        var o = new GameObject("Globals2");
        // The new Globals is added while its object is inactive, so both fields are set before it
        // starts. Activation runs it, and the reset clears the money key at once.
        o.SetActive(false);
        var g2 = o.AddComponent<Globals>();
        (g2.forceLang, g2.resetGame) = ("pt", true);
        o.SetActive(true);
        Assert.False(P.hasKey("money"));
        Frames(1);
        // The forced language is applied after a frame.
        Assert.Equal("pt", SmartLocalization.LanguageManager.Instance.language);
    }
}
