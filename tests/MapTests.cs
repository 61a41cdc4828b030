/*
 * Plays the map screens through menu messages, pointer handlers and direct field changes, then
 * checks what the player sees and what is saved. Travel goes through the maps menu after the rank
 * is set high enough, and the map then takes over the editor and camera. The tests cover the rank
 * check on travel, light and camera per map, and the toolbar with its panels. They also cover
 * baits with their countdowns, hunting cabins that save and unload, mission dialogs and
 * requirement counts, and the skulls the arena leaves on player deaths.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Path prefix of the map screen's widgets.
    /// </summary>
    const string M = "Canvas/Map/";

    /// <summary>
    /// Names the scene's items first so paths resolve. Inactive objects count as absent, since
    /// GameObject.Find skips them.
    /// </summary>
    static bool On(string path)
    {
        GameScene.NameItems();
        return GameObject.Find(path) != null;
    }

    static void Own(params string[] items)
    {
        foreach (var n in items) ItemsAttrs.get(n).count++;
    }

    /// <summary>
    /// The rank is set before travel because a map below it is refused with need_rank. The default
    /// 5 is enough for every map used here. The frame lets the map's views settle.
    /// </summary>
    void Go(string map, int rank = 5)
    {
        Stars.instance.rank = rank;
        Press("Managers/Menu", "goDirect", "4,0,0");
        Press("Canvas/Menus/Maps/Maps/" + map, "go");
        Frames(1);
    }

    // A pointer event on the map screen, as the player's finger gives it.
    void Pointer(string method, Vector2 v)
    {
        // Position, delta and scrollDelta all take the same vector. The map screen uses the same
        // CastleScreenManager handlers as the castle view.
        var e = new PointerEventData(null) { position = v, delta = v, scrollDelta = v };
        typeof(CastleScreenManager).GetMethod(method).Invoke(Find<CastleScreenManager>("Canvas/Map"), new object[] { e });
    }

    /// <summary>
    /// Where the camera is, read fresh on each use.
    /// </summary>
    Vector3 Cam => Camera.main.transform.position;

    [Fact]
    public void TravelIsRefusedBelowTheRankOpensTheMapAndLeavingExitsIt()
    {
        Press("Managers/Menu", "goDirect", "4,0,0");
        Frames(1);
        // The Cave needs rank 2, which a fresh game lacks.
        Assert.Equal("Lv. 2", TextAt("Canvas/Menus/Maps/Maps/Cave/View/RankText"));
        Press("Canvas/Menus/Maps/Maps/Cave", "go");
        Assert.Equal("need_rank", TextAt("Canvas/Msg/Screen/Text"));
        // A refused travel leaves the map closed.
        Assert.False(On("Canvas/Map"));
        Press("Canvas/Msg", "hide");
        Press("Canvas/Menus/Maps/Maps/Sea", "commingSoon");
        Assert.Equal("map_coming_soon", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");

        Press("Canvas/Menus/Maps/Maps/Forest", "go");
        Frames(1);
        // The chosen map shows its name and its world. The other maps and the maps menu are
        // hidden.
        Assert.Equal("forest", TextAt(M + "Name/Text"));
        Assert.True(On("World/Maps/Forest") && !On("World/Maps/Cave") && !On("Canvas/Menus/Maps"));
        Assert.False(On(M + "PVP"));
        // Outdoors Sun.mode is 0. The Cave below sets it to 1.
        Assert.Equal(0, Sun.mode);
        Press("Managers/Menu", "goMainMenu");
        // Going to the main menu takes the map's world out of the scene.
        Assert.False(On("World/Maps/Forest"));
    }

    [Fact]
    public void TheLightFollowsTheTimeOutdoorsTheArenaShowsItsViewAndTheCameraIsReset()
    {
        // Night is set before travel, so the forest opens dark with _Night at 1.
        TimeSystem.setToNight();
        Go("Forest");
        Assert.Equal(1f, Shader.GetGlobalFloat("_Night"));
        Pointer("OnScroll", new Vector2(0, 2));
        // A scroll of (0,2) brings the orthographic size to 3.
        Assert.Equal(3f, Camera.main.orthographicSize);
        Go("Cave");
        Assert.Equal("cave", TextAt(M + "Name/Text"));
        Assert.Equal(1, Sun.mode);
        // In the Cave the light ignores the night: _Night is 0, and the zoom set in the forest is
        // reset to 5.
        Assert.Equal(0f, Shader.GetGlobalFloat("_Night"));
        Assert.Equal(5f, Camera.main.orthographicSize);
        Go("Arena");
        // The Arena shows the PVP view. After a frame its light follows the night again.
        Assert.True(On(M + "PVP"));
        Frames(1);
        Assert.Equal(1f, Shader.GetGlobalFloat("_Night"));
    }

    [Fact]
    public void TheToolbarOffersWhatIsOwnedAndEachPanelOpensAndCloses()
    {
        // Toolbar buttons, each shown only while something for it is owned or available.
        string[] b = { "Cabins", "Weapons", "Baits", "Drops" };
        Go("Forest");
        Assert.All(b, n => Assert.False(On(M + "Buttons/" + n)));
        // These three items bring the cabins, baits and drops buttons. Weapons waits until a
        // weapon besides the default is available.
        Own("HuntCabin", "Bait", "Fang");
        Frames(1);
        Assert.False(On(M + "Buttons/Weapons"));
        Globals.weapons.get("Axe").available = true;
        Frames(1);
        Assert.All(b, n => Assert.True(On(M + "Buttons/" + n)));

        Press("Canvas/Map", "selectDrops");
        Frames(1);
        // An open panel hides the toolbar.
        Assert.True(On(M + "DropsView") && !On(M + "Buttons"));
        Press("Canvas/Map", "selectBaits");
        Frames(1);
        // Selecting another panel replaces the open one.
        Assert.True(On(M + "BaitsView") && !On(M + "DropsView"));
        Press("Canvas/Map", "selectBaits");
        Frames(1);
        // Selecting the open panel again closes it and brings the toolbar back.
        Assert.True(!On(M + "BaitsView") && On(M + "Buttons"));
        Press("Canvas/Map", "selectCastles");
        Frames(1);
        ItemsAttrs.get("HuntCabin").count = 0;
        Frames(1);
        // When the last cabin is gone the open cabins panel closes, and its button leaves the
        // toolbar.
        Assert.True(!On(M + "CabinsView") && On(M + "Buttons") && !On(M + "Buttons/Cabins"));

        // Neither cabins nor drops on the arena.
        Go("Arena");
        // The Arena still offers baits and weapons.
        Assert.True(On(M + "Buttons/Baits") && On(M + "Buttons/Weapons"));
        Assert.False(On(M + "Buttons/Drops"));
    }

    [Fact]
    public void ABaitIsUsedItsCountdownBlocksItsGroupAndPotionsTurnTheTimeOfDay()
    {
        Go("Forest");
        Own("Bait", "Bait", "DayPotion", "NightPotion");
        Frames(1);
        Press("Canvas/Map", "selectBaits");
        Frames(2);
        // Two baits were owned, so the list shows 2 before any is used.
        Assert.Equal("2", TextAt(M + "BaitsView/Baits/Bait/QuantityText"));
        // Using a bait spends one, closes the panel and starts a counter under Potions that reads
        // 0:59 after the first frame.
        Press(M + "BaitsView/Baits/Bait", "use");
        Frames(1);
        Assert.Equal(1, ItemsAttrs.get("Bait").count);
        Assert.False(On(M + "BaitsView"));
        Assert.Equal("0:59", TextAt(M + "Potions/PotionCounter(Clone)/TimeText"));

        Press("Canvas/Map", "selectBaits");
        Frames(1);
        Press(M + "BaitsView/Baits/Bait", "use");
        // Neither the second bait nor the day potion is used here, so both counts stay at 1.
        Press(M + "BaitsView/Baits/DayPotion", "use");
        Assert.Equal(1, ItemsAttrs.get("Bait").count);
        Assert.Equal(1, ItemsAttrs.get("DayPotion").count);

        // The night potion by day: night falls; its countdown (next to nothing) ends and the day potion works.
        ItemsAttrs.get("NightPotion").o.GetComponent<BaitValues>().duration = 1e-9f;
        // The night potion turns the day to night at once and adds a second counter, so Potions
        // holds 2.
        Press(M + "BaitsView/Baits/NightPotion", "use");
        Assert.True(TimeSystem.isNight());
        Assert.Equal(2, Find<Transform>(M + "Potions").childCount);
        Frames(1);
        Press("Canvas/Map", "selectBaits");
        Frames(1);
        // Its one-frame countdown has ended, and its entry is gone from the list because the only
        // one owned was used.
        Assert.False(On(M + "BaitsView/Baits/NightPotion"));
        Press(M + "BaitsView/Baits/DayPotion", "use");
        // Now the day potion is taken: day returns and its count reaches 0.
        Assert.False(TimeSystem.isNight());
        Assert.Equal(0, ItemsAttrs.get("DayPotion").count);
    }

    [Fact]
    public void AFullCabinOnTheMapIsUnloadedToThePlayer()
    {
        Own("HuntCabin");
        Go("Forest");
        Press("Canvas/Map", "selectCastles");
        Frames(1);
        // The cabin's rate is shown before placing.
        Assert.Equal("5400/hour", TextAt(M + "CabinsView/Cabins/HuntCabin/SpeedText"));
        // Placing on the forest map takes the cabin from the stock and saves it as the map's first
        // object.
        Press("World/Maps/Forest", "place", "HuntCabin");
        Frames(1);
        var cabin = Manager.get().getSelect().GetComponent<HuntCabinObject>();
        Assert.Equal(0, ItemsAttrs.get("HuntCabin").count);
        Assert.Equal("HuntCabin", SecurePrefs.instance.getString("map_forest,0.name="));
        // A new cabin has nothing to unload yet.
        Assert.False(On(M + "UnloadButton"));

        // Moving the hunt's start a minute back makes the unload button appear on the next frame.
        cabin.t0 = DateTime.Now.AddMinutes(-1);
        Frames(1);
        Assert.True(On(M + "UnloadButton"));
        Press("Canvas/Map", "unload");
        Frames(1);
        // Unloading adds 3 monsters in all to the player's counts and hides the button again.
        Assert.Equal(3, MonsterAttrs.attrs.monstersAttrs.Sum(m => m.quantity));
        Assert.False(On(M + "UnloadButton"));

        // The hunt's start is saved with the map.
        long t = DateTime.Now.AddMinutes(-1).Ticks;
        cabin.t0 = new DateTime(t);
        // The map is saved by hand before Restart so the stored start is this one.
        cabin.GetComponent<TileObject>().map.save();
        Restart();
        Go("Forest");
        Assert.Equal(t, Find<Transform>("World/Maps/Forest/Objects").GetComponentInChildren<HuntCabinObject>().t0.Ticks);
    }

    [Fact]
    public void TheDropsListShowsWhatIsOwnedAndTheChosenWeaponIsBordered()
    {
        // Two fangs are listed as 2. Scale is not owned, so it has no entry.
        Own("Fang", "Fang");
        Globals.weapons.get("Axe").available = true;
        Go("Forest");
        Press("Canvas/Map", "selectDrops");
        Frames(2);
        Assert.Equal("2", TextAt(M + "DropsView/Drops/Fang/QuantityText"));
        Assert.False(On(M + "DropsView/Drops/Scale"));

        Press("Canvas/Map", "selectWeapons");
        Frames(2);
        // Bow is not available, so it has no entry.
        Assert.False(On(M + "WeaponsView/Weapons/Bow"));
        // The chosen weapon's picture has a border of 1.5. The others have 0.
        float Border(string w) => Find<WeaponSelectItem>(M + "WeaponsView/Weapons/" + w).weaponView.image.material.GetFloat("_BorderSize");
        Assert.Equal(1.5f, Border("Sword"));
        // Selecting Axe makes it the active weapon, index 1, and closes the panel. On reopening
        // the border has moved from Sword to Axe.
        Press(M + "WeaponsView/Weapons/Axe", "select");
        Frames(1);
        Assert.Equal(1, Globals.weapons.actual);
        Assert.False(On(M + "WeaponsView"));
        Press("Canvas/Map", "selectWeapons");
        Frames(2);
        Assert.Equal(1.5f, Border("Axe"));
        Assert.Equal(0f, Border("Sword"));
    }

    [Fact]
    public void AnNPCsDialogShowsTheMissionAndTheCameraIsFreedWhenItCloses()
    {
        // One Slime of size 2 and one Fang are owned, which the dialog rows and checks below
        // reflect.
        MonsterAttrs.get("Slime").add(2);
        Own("Fang");
        Go("Forest");
        var npc = GameObject.Find("World/Maps/Forest/Hermit").transform.position;
        // Clicking the NPC opens its mission dialog and centres the camera on it.
        Pointer("OnPointerClick", npc);
        Assert.Equal("mission_hermit", TextAt("Canvas/Mission/Screen/Dialog/Text"));
        var rows = Find<Transform>("Canvas/Mission/Screen/Dialog/Requires").GetComponentsInChildren<MissionRequire>();
        // The hermit's mission lists 7 requirement rows, each with its own check, text and
        // quantity.
        Assert.Equal(7, rows.Length);
        Assert.True(rows[0].check.activeSelf);
        Assert.Equal("2", rows[3].quantityText.text);
        Assert.Equal("size:\n> 1.5m", rows[1].text.text);
        Assert.False(rows[1].check2.activeSelf);
        var monsters = Find<Transform>("Canvas/Mission/Screen/Dialog/Monsters").GetComponentsInChildren<MissionMonster>();
        Assert.True(monsters[0].check.activeSelf);
        Assert.Equal("1", monsters[1].quantityText.text);

        // Compared as Vector2 so the camera's z does not matter.
        Assert.Equal((Vector2)npc, (Vector2)Cam);
        Pointer("OnDrag", new Vector2(10, 0));
        // While the dialog is open a drag leaves the camera on the NPC.
        Assert.Equal((Vector2)npc, (Vector2)Cam);
        Press("Canvas/Mission/Screen/Close", "OnPointerClick");
        Frames(1);
        Pointer("OnDrag", new Vector2(10, 0));
        // After closing, a drag of 10 on x moves the camera 10 back on x.
        Assert.Equal(npc.x - 10, Cam.x);
    }

    [Fact]
    public void EachRequirementCountsWhatIsStillMissing()
    {
        // Builds a requirement directly, with no mission, to test its counting alone.
        MissionRequireAttr R(RequireType t, string n, int q = 0) => new MissionRequireAttr { type = t, name = n, quantity = q };
        var all = new[] { R(RequireType.Monster, "Wolf", 2), R(RequireType.Item, "Scale", 1), R(RequireType.MonsterSize, "Wolf"),
            R(RequireType.Boss, "Golem"), R(RequireType.AllRarity, null, 1), R(RequireType.OneOfEach, null), R(RequireType.Weapon, "Bow") };
        // With nothing owned each requirement lacks its full amount: 2 wolves, or 1 of everything
        // else.
        Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 1 }, all.Select(r => r.diff()));
        Assert.All(all, r => Assert.False(r.valid()));

        // One wolf of size 2.5 cuts the wolf count still missing to 1 and meets the size
        // requirement. The all-rarity requirement is still unmet.
        MonsterAttrs.get("Wolf").add(2.5f);
        Assert.Equal(1, all[0].diff());
        Assert.True(all[2].valid() && all[4].valid() == false);
        MonsterAttrs.get("Slime").add(1f);
        MonsterAttrs.get("Golem").add(5f);
        Own("Scale");
        Globals.weapons.get("Bow").available = true;
        // A slime, the golem, a scale and the bow meet these four, but one of each monster is
        // still missing.
        Assert.True(all[1].valid() && all[3].valid() && all[4].valid() && all[6].valid() && !all[5].valid());
        // Adding every monster at its largest size gives a second wolf, so the first requirement
        // is met with 0 missing.
        foreach (var m in MonsterAttrs.attrs.monstersAttrs) m.add(m.maxSize);
        Assert.True(all[0].valid() && all[5].valid());
        Assert.Equal(0, all[0].diff());
    }

    [Fact]
    public void DeathsLeaveSkullsOnMatchingFreeGroundUpToTheMostAllowed()
    {
        // Thirty frames first. Travelling Arena, Forest and Arena again makes this a second arena
        // visit.
        Frames(30);
        // A second visit.
        Go("Arena");
        Go("Forest");
        Go("Arena");
        var arena = PVPArena.instance;
        var layer = (TileMapLayer)arena.objects;
        // An animation length of 1 lets skulls leave within the frames run below.
        arena.skull.GetComponent<PVPSkull>().sprite.GetComponent<Animator>().length = 1;
        // At most 2 skulls may stand at once.
        arena.maxSkulls = 2;
        // Two deaths: the first passes true, the second false.
        arena.playerDeath(true, "Ann", null);
        arena.playerDeath(false, "Bob", null);
        Frames(1);
        arena.test();
        Frames(1);
        var skulls = layer.getObjects().Where(o => o.name == "Skull").ToList();
        Assert.Equal(2, skulls.Count);
        // Ordered by player name, the first skull stands on battle-event ground and the second
        // does not.
        Assert.Equal(new[] { true, false }, skulls.OrderBy(s => s.GetComponent<PVPSkull>().playerName).Select(s => arena.battleEventMap.getObject(s.i, s.j) != null));
        // A skull is named like any object, Skull@i,j, and carries a label.
        Assert.True(On("World/Maps/Arena/Objects/Skull@" + skulls[0].i + "," + skulls[0].j + "/Label"));

        // Hunters come out on their own ground; a skull leaves when its animation ends.
        Frames(30);
        // After 30 frames both skulls have ended their animation and are destroyed.
        Assert.DoesNotContain(skulls, s => s != null);
        arena.test();
        Frames(1);
        // Another test round leaves one skull.
        Assert.Single(layer.getObjects(), o => o.name == "Skull");
        Frames(200);
        // After 200 frames, each object named PVP-Event stands on event ground and every other PVP
        // object stands off it. At least one such object exists.
        Assert.All(layer.getObjects().Where(o => o.name.StartsWith("PVP")), o => Assert.Equal(o.name == "PVP-Event", arena.battleEventMap.getObject(o.i, o.j) != null));
        Assert.Contains(layer.getObjects(), o => o.name.StartsWith("PVP"));

        // With no event ground every death is a normal one.
        arena.battleEventMap = null;
        // With the event map gone, a death passing false still leaves a skull named for that
        // player.
        arena.playerDeath(false, "Cid", null);
        Frames(1);
        Assert.Contains(layer.getObjects(), o => o.name == "Skull" && o.GetComponent<PVPSkull>().playerName == "Cid");
    }
}
