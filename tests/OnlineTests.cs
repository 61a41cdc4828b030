// Online play: sign-in and nickname, visiting players, cloud save, battle events, PvP battles,
// world records and the server's listeners, against the Firebase and Play Games stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Database;
using Firebase.Storage;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Get blocks on each read and yields null for a path with nothing stored, as the cancelled
    /// sign-in test relies on.
    /// </summary>
    static DatabaseReference Db => FirebaseDatabase.DefaultInstance.RootReference;
    static StorageReference User => FirebaseStorage.DefaultInstance.RootReference.Child("users/anonymous-1");
    static object Get(string path) => Db.Child(path).GetValueAsync().Result.Value;
    /// <summary>
    /// Downloads at most 1 &lt;&lt; 24 bytes (16,777,216) of the signed-in user's file and parses
    /// it as a DataHash.
    /// </summary>
    static Dictionary<string, object> Cloud(string file) => DataHash.load(new BinaryReader(new MemoryStream(User.Child(file).GetBytesAsync(1 << 24).Result)));
    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden screen counts as not shown.
    /// NameItems runs before each lookup.
    /// </summary>
    static bool Shown(string path) { GameScene.NameItems(); return GameObject.Find(path) != null; }

    /// <summary>
    /// The shared path to a signed-in player named "Bob": open sign-in, dismiss the message, type
    /// the nickname, then wait for the server's answers.
    /// </summary>
    void SignIn()
    {
        Press("Managers/Social", "loginAndShowScreen");
        Frames(3);
        Press("Canvas/Msg", "hide");
        Type("Canvas/NickScreen/Name", "Bob");
        Frames(3);
    }

    // The Engine's reset clears the in-memory backend; a real server keeps it, so the test carries it over.
    void RestartKeepingServer(Action change = null)
    {
        // Both snapshots are taken before Restart. change runs after they are put back, so it can
        // overwrite the restored data.dat.
        var db = Get("");
        var data = User.Child("data.dat").GetBytesAsync(1 << 24).Result;
        Restart();
        Db.SetValueAsync(db);
        User.Child("data.dat").PutBytesAsync(data);
        change?.Invoke();
    }

    // From a menu button through sign-in, Play Games and the affinity picker to the wait room.
    void Battle(string button = "Battle")
    {
        // Returns to the main menu first so the chosen button is reachable.
        Press("Managers/Menu", "goMainMenu");
        Press("Canvas/Menus/Main/" + button, "OnPointerClick");
        ToWaitRoom();
    }

    void ToWaitRoom()
    {
        Frames(2);
        // The affinity picker appears only on some paths. Fire is picked when it does.
        if (Shown("Canvas/Affinity/Screen")) Press("Canvas/Affinity/Screen/Fire", "select");
        Frames(4);
    }

    // The opponent's battle info: rnd 1 makes the player's side start.
    void OpponentStart()
    {
        // The serialized info follows a leading 0 byte, while actions follow a 2. Its level 2
        // later shows up in the record list as "Opponent lv2".
        var info = new BattleEntityInfo { playerName = TestPeer.name, level = 2, maxHP = 140, maxMP = 12, mp = 12, rnd = 1 };
        TestPeer.Receive(new byte[] { 0 }.Concat(info.serialize()).ToArray());
        Frames(40);
    }

    void OpponentHits(int damage)
    {
        // The player starts at 150 HP, so damage 20 leaves 130/150, while 200 ends the battle.
        TestPeer.Receive(new byte[] { 2 }.Concat(new BattleAction { selfName = TestPeer.name, pd = damage, mp = 1 }.serialize()).ToArray());
        Frames(60);
    }

    [Fact]
    public void SignInAsksForANicknameThenTheNextStartSignsInByItself()
    {
        Press("Managers/Social", "loginAndShowScreen");
        Frames(3);
        Assert.Equal("social_desc", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");
        Assert.True(Shown("Canvas/NickScreen"));
        Type("Canvas/NickScreen/Name", "Bob");
        Assert.False(Shown("Canvas/NickScreen"));
        Frames(3);
        Assert.Equal("Bob", TextAt("Canvas/Top/Nick/View/Name"));
        Assert.True(Shown("Canvas/Players"));
        // The name is stored lowercased: "Bob" becomes "bob".
        Assert.Equal("bob", Get("Users/anonymous-1/low_name"));
        // The lookup ignores case but needs the whole name: "ALICE" matches the existing Alice,
        // "Alic" does not.
        Assert.True(MultiplayerSocial.instance.hasNickName("ALICE"));
        Assert.False(MultiplayerSocial.instance.hasNickName("Alic"));

        // With the server data carried over, the next start shows no message and sign-in opens the
        // players screen at once.
        RestartKeepingServer();
        Frames(3);
        Assert.False(Shown("Canvas/Msg/Screen"));
        Press("Managers/Social", "loginAndShowScreen");
        Assert.True(Shown("Canvas/Players"));
        Frames(1);
        Assert.Equal("Bob", TextAt("Canvas/Top/Nick/View/Name"));
    }

    [Fact]
    public void CancellingTheNicknameLeavesThePlayerSignedOut()
    {
        Press("Managers/Social", "loginAndShowScreen");
        Frames(3);
        Press("Canvas/Msg", "hide");
        Press("Canvas/NickScreen/Cancel", "OnPointerClick");
        Assert.False(Shown("Canvas/NickScreen"));
        Frames(3);
        Assert.False(Shown("Canvas/Players"));
        // Cancelling leaves no user entry on the server, and a later battle asks for sign-in
        // instead of opening the wait room.
        Assert.Null(Get("Users/anonymous-1"));
        Battle();
        Assert.Equal("social_desc", TextAt("Canvas/Msg/Screen/Text"));
        Assert.False(Shown("Canvas/WaitRoom"));
    }

    [Fact]
    public void FindsPlayersByNameAndVisitsOneWithoutTouchingOwnData()
    {
        SignIn();
        // "aLB" lists Albert but not Alice, and "Al" leaves Albert unlisted.
        Type("Canvas/Players/Search", "aLB");
        Frames(1);
        Assert.Equal("Albert", TextAt("Canvas/Players/List/Albert/NameText"));
        Assert.False(Shown("Canvas/Players/List/Alice"));
        Type("Canvas/Players/Search", "Al");
        Frames(1);
        Assert.False(Shown("Canvas/Players/List/Albert"));
        // The gem trade raises the player's gold from 1,000 to 11,000, as the return from the
        // visit shows.
        Press("Managers/Menu", "goDirect", "2,8,0");
        Press("Canvas/Menus/Shop/Gems/Trade", "trade");
        Press("Managers/Menu", "goPlayersMenu");
        Type("Canvas/Players/Search", "ALI");
        Frames(1);

        // While visiting, the top bar, castle and shop show Alice's data: 52,000 gold, 40 gems,
        // her tower, and no Items tab or buy buttons.
        Press("Canvas/Players/List/Alice", "view");
        Frames(3);
        Assert.Equal("52,000", TextAt("Canvas/Top/Gold/Text"));
        Assert.Equal("40", TextAt("Canvas/Top/Gems/Text"));
        Press("Managers/Menu", "goDirect", "1,0,0");
        Frames(1);
        Assert.True(Shown("World/Castles/Tower/Floor0/Objects/Bench@1,1"));
        Assert.False(Shown("Canvas/Menus/Castle/Tabs/Items"));
        Press("Managers/Menu", "goDirect", "2,0,0");
        Frames(1);
        Assert.False(Shown("Canvas/Menus/Shop/Items/Bench/BuyButton"));
        // 61 seconds at 30 frames a second pass the upload interval, yet the cloud still holds
        // 1000 rather than the traded 11000.
        Frames(61 * 30);
        Assert.Equal(1000, Cloud("data.dat")["money"]);

        // Leaving the visit brings back the player's own gold, castle, shop and nickname.
        Press("Managers/Social", "stopViewUser");
        Press("Managers/Menu", "goDirect", "1,0,0");
        Frames(1);
        Assert.Equal("11,000", TextAt("Canvas/Top/Gold/Text"));
        Assert.False(Shown("World/Castles/Tower"));
        Assert.True(Shown("Canvas/Menus/Castle/Tabs/Items"));
        Assert.Equal("Bob", NickNameManager.instance.get());
        Press("Managers/Menu", "goDirect", "2,0,0");
        Frames(1);
        Assert.True(Shown("Canvas/Menus/Shop/Items/Bench/BuyButton"));
    }

    [Fact]
    public void SavesToTheCloudEveryMinuteAndMergesTheCloudDataAfterSignIn()
    {
        SignIn();
        // Sign-in uploads at once: data.dat holds the starting 1000, and map.dat holds every
        // pre-named map.
        Assert.Equal(1000, Cloud("data.dat")["money"]);
        Assert.Equal(DataProcess.instance.getPreNames(), MapsPersistenceManager.instance.loadMapsData(
            new BinaryReader(new MemoryStream(User.Child("map.dat").GetBytesAsync(1 << 24).Result))).Keys);
        Press("Managers/Menu", "goDirect", "2,8,0");
        Press("Canvas/Menus/Shop/Gems/Trade", "trade");
        // After 30 seconds the cloud keeps the old value; by 61 seconds it holds 11000, so the
        // upload falls in between.
        Frames(30 * 30);
        Assert.Equal(1000, Cloud("data.dat")["money"]);
        Frames(31 * 30);
        Assert.Equal(11000, Cloud("data.dat")["money"]);

        // Another device uploaded a key this one never had: it is kept, while this one's newer values win.
        RestartKeepingServer(() => {
            var other = new DataHash();
            other.set("money", 5);
            other.set("other_device", 7);
            User.Child("data.dat").PutBytesAsync(other.save().ToArray());
        });
        // After the merge, this device's 11000 replaces the other device's 5, and other_device
        // keeps its 7.
        Frames(5);
        Assert.Equal(11000, Cloud("data.dat")["money"]);
        Assert.Equal(7, Cloud("data.dat")["other_device"]);
    }

    [Fact]
    public void JoinsTheBattleEventAndKeepsItAfterARestart()
    {
        Press("Canvas/Menus/Main/Event", "OnPointerClick");
        Assert.Equal("Winter Cup", TextAt("Canvas/BattleEvent/Screen/TitleText"));
        Assert.Equal("0", TextAt("Canvas/BattleEvent/Screen/BattlesText"));
        Assert.True(Shown("Canvas/BattleEvent/Screen/EnterButton"));
        Press("Canvas/BattleEvent", "enterEvent");
        Assert.False(Shown("Canvas/BattleEvent/Screen"));
        // The saved end of the event.
        var expire = DateTime.Now.AddDays(3);
        SaveLoad.saveAll();
        // saveAll writes the current state first, the expiry is then overwritten, and reloadAll
        // reads it back, so the stored date wins.
        SecurePrefs.instance.set("battle-event-expire", expire.ToBinary().ToString());
        SaveLoad.reloadAll();

        Restart();
        // With the server's event data cleared, the title, the 5 battles and the expiry shown
        // after the restart come from what was saved.
        Db.Child("BattleEvent").SetValueAsync(null);
        Frames(2);
        Press("Canvas/Menus/Main/Event", "OnPointerClick");
        Assert.Equal("Winter Cup", TextAt("Canvas/BattleEvent/Screen/TitleText"));
        Assert.Equal("5", TextAt("Canvas/BattleEvent/Screen/BattlesText"));
        Assert.Equal("util " + expire.ToShortDateString() + " " + expire.ToShortTimeString(), TextAt("Canvas/BattleEvent/Screen/ExpireText"));
        Assert.False(Shown("Canvas/BattleEvent/Screen/EnterButton"));
    }

    [Fact]
    public void ThePvpKingIntroducesTheEventOnce()
    {
        Frames(2); // the server's first answers come before the arena opens
        Press("Managers/Menu", "goMapMenu", "Arena");
        Frames(1);
        Press("World/Maps/Arena/King", "OnClick");
        // Each of the three dialogs, keys 0 to 2, must be dismissed before the event screen opens.
        // A second click skips them.
        foreach (var i in new[] { 0, 1, 2 })
        {
            Assert.False(Shown("Canvas/BattleEvent/Screen"));
            Assert.Equal("pvp_king_dialog_" + i, TextAt("Canvas/Msg/Screen/Text"));
            Press("Canvas/Msg", "hide");
        }
        Assert.True(Shown("Canvas/BattleEvent/Screen"));
        Press("Canvas/BattleEvent", "cancel");
        Press("World/Maps/Arena/King", "OnClick");
        Assert.True(Shown("Canvas/BattleEvent/Screen"));
        Assert.False(Shown("Canvas/Msg/Screen"));
    }

    [Fact]
    public void EventRewardsAreGrantedInOrderAndTheEventRunsOut()
    {
        // While the event is disabled, the button shows only the no_battle_event message.
        Db.Child("BattleEvent/enable").SetValueAsync(false);
        Press("Canvas/Menus/Main/Event", "OnPointerClick");
        Assert.Equal("no_battle_event", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");
        Db.Child("BattleEvent/enable").SetValueAsync(true);
        Press("Canvas/Menus/Main/Event", "OnPointerClick");
        Press("Canvas/BattleEvent", "enterEvent");

        // Rewards follow the points crossed in order. At 250, gems and gold (1,000 to 3,000) are
        // paid; at 350 there is still no LuckyPotion, and at 400 two arrive.
        BattleEventManager.instance.addPoints(250);
        Frames(1);
        Assert.Equal("30", TextAt("Canvas/Top/Gems/Text"));
        Assert.Equal("3,000", TextAt("Canvas/Top/Gold/Text"));
        Assert.Equal(0, ItemsAttrs.get("LuckyPotion").count);
        BattleEventManager.instance.addPoints(100);
        Assert.Equal(0, ItemsAttrs.get("LuckyPotion").count);
        BattleEventManager.instance.addPoints(50);
        Assert.Equal(2, ItemsAttrs.get("LuckyPotion").count);

        // A new day resets the day's battles; then the event expires.
        BattleEventManager.instance.startBattleEvent();
        Assert.Equal(4, BattleEventManager.instance.battlesLeft());
        SaveLoad.saveAll();
        SecurePrefs.instance.set("battle-event-lastday", 7);
        SaveLoad.reloadAll();
        Frames(1);
        Assert.Equal(5, BattleEventManager.instance.battlesLeft());
        // An expiry one minute in the past ends the event on reload: the end message shows, points
        // return to 0 and the enter button comes back.
        SecurePrefs.instance.set("battle-event-expire", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        SaveLoad.reloadAll();
        Frames(1);
        Assert.Equal("battle_event_end", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Menus/Main/Event", "OnPointerClick");
        Assert.Equal("0", TextAt("Canvas/BattleEvent/Screen/PointsText"));
        Assert.True(Shown("Canvas/BattleEvent/Screen/EnterButton"));
    }

    [Fact]
    public void ARankedBattleExchangesActionsAndTheOpponentLeavingWinsCoins()
    {
        SignIn();
        Battle();
        Assert.Equal("Opponent", TextAt("Canvas/WaitRoom/Prepare/Opponent"));
        // The first sent message carries the player's own info. Skip(1) drops the leading byte
        // before deserializing.
        Assert.Equal("Bob", BattleEntityInfo.deserialize(TestPeer.outbox[0].Skip(1).ToArray()).playerName);
        OpponentStart();
        Assert.Equal("150/150", TextAt("Canvas/Battle/Screen/Player/HP/Text"));
        Assert.Equal("190/190", TextAt("Canvas/Battle/Screen/Monster/HP/Text"));
        // The attack is started and ended 5 frames apart, and its action is the second message
        // sent.
        Press("Canvas/Battle", "startAttack");
        Frames(5);
        Press("Canvas/Battle", "endAttack");
        Frames(40);
        Assert.Equal("Bob", BattleAction.deserialize(TestPeer.outbox[1].Skip(1).ToArray()).selfName);
        OpponentHits(20);
        Assert.Equal("130/150", TextAt("Canvas/Battle/Screen/Player/HP/Text"));

        // The opponent leaving wins the ranked battle: 3 PvP coins and a reward screen showing 3.
        TestPeer.Leave();
        Frames(90);
        Assert.Equal("3", TextAt("Canvas/Top/PVPCoins/Text"));
        Assert.Equal("3", TextAt("Canvas/Reward/Screen/Reward/ValueText"));
        Assert.False(Shown("Canvas/Battle/Screen"));
    }

    [Fact]
    public void ASlowPlayersTurnPassesAndAFriendBattleGivesNothing()
    {
        SignIn();
        Battle("FriendBattle");
        OpponentStart();
        // The timer shows because rnd 1 gave the player the first turn. After 31 seconds a pass
        // action is sent and the timer hides.
        Assert.True(Shown("Canvas/Battle/Screen/Timeout"));
        Frames(31 * 30);
        Assert.True(BattleAction.deserialize(TestPeer.outbox.Last().Skip(1).ToArray()).pass);
        Assert.False(Shown("Canvas/Battle/Screen/Timeout"));
        TestPeer.Leave();
        Frames(90);
        // The friend battle ends the same way but pays no coins and shows no reward screen.
        Assert.Equal("0", TextAt("Canvas/Top/PVPCoins/Text"));
        Assert.False(Shown("Canvas/Reward/Screen"));
    }

    [Fact]
    public void AnEventBattleCountsTheDayAndWinsEventPoints()
    {
        // One battle a day: the first press opens the event screen rather than the wait room, and
        // starting the battle uses the day's only battle.
        Db.Child("BattleEvent/day_battles").SetValueAsync(1);
        SignIn();
        Battle("EventBattle");
        Assert.False(Shown("Canvas/WaitRoom"));
        Press("Canvas/BattleEvent", "enterEvent");
        ToWaitRoom();
        OpponentStart();
        Assert.Equal(0, BattleEventManager.instance.battlesLeft());
        TestPeer.Leave();
        Frames(90);
        // The win adds 100 event points and brings the gems to 30. The next press reports
        // no_battles_left.
        Assert.Equal(100, BattleEventManager.instance.points);
        Assert.Equal("30", TextAt("Canvas/Top/Gems/Text"));

        Battle("EventBattle");
        Assert.Equal("no_battles_left", TextAt("Canvas/Msg/Screen/Text"));
        Assert.False(Shown("Canvas/WaitRoom"));
    }

    [Fact]
    public void AnInvitationIsOfferedAndAcceptedOrDeclined()
    {
        SignIn();
        TestPeer.Invite("Carol");
        // Each invitation shows after 5 seconds. "no" closes it; "yes" leads through the affinity
        // pick to waiting, and after 3 frames the inviter is the opponent.
        Frames(5 * 30);
        Assert.Equal("Carol player_invite", TextAt("Canvas/Ask/Screen/Text"));
        Press("Canvas/Ask", "no");
        Frames(5 * 30);
        Assert.False(Shown("Canvas/Ask/Screen"));

        TestPeer.Invite("Dave");
        Frames(5 * 30);
        Press("Canvas/Ask", "yes");
        Frames(1);
        Press("Canvas/Affinity/Screen/Fire", "select");
        Assert.True(Shown("Canvas/WaitRoom/Waiting"));
        Frames(3);
        Assert.Equal("Dave", TextAt("Canvas/WaitRoom/Prepare/Opponent"));
    }

    [Fact]
    public void AFinishedBattleIsUploadedListedAndLeavesASkullOnTheArena()
    {
        SignIn();
        Press("Managers/Menu", "goMapMenu", "Arena");
        // 300 frames give the arena time to place its jump spots, and the one on the tile named
        // "PVP" starts the battle.
        Frames(300);
        var spot = UnityEngine.Object.FindObjectsOfType<MonsterJumpGenerator.Jump>().First(j => j.GetComponent<TileObject>().name == "PVP");
        GameScene.NameItems();
        Press(Engine.PathOf(spot.gameObject), "OnClick");
        ToWaitRoom();
        OpponentStart();
        // 200 damage ends the battle. LastBattle names Bob as Player2 and is not an event battle,
        // and one skull with Bob's name appears.
        OpponentHits(200);
        Frames(30);
        Assert.Equal("Bob", Get("LastBattle/Player2"));
        Assert.Equal(false, Get("LastBattle/IsEvent"));
        Assert.Equal("Bob", UnityEngine.Object.FindObjectsOfType<PVPSkull>().Single().playerName);

        // With a second entry under BattleRecord/newer, the list still holds a single item, headed
        // by the opponent at level 2.
        Db.Child("BattleRecord/newer").SetValueAsync(new Dictionary<string, object> { ["data"] = "", ["day"] = 1, ["date"] = 0, ["version"] = 2, ["duration"] = 9 });
        Press("Canvas/Records", "showMultiplayer");
        Assert.Equal("Opponent lv2", TextAt("Canvas/Records/Screen/List/Record0/Player_B"));
        Assert.Single(GameObject.Find("Canvas/Records/Screen/List").GetComponentsInChildren<BattleRecordItem>());
    }

    [Fact]
    public void TheServersSettingsReachTheGame()
    {
        Frames(2);
        // The server's value 3 replaces the default 1.
        Assert.Equal(3, RemoteConfig.instance.getInt("rewarded_video", 1));
        Db.Child("MaxBattleVersion").SetValueAsync(2);
        Db.Child("Config/PvP_filter").SetValueAsync(2);
        Db.Child("BattleRecord/Enable").SetValueAsync(false);
        Stars.instance.addStars(50, "test");
        SignIn();
        Battle();
        // MaxBattleVersion 2 stops the battle with update_app. After it drops to 1, the battle
        // proceeds.
        Assert.Equal("update_app", TextAt("Canvas/Msg/Screen/Text"));
        Assert.False(Shown("Canvas/WaitRoom"));

        Press("Canvas/Msg", "hide");
        Db.Child("MaxBattleVersion").SetValueAsync(1);
        Frames(1);
        Battle();
        Assert.True(Stars.instance.rank >= 2);
        // With PvP_filter 2 the match variant is 1 + rank / 2: rank 4 asks for variant 3.
        Assert.Equal((uint)(1 + Stars.instance.rank / 2), TestPeer.variant);
        OpponentStart();
        OpponentHits(200);
        Frames(30);
        // After the finished battle, BattleRecord holds exactly one child and LastBattle names
        // Bob.
        Assert.Equal(1, Db.Child("BattleRecord").GetValueAsync().Result.ChildrenCount);
        Assert.Equal("Bob", Get("LastBattle/Player2"));

        // A quick match by weapon asks only for players with the same highest weapon.
        MultiplayerBattleManager.instance.StartBattle(false, 1);
        ToWaitRoom();
        // The variant is a single bit at the highest weapon's index: with getMax() 3 it is 8.
        Assert.Equal(1u << Globals.weapons.getMax(), TestPeer.variant);
    }
}
