// Shop and economy: buying, selling, trading, purchases, ranks and the prices remote config sets.
using System.Linq;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for the shop and economy. Every test asserts from the same fresh state: 1,000 gold and 20
/// gems, as the totals checked below show. Prices and ranks are read back from UI text and from the
/// game's static attribute tables.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Path prefixes of shop and armory entries. Entry names are appended to them, so Items +
    /// "Bench" addresses the Bench row.
    /// </summary>
    const string Items = "Canvas/Menus/Shop/Items/", Castles = "Canvas/Menus/Shop/Castles/", Gems = "Canvas/Menus/Shop/Gems/",
        SkinShop = "Canvas/Menus/Shop/Skins/", Weapons = "Canvas/Menus/Armory/Weapons/", Market = "Canvas/Menus/Armory/Market/",
        Msg = "Canvas/Msg/Screen/Text", RewardText = "Canvas/Reward/Screen/Reward/ValueText";
    /// <summary>
    /// Gold and gem totals come back formatted with thousands separators, so assertions compare
    /// strings such as "6,000".
    /// </summary>
    string Gold => TextAt("Canvas/Top/Gold/Text");
    string Gem => TextAt("Canvas/Top/Gems/Text");
    /// <summary>
    /// Calls GameScene.NameItems before each lookup. GameObject.Find only returns active objects,
    /// so a view that is hidden counts as not shown.
    /// </summary>
    static bool Shown(string path) { GameScene.NameItems(); return GameObject.Find(path) != null; }

    // What a mission, a daily reward or an event grants.
    static void Reward(int gold = 0, int gems = 0, int stars = 0)
    {
        // Gold is granted with value alone, gems with coin set, and stars through stars; any
        // argument of zero or less is skipped.
        if (gold > 0) new MissionRewardAttr { value = gold }.process();
        if (gems > 0) new MissionRewardAttr { coin = true, value = gems }.process();
        if (stars > 0) new MissionRewardAttr { stars = stars }.process();
    }

    void Go(string menu)
    {
        // The menu string gets ",0" appended, so "2,0" becomes "2,0,0". The extra frame lets the
        // opened menu refresh before it is read.
        Press("Managers/Menu", "goDirect", menu + ",0");
        Frames(1);
    }

    void Refused(string msg)
    {
        // Message text is compared as a raw key such as "need_rank", and the box is closed
        // afterwards so each refusal is checked and dismissed in one step.
        Assert.Equal(msg, TextAt(Msg));
        Press("Canvas/Msg", "hide");
    }

    [Fact]
    public void BuyingAnItemChargesItsPriceCountsItAndAddsItsStars()
    {
        Go("2,0");
        Assert.Equal("300", TextAt(Items + "Bench/MoneyView/Text"));
        Assert.Equal("3", TextAt(Items + "Bench/StarsView/Text"));
        Assert.False(Shown(Items + "Bench/QuantityView"));
        Assert.Equal("Lv. 1", TextAt(Items + "Statue/View/RankText"));
        // The Statue is refused at rank 1 even though its label reads Lv. 1.
        Press(Items + "Statue", "add");
        Refused("need_rank");

        Press(Items + "Bench", "add");
        Assert.Equal("-300", TextAt("Canvas/Top/Gold/Valuechange/Text"));
        Press(Items + "Tree", "add");
        Frames(1);
        // 1,000 - 300 for the Bench leaves 700 gold, and the Tree takes 10 of the starting 20
        // gems.
        Assert.Equal(("700", "10"), (Gold, Gem));
        Assert.Equal("1", TextAt(Items + "Bench/QuantityView/QuantityText"));
        Assert.Equal((1, 3), (Stars.instance.rank, Stars.instance.stars));
        Assert.False(Shown(Items + "Statue/View"));
        Press(Items + "Statue", "add");
        // With 700 gold left the Statue is refused for money; the Banner needs PvP coins instead.
        Refused("no_money");
        Press(Items + "Banner", "add");
        Refused("no_pvp_coins");
        Assert.Equal(0, ItemsAttrs.get("Statue").count + ItemsAttrs.get("Banner").count);

        // After a restart the totals, the Bench count and the rank must match, so all of them are
        // persisted.
        Restart();
        Frames(1);
        Assert.Equal(("700", "10"), (Gold, Gem));
        Assert.Equal(1, ItemsAttrs.get("Bench").count);
        Assert.Equal((1, 3), (Stars.instance.rank, Stars.instance.stars));
    }

    [Fact]
    public void AnItemStopsAtItsRankLimitOrItsMaximumCount()
    {
        Reward(gold: 10000, stars: 10);
        // Puts the Bench at 99, so the following add is ignored with no message at all.
        new MissionRewardAttr { itemName = "Bench", itens = 99 }.process();
        Go("2,0");
        Press(Items + "Bench", "add");
        Assert.False(Shown("Canvas/Msg/Screen"));
        Press(Items + "Statue", "add");
        Press(Items + "Statue", "add");
        Refused("item_limit_reached");
        Frames(1);
        Assert.Equal((99, 1), (ItemsAttrs.get("Bench").count, ItemsAttrs.get("Statue").count));
        // 1,000 + 10,000 = 11,000; only the single Statue is charged, at 1,500, which leaves
        // 9,500.
        Assert.Equal("9,500", Gold);
        // From rank 3 the limit is 3.
        Reward(stars: 60);
        // 10 + 60 = 70 stars is exactly enough for rank 3, per the 75-star case below. The Statue
        // goes from 1 to 3 and the fourth add is refused.
        Press(Items + "Statue", "add");
        Press(Items + "Statue", "add");
        Press(Items + "Statue", "add");
        Refused("item_limit_reached");
        Assert.Equal(3, ItemsAttrs.get("Statue").count);
    }

    [Fact]
    public void BuyingACastleFromItsEntryOrItsScreenOwnsAndActivatesIt()
    {
        Reward(gold: 9000, gems: 60);
        Go("2,7");
        Assert.Equal("4,000", TextAt(Castles + "Tower/MoneyView/Text"));
        // 4,000 is the discounted Tower price; the undiscounted 5,000 shows while the tutorial is
        // on.
        Assert.Equal("20% Off", TextAt(Castles + "Tower/MoneyView/OffView/OffText"));
        Assert.Equal("50", TextAt(Castles + "Tower/StarsView/Text"));
        Press(Castles + "Tower", "buy");
        Refused("need_rank");
        Reward(stars: 30);
        Press(Castles + "Tower", "buy");
        Frames(1);
        // 1,000 + 9,000 - 4,000 = 6,000. The Tower's 50 stars on top of 30 make 80, which is rank
        // 3 with 10 over.
        Assert.Equal("6,000", Gold);
        Assert.True(Shown(Castles + "Tower/AvalibleView"));
        Assert.False(Shown(Castles + "Tower/BuyView"));
        // Buying a castle also makes it the active one, by index.
        Assert.Equal(1, Globals.castles.actualCastle[0]);
        Assert.Equal((3, 10), (Stars.instance.rank, Stars.instance.stars));

        // The castle screen shows its name through TextLang.
        TextLang.texts["Fortress"] = "Stone fort";
        Press("Canvas/CastleView", "show", "Fortress");
        Assert.Equal("Stone fort", TextAt("Canvas/CastleView/Screen/NameText"));
        Assert.True(Shown("Canvas/CastleView/Screen/BuyView"));
        Press("Canvas/CastleView", "buyWithCoins");
        Refused("need_rank");
        Reward(stars: 50);
        Press("Canvas/CastleView", "buyWithCoins");
        Frames(1);
        // 20 + 60 gems minus Fortress's 80 leaves 0, and the castle screen closes after the
        // purchase.
        Assert.Equal("0", Gem);
        Assert.False(Shown("Canvas/CastleView/Screen"));
        Press("Canvas/CastleView", "show", "Fortress");
        Assert.True(Shown("Canvas/CastleView/Screen/AvailView"));
        Assert.False(Shown("Canvas/CastleView/Screen/BuyView"));

        Restart();
        Assert.True(CastleAttrs.get("Tower").avalible && CastleAttrs.get("Fortress").avalible);
        // The Fortress, bought last, stays active after a restart.
        Assert.Equal(2, Globals.castles.actualCastle[0]);
    }

    [Fact]
    public void BuyingAWeaponOwnsItAndMakesItCurrent()
    {
        Go("3,1");
        // The Axe button starts locked at rank 1 yet the buy press still reaches the rank check.
        Assert.False(Find<Button>(Weapons + "Axe/BuyButton").interactable);
        Press(Weapons + "Axe", "buy");
        Refused("need_rank");
        Reward(stars: 10);
        Frames(1);
        Assert.True(Find<Button>(Weapons + "Axe/BuyButton").interactable);
        Assert.False(Find<Button>(Weapons + "Bow/BuyButton").interactable);
        Press(Weapons + "Axe", "buy");
        Refused("no_money");
        Reward(gold: 1000);
        Press(Weapons + "Axe", "buy");
        Frames(1);
        // 1,000 + 1,000 = 2,000 gold is exactly the Axe price, so nothing remains.
        Assert.Equal("0", Gold);
        Assert.True(Shown(Weapons + "Axe/AvailableView"));
        Assert.False(Shown(Weapons + "Axe/BuyButton"));
        Assert.Equal(1, Globals.weapons.actual);

        // A button locked across a rank change gets its own state back.
        Stars.instance.rank = 3;
        Frames(1);
        Assert.True(Find<Button>(Weapons + "Bow/BuyButton").interactable);
        Press(Weapons + "Bow", "showInfo");
        // Reads the Day, Night, Primary and Secondary texts of the info screen, joined with
        // spaces.
        Assert.Equal("5-12 6-13 cut sleep_strike", string.Join(" ", new[] { "Day", "Night", "Primary", "Secondary" }.Select(t => TextAt("Canvas/WeaponInfo/Screen/" + t + "Text"))));
        Restart();
        Assert.True(Globals.weapons.weapons[1].available);
        Assert.Equal(1, Globals.weapons.actual);
    }

    [Fact]
    public void ASkinIsPaidOnceThenSelected()
    {
        Go("2,6");
        Press(SkinShop + "Mage", "buy");
        // "no_coins" is the refusal for gems. 20 gems are too few, and 20 + 10 = 30 is exactly the
        // Mage price.
        Refused("no_coins");
        Reward(gems: 10);
        Press(SkinShop + "Mage", "buy");
        Frames(1);
        Assert.Equal("0", Gem);
        Assert.True(Shown(SkinShop + "Mage/AvailableView"));
        Assert.False(Shown(SkinShop + "Mage/BuyButton"));
        // Selecting another skin shows the Mage's select button again; Mage is skin id 2, and that
        // choice persists.
        Press(SkinShop + "Knight", "select");
        Frames(1);
        Assert.True(Shown(SkinShop + "Mage/SelectButton"));
        Press(SkinShop + "Mage", "select");
        Assert.Equal(2, Skins.instance.getID());

        Restart();
        Assert.True(Skins.instance.get("Mage").available);
        Assert.Equal(2, Skins.instance.getID());
    }

    [Fact]
    public void TradingGemsForGoldChangesNeitherUnlessBothFit()
    {
        Go("2,8");
        // Each trade turns 10 gems into 10,000 gold.
        Press(Gems + "Trade", "trade");
        Frames(1);
        Assert.Equal(("11,000", "10"), (Gold, Gem));
        Press(Gems + "Trade", "trade");
        // The second press spends the last 10 gems, and the third, at 0 gems, changes nothing.
        Press(Gems + "Trade", "trade");
        Frames(1);
        Assert.Equal(("21,000", "0"), (Gold, Gem));
        // Gold reaches 999,994,999, so another 10,000 would pass 999,999,999. The trade is refused
        // and the 10 gems stay.
        Reward(gold: 999999999 - 21000 - 5000, gems: 10);
        Press(Gems + "Trade", "trade");
        Frames(1);
        Assert.Equal(("999,994,999", "10"), (Gold, Gem));
    }

    [Fact]
    public void GemsBuySkillPoints()
    {
        Go("2,8");
        Press(Gems + "SkillPoints", "trade");
        Frames(1);
        // A skill point costs 5 gems, 20 to 15.
        Assert.Equal("15", Gem);
        Assert.Equal("1", TextAt(Gems + "SkillPoints/QuantityView/QuantityText"));
        Reward(gems: 99980);
        // 15 + 99,980 = 99,995. The reached value persists across restart like the spell point.
        Assert.Equal(99995, PremiumMoney.getReached());
        Restart();
        Assert.Equal(1, Player.instance.spellPoints);
        Assert.Equal(99995, PremiumMoney.getReached());
    }

    [Fact]
    public void ResettingTheAffinityIsPaidAndOpensThePicker()
    {
        Go("2,8");
        Press(Gems + "ResetElement", "buy");
        // A reset is refused while no affinity is set.
        Refused("already_reset");
        Press("Canvas/Affinity", "get");
        Press("Canvas/Affinity/Screen/Fire", "select");
        Press(Gems + "ResetElement", "buy");
        Frames(1);
        // Resetting takes all 20 gems and clears the affinity to None until a new element is
        // picked.
        Assert.Equal("0", Gem);
        Assert.Equal(Element.None, Player.instance.affinity);
        Press("Canvas/Affinity/Screen/Water", "select");
        Press(Gems + "ResetElement", "buy");
        // The second reset fails for lack of gems, and Water, picked before it, is what persists.
        Refused("no_coins");
        Restart();
        Assert.Equal(Element.Water, Player.instance.affinity);
    }

    [Fact]
    public void ARealMoneyPackIsGrantedOnlyWhenThePurchaseIsPaid()
    {
        // Two frames give the store time to initialize before prices are read.
        Frames(2);
        Go("2,8");
        Assert.Equal("$0.99", TextAt(Gems + "100Gems/ValueText"));
        Press(Gems + "100Gems", "buy");
        Frames(2);
        // Without ApproveNextPurchase the store declines, and the failure reason is appended to
        // the message key.
        Refused("purchase_failed, PaymentDeclined");
        Assert.Equal("20", Gem);

        UnityPurchasing.ApproveNextPurchase();
        Press(Gems + "Sultan", "buy");
        Frames(2);
        // Sultan adds 1,000,000 gold and 1,500 gems: 1,000 + 1,000,000 and 20 + 1,500.
        Assert.Equal(("1,001,000", "1,520"), (Gold, Gem));
        Assert.Equal("1,000,000", TextAt(RewardText));
        Press("Canvas/Reward", "hide");
        // The pack's two grants are shown one after another, gold first; the screen closes after
        // the second.
        Assert.Equal("1,500", TextAt(RewardText));
        Press("Canvas/Reward", "hide");
        Assert.False(Shown("Canvas/Reward/Screen"));
        // No more room for gems: the pack is not offered to the store.
        Reward(gems: 98470);
        UnityPurchasing.ApproveNextPurchase();
        Press(Gems + "25Gems", "buy");
        Frames(2);
        // The approved purchase grants nothing and shows no reward screen.
        Assert.Equal("99,990", Gem);
        Assert.False(Shown("Canvas/Reward/Screen"));
    }

    [Fact]
    public void SellingAMonsterStackPaysForTheWholeStack()
    {
        // Adds three Wolves, so the sell price shown is three times the unit value.
        MonsterAttrs.get("Wolf").add(3);
        Go("3,2");
        Assert.Equal("3", TextAt(Market + "Wolf/QuantityView/QuantityText"));
        int value = MonsterAttrs.get("Wolf").value;
        Assert.Equal(Money.getFormated(3 * value), TextAt(Market + "Wolf/SellMoneyView/Text"));
        Press(Market + "Wolf", "remove");
        Frames(1);
        // Selling removes the whole stack at once: 1,000 + 3 × value.
        Assert.Equal(Money.getFormated(1000 + 3 * value), Gold);
        Assert.False(Shown(Market + "Wolf/SellButton"));
        Assert.Equal(Money.getFormated(value), TextAt(Market + "Wolf/MoneyView/Text"));
        // A monster not yet seen shows "???" for its name and its value; a boss shows its dungeon
        // level as "???".
        Assert.Equal("???", TextAt(Market + "Kraken/MonsterView/NameText"));
        Assert.True(Shown(Market + "Kraken/UnknowValue"));
        Assert.Equal("dungeon_level: ???", TextAt(Market + "Golem/BossText"));
        Assert.False(Shown(Market + "Slime/BossText"));
    }

    [Fact]
    public void TheRankScreenShowsProgressAndTheLastRank()
    {
        Reward(stars: 13);
        Press("Canvas/Menus/Main/Rank", "OnPointerClick");
        // Reads the Min, Max, Fill and Empty texts joined with spaces.
        Assert.Equal("0 20 3 17", string.Join(" ", new[] { "Min", "Max", "Fill", "Empty" }.Select(t => TextAt("Canvas/ClassView/Screen/" + t + "Text"))));
        // The bar's x scale is Fill over Max: 3 / 20 = 0.15, checked to three decimals.
        Assert.Equal(.15f, Find<BarView>("Canvas/ClassView/Screen/BarView").mask.rectTransform.localScale.x, 3);
        Assert.True(Shown("Canvas/ClassView/Screen/XpView"));
        Reward(stars: 5000);
        // show refreshes the open screen. 5,013 stars reach rank 9, the last, which swaps the
        // progress view for the max-rank view and fills the bar.
        Press("Canvas/ClassView", "show");
        Assert.Equal(9, Stars.instance.rank);
        Assert.True(Shown("Canvas/ClassView/Screen/MaxRankView"));
        Assert.False(Shown("Canvas/ClassView/Screen/XpView"));
        Assert.Equal(1f, Find<BarView>("Canvas/ClassView/Screen/BarView").mask.rectTransform.localScale.x);
    }

    [Fact]
    public void AShopListIsSortedByPriceAndPaddedToFullRows()
    {
        // Turning tutorialOff off is needed for Tutorial to decide the pet discount below.
        Globals.get().tutorialOff = false;
        Go("2,0");
        // Lists the list's children by name in sibling order. "Space" is the padding entry that
        // fills out the last row.
        string Order(string list) { GameScene.NameItems(); var t = GameObject.Find(list).transform; return string.Join(" ", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name)); }
        Assert.Equal("Bench Statue Banner Tree Crown Space", Order("Canvas/Menus/Shop/Items"));
        Go("2,5");
        Assert.Equal("Griffin Dragonling Space", Order("Canvas/Menus/Shop/Pets"));
        // The tutorial ends: the pets' discount applies, and a discounted entry comes first.
        SecurePrefs.instance.set("Tutorial", 1);
        Go("2,5");
        Assert.Equal("Dragonling Griffin Space", Order("Canvas/Menus/Shop/Pets"));
    }

    [Fact]
    public void TheShopHintShowsOnceFromRankTwo()
    {
        Reward(stars: 30);
        // Reopens the shop until the hint appears, giving up after 30 tries.
        for (int i = 0; i < 30 && !Shown("Canvas/MsgGo/Screen"); i++) Go("2,0");
        Assert.Equal("shop_buy_hint", TextAt("Canvas/MsgGo/Screen/Text"));
        // The hint's go button opens the Castles tab, not Items.
        Press("Canvas/MsgGo", "go");
        Assert.True(Shown("Canvas/Menus/Shop/Castles"));
        Assert.False(Shown("Canvas/Menus/Shop/Items"));
        // Thirty more openings never bring the hint back.
        for (int i = 0; i < 30; i++) Go("2,0");
        Assert.False(Shown("Canvas/MsgGo/Screen"));
    }

    [Fact]
    public void RemoteConfigSetsPricesAndDiscountsOnceTheTutorialIsOver()
    {
        // The scene's server sets castle_Fortress_value 80, item_Griffin_value 2000, category_Pet_factor 1.5, category_Pet_off 0.2.
        FirebaseRemoteConfig.SetServerValue("item_Boost_off", "1");
        // The fetch is posted to the engine and given two frames to finish before menus are
        // opened.
        Engine.Post(() => RemoteConfig.instance.FetchDataAsync());
        Frames(2);
        Globals.get().tutorialOff = false;
        const string Pets = "Canvas/Menus/Shop/Pets/";
        Go("2,5");
        // During the tutorial, the remote prices for Griffin and Fortress apply but no discount
        // does, so Dragonling shows 45 with no off label.
        Assert.Equal(("2,000", "45"), (TextAt(Pets + "Griffin/MoneyView/Text"), TextAt(Pets + "Dragonling/MoneyView/Text")));
        Assert.False(Shown(Pets + "Dragonling/MoneyView/OffView"));
        Go("2,7");
        Assert.Equal(("5,000", "80"), (TextAt(Castles + "Tower/MoneyView/Text"), TextAt(Castles + "Fortress/MoneyView/Text")));

        SecurePrefs.instance.set("Tutorial", 1);
        Go("2,7");
        // Ending the tutorial brings the Tower's 20% discount back: 5,000 becomes 4,000.
        Assert.Equal("4,000", TextAt(Castles + "Tower/MoneyView/Text"));
        Go("2,5");
        // Dragonling gets the 0.2 category discount: 45 × 0.8 = 36.
        Assert.Equal(("36", "20% Off"), (TextAt(Pets + "Dragonling/MoneyView/Text"), TextAt(Pets + "Dragonling/MoneyView/OffView/OffText")));
        Go("2,3");
        Assert.Equal("1", TextAt("Canvas/Menus/Shop/Powerups/Boost/MoneyView/Text"));
    }

    [Fact]
    public void StarsClimbSeveralRanksAtOnceAndStopAtTheLast()
    {
        Reward(stars: 75);
        // 75 stars climb to rank 3 with 5 left, and rank 3 needs 60, so the percent is 5 / 60.
        Assert.Equal((3, 5), (Stars.instance.rank, Stars.instance.stars));
        Assert.Equal(5 / 60f, Stars.instance.getPercent());
        Assert.Equal(1, Stars.instance.getStars(0, 1));
        // The Banner grants no stars when bought.
        Assert.Equal(0, ItemsAttrs.get("Banner").stars);
        Reward(stars: 2000);
        Assert.Equal(9, Stars.instance.rank);
        // At the last rank the percent stays at 1.
        Assert.Equal(1, Stars.instance.getPercent());
        Restart();
        // Stars keep accumulating past the last rank: 2,075 in total, minus the 1,070 spent
        // reaching rank 9.
        Assert.Equal((9, 2075 - 1070), (Stars.instance.rank, Stars.instance.stars));
    }

    [Fact]
    public void RewardsWaitTheirTurnOnTheRewardScreen()
    {
        bool closed = false;
        var r = new MissionRewardAttr { pvpCoin = true, value = 4, stars = 2, itemName = "Fang", itens = 3 };
        // process applies the reward at once; showing it on the screen grants nothing more.
        r.process();
        RewardScreen.show(r, "won", Color.red, Color.blue, () => closed = true);
        // The second show waits behind the first rather than replacing it.
        RewardScreen.show(new MissionRewardAttr { value = 50 });
        Frames(1);
        Assert.Equal(("4", 3, 2), (TextAt("Canvas/Top/PVPCoins/Text"), ItemsAttrs.get("Fang").count, Stars.instance.stars));
        // Stars are labelled as xp, and the item count shows in the quantity view.
        Assert.Equal(("won", "2 xp", "3"), (TextAt("Canvas/Reward/Screen/Title"), TextAt(RewardText), TextAt("Canvas/Reward/Screen/Reward/QuantityView/QuantityText")));
        Press("Canvas/Reward", "hide");
        // Hiding the first reward runs its callback, then the queued one appears with the default
        // "earned" title.
        Assert.True(closed);
        Assert.Equal(("earned", "50"), (TextAt("Canvas/Reward/Screen/Title"), TextAt(RewardText)));
        // Gold stays at 1,000 because the 50-gold reward was shown but never processed.
        Assert.Equal("1,000", Gold);
    }
}
