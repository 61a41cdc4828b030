// The scenes of the start, built as Unity would load them: Loading, then Game with every manager of the
// game and a small sample of content. Used by Program.cs and by the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Firebase.Database;
using Firebase.RemoteConfig;
using Firebase.Storage;
using MedievalLife;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds in code the two scenes a start needs: a Loading scene that registers and loads the Game
/// scene, and the Game scene with every manager, the world of castles and maps, the item prefabs
/// and all screens, wired from the small tables of sample content at the top. Start calls
/// BuildLoading, which puts the game's statics back to their first values and seeds the Firebase
/// server values, then steps engine frames until BuildGame has run and set ready. The roots list
/// and the sprite cache are shared by the builders and cleared at the start of each Game build.
/// BuildGame ends with Fill, which gives every unset serialized field a default the way Unity's
/// serializer would. Press, Pointer, Type and NameItems then let the example and the tests drive
/// the built scene by object path.
/// </summary>
public static class GameScene
{
    // True once the Game scene is built and awake.
    public static bool ready;
    /// <summary>
    /// The game's own assembly, taken from Globals: ResetStatics snapshots static fields only from
    /// its types, and Fill only touches components and base types declared in it.
    /// </summary>
    static readonly Assembly game = typeof(Globals).Assembly;
    /// <summary>
    /// Every object made by Go with no parent, including the prefabs made by Asset; BuildGame walks
    /// these at its end so Fill reaches every component it built, active or not.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Sprites by name, so that every Spr call with the same name (such as the "Scale" drop)
    /// returns one shared Sprite and registers it with Resources only once per Game build.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    // ---- sample content ----
    static readonly string[] castleObjects = { "Bench", "Statue", "Tree", "Banner", "Crown" };
    /// <summary>
    /// The first two entries are baits and the rest potions: the shop splits them with Take(2) and
    /// Skip(2), and each name is also a key of baitValues.
    /// </summary>
    static readonly string[] baits = { "Bait", "RareBait", "DayPotion", "NightPotion", "LuckyPotion" };
    /// <summary>
    /// Battle powerups, listed in the shop and on the battle screen; the PowerupValues type for
    /// each is picked by name when the item prefabs are built.
    /// </summary>
    static readonly string[] powerups = { "Boost", "LifePotion", "ManaPotion" };
    /// <summary>
    /// Names of the items monsters drop, shown in the map screen's drops view.
    /// </summary>
    static readonly string[] drops = { "Fang", "Scale" };
    /// <summary>
    /// Pets sold in the shop and offered by the castle's pets list; each is also an item of type
    /// Pet in the items table.
    /// </summary>
    static readonly string[] pets = { "Dragonling", "Griffin" };
    // name, type, money type (0 gold, 1 gems, 2 PVP coins), price, rank
    static readonly (string n, ItemType t, int money, int value, int rank)[] items = {
        ("Bench", ItemType.Object, 0, 300, 0), ("Statue", ItemType.Object, 0, 1500, 1), ("Tree", ItemType.Object, 1, 10, 0),
        ("Banner", ItemType.Object, 2, 5, 0), ("Crown", ItemType.Object, 1, 50, 0),
        ("Bait", ItemType.Bait, 0, 100, 0), ("RareBait", ItemType.Bait, 0, 400, 2), ("DayPotion", ItemType.Potion, 0, 200, 0),
        ("NightPotion", ItemType.Potion, 0, 200, 0), ("LuckyPotion", ItemType.Potion, 1, 5, 1),
        ("Boost", ItemType.Powerup, 0, 150, 0), ("LifePotion", ItemType.Powerup, 0, 250, 0), ("ManaPotion", ItemType.Powerup, 0, 250, 0),
        ("Fang", ItemType.Drop, 0, 50, 0), ("Scale", ItemType.Drop, 0, 80, 0), ("HuntCabin", ItemType.HuntCabin, 0, 800, 1),
        ("Dragonling", ItemType.Pet, 1, 30, 2), ("Griffin", ItemType.Pet, 0, 3000, 3), ("EmptyTile", ItemType.Object, 0, 0, 0) };
    // bait type, group, seconds, boost
    static readonly Dictionary<string, (int type, int group, float duration, float boost)> baitValues = new Dictionary<string, (int, int, float, float)> {
        // Only the items named here get a BaitValues component; the tuple is unpacked field by
        // field into type, group, duration and boost.
        ["Bait"] = (0, 0, 60, 1), ["RareBait"] = (1, 0, 60, 1), ["DayPotion"] = (100, 1, 60, 1), ["NightPotion"] = (101, 1, 60, 1), ["LuckyPotion"] = (102, 3, 120, 2) };
    // name, rarity, element, section, dungeon level, boss, day, night, HP, damage min and max, drop, skills
    static readonly (string n, int r, Element e, MonsterSection s, int lv, bool boss, bool day, bool night, int hp, int min, int max, string drop, EffectType[] sk)[] monsters = {
        ("Slime", 1, Element.Water, MonsterSection.Land, 0, false, true, true, 30, 2, 4, "Scale", new EffectType[0]),
        ("Wolf", 2, Element.Earth, MonsterSection.Land, 0, false, true, true, 45, 3, 6, "Fang", new[] { EffectType.Poison }),
        ("Kraken", 5, Element.Water, MonsterSection.Aquatic, 0, false, false, true, 90, 5, 9, "Scale", new[] { EffectType.Water }),
        ("Dragon", 6, Element.Fire, MonsterSection.Land, 0, false, true, true, 200, 8, 14, "Scale", new[] { EffectType.Fire, EffectType.Cure }),
        ("Bat", 3, Element.Thunder, MonsterSection.Dungeon, 1, false, true, true, 50, 4, 7, "Fang", new[] { EffectType.Sleep }),
        ("Golem", 4, Element.Earth, MonsterSection.Dungeon, 1, true, true, true, 120, 6, 10, "Scale", new[] { EffectType.Defence, EffectType.Earth }) };
    // name, money type, price, floors, capacity, rank, underground, discount
    static readonly (string n, int money, int value, int floors, int capacity, int rank, bool under, float off)[] castles = {
        ("Hut", 0, 100, 1, 5, 0, false, 0), ("Tower", 0, 5000, 2, 10, 2, false, .2f), ("Fortress", 1, 100, 2, 20, 4, true, 0) };
    // name, dungeon level, rank, PVP arena
    static readonly (string n, int lv, int rank, bool pvp)[] maps = { ("Forest", 0, 0, false), ("Cave", 1, 2, false), ("Arena", 0, 1, true), ("Sea", 0, 5, false) };
    /// <summary>
    /// Each spell is paired with the effect it casts; the one with Drain is the spell a new player
    /// starts without.
    /// </summary>
    static readonly (string n, EffectType e)[] spells = {
        ("Fireball", EffectType.Fire), ("Heal", EffectType.Cure), ("Shield", EffectType.Defence), ("Drowse", EffectType.Sleep),
        ("Venom", EffectType.Poison), ("Leech", EffectType.Drain), ("Haste", EffectType.Agility), ("Hush", EffectType.Silence) };
    /// <summary>
    /// The index of each skin sets its price when the Skins manager is filled, so reordering this
    /// array changes which skin is free.
    /// </summary>
    static readonly string[] skins = { "Knight", "Ranger", "Mage", "Champion" };
    /// <summary>
    /// Each name is turned into an Element with Enum.Parse, so it must match an Element member name
    /// exactly; the same names label the affinity choices.
    /// </summary>
    static readonly string[] elements = { "Fire", "Water", "Earth", "Thunder" };

    // ---- the scenes ----

    // The Loading scene: LoadingScene with its load screen and text; registers the Game scene that it loads.
    public static void BuildLoading()
    {
        // Must come first: it restores the game's static fields before any scene object is
        // created, so nothing left from a previous start leaks into this one.
        ResetStatics();
        // Cleared so that Start keeps stepping frames until this start's Game build, not an
        // earlier one, sets it again.
        ready = false;
        // The remote config and database values are seeded before any object of the scene exists.
        ServerValues();
        // When LoadingScene asks for the "Game" scene, BuildGame is what runs.
        SceneManager.Register("Game", BuildGame);
        // Made directly rather than with Go, so the loading object is not added to roots;
        // BuildGame clears roots anyway.
        var loading = new GameObject("Loading").AddComponent<LoadingScene>();
        loading.loadScreen = Go("LoadScreen", loading);
        loading.loadText = Txt("Text", loading.loadScreen);
    }

    // Builds the Loading scene and runs frames until the Game scene is up (afterFrame runs after each one).
    public static void Start(Action afterFrame = null)
    {
        // Start depends on BuildLoading registering the Game scene; otherwise ready never turns
        // true and the loop below throws.
        BuildLoading();
        for (int i = 0; !ready; i++)
        {
            // With i counting from zero, frames run for i = 0 to 100, that is 101 frames, and the
            // check throws at i = 101 if the Game scene still is not ready.
            if (i > 100) throw new InvalidOperationException("the Game scene did not load");
            Engine.Frame();
            // Runs after every frame, including the one in which the Game scene became ready,
            // before the loop test sees ready.
            afterFrame?.Invoke();
        }
    }

    /// <summary>
    /// Builds managers first, then the world, the item prefabs and the screens; later parts read
    /// earlier ones, such as the castle menu taking the first castle floor's Manager, and the menu
    /// buttons' handlers capture the MenuManager built above.
    /// </summary>
    public static void BuildGame()
    {
        // Both are cleared so a second start neither fills the objects of the previous build nor
        // hands out sprites registered by it.
        roots.Clear();
        sprites.Clear();
        // Roots in the order they wake: the managers, the world, the screens.
        var M = Go("Managers");
        var W = Go("World");
        var C = Go("Canvas");

        // ---- managers ----
        var secure = Add<SecurePrefs>("SecurePrefs", M);
        // The sample player has saved 1,000 gold and 20 gems (a new player has none).
        secure.disableUpload();
        // The sample balance is written only when no money key exists yet, so a saved balance from
        // an earlier start is kept; the writes are enclosed between disableUpload and
        // enableUpload.
        if (!secure.hasKey("money")) { secure.set("money", 1000); secure.set("premium_money", 20); }
        secure.enableUpload();
        var social = Add<MultiplayerSocial>("Social", M);
        var globals = Add<Globals>("Globals", M);
        globals.tutorialOff = true;
        Add<RemoteConfig>("RemoteConfig", M);
        Add<Analytics>("Analytics", M);
        Add<AdsManager>("Ads", M);
        Add<ShopController>("Shop", M);
        var values = Add<Values>("Values", M);
        // A factor of 1 keeps every price exactly as given in the items, castles and weapons
        // tables.
        values.itemValueFactor = 1;
        values.moneyColor = Color.yellow;
        values.specialMoneyColor = Color.green;
        values.starsColor = Color.blue;
        var data = Add<DataProcess>("DataProcess", M);
        Add<ImageRequestManager>("Images", M);
        Add<Sounds>("Sounds", M);
        Add<SocialController>("SocialController", M);
        Add<MapsPersistenceManager>("MapsPersistence", M);
        var menu = Add<MenuManager>("Menu", M);
        Add<ItemsAttrs>("Items", M);

        var ma = Add<MonsterAttrs>("Monsters", M);
        // One entry per rarity 1 to 6, at index rarity minus one: rarity 3 gets value 450, 6 stars
        // and prob 100, while rarity 6 gets value 1800, 12 stars and prob 10; each rarity has six
        // ranks adding 0, 10, up to 50.
        ma.monsterRarityAttrs = Enumerable.Range(1, 6).Select(r => new MonsterRarityAttrs {
            value = 50 * r * r, stars = r * 2, prob = r == 6 ? 10 : 100, ranks = Enumerable.Range(0, 6).Select(k => new MonsterRankAttrs { addValue = 10 * k }).ToArray() }).ToArray();
        // Each monster gets its own child object under the MonsterAttrs manager, and its id is its
        // index in the monsters table, which the monster tiles later rely on.
        ma.monstersAttrs = monsters.Select((x, i) => {
            var m = Add<MonsterValues>(x.n, ma);
            m.name = x.n; m.showName = x.n; m.id = i; m.sprite = Spr(x.n); m.rarity = x.r; m.element = x.e; m.section = x.s;
            m.dungeonLevel = x.lv; m.boss = x.boss; m.day = x.day; m.night = x.night; m.maxHP = x.hp; m.minNumber = x.min; m.maxNumber = x.max;
            m.drop = x.drop; m.dropChance = .6f; m.stars = 2 * x.r; m.speed = 1; m.barSpeedFactor = 1; m.missChance = .1f; m.criticalChance = .1f;
            // Size grows with rarity: rarity 2 gives sizes from 1.5 to 3, rarity 6 from 3.5 to 7.
            m.actionChance = .5f; m.minSize = .5f + .5f * x.r; m.maxSize = 1 + x.r;
            // Every skill has a 30% chance; only Cure (power 20) and Defence (power 0.3) get a
            // power, all other skills have 0.
            m.skills = x.sk.Select(e => new MonsterSkill { effect = e, chance = .3f, custom = new EffectAttrs {
                power = e == EffectType.Cure ? 20 : e == EffectType.Defence ? .3f : 0, accuracy = .9f, minTurns = 1, maxTurns = 3, damage = 8, poisonDamage = 3 } }).ToArray();
            return m;
        }).ToArray();

        var ca = Add<CastleAttrs>("CastleAttrs", M);
        // The castle id is its index in the castles table, the same order the world's Castles use
        // below.
        ca.castlesAttrs = castles.Select((x, i) => {
            var c = Add<CastleValues>(x.n, ca);
            c.name = x.n; c.id = i; c.sprite = Spr(x.n); c.moneyType = x.money; c.value = x.value; c.off = x.off; c.floors = x.floors;
            c.capacity = x.capacity; c.minRank = x.rank; c.showName = x.n;
            return c;
        }).ToArray();

        var ea = Add<ElementsAttrs>("Elements", M);
        ea.elements = elements.Select(n => new ElementAttrs { element = Enum.Parse<Element>(n), sprite = Spr("element_" + n) }).ToArray();
        // Four entries cast straight from numbers: entry i is weak at value i + 1 and strong at
        // the next value, wrapping from 4 back to 1, so entry 0 pairs 1 with 2 and entry 3 pairs 4
        // with 1.
        ea.elementsOrder = Enumerable.Range(0, 4).Select(i => new ElementOrder { strong = (Element)((i + 1) % 4 + 1), weak = (Element)(i + 1) }).ToArray();
        var fx = Add<EffectTypesAttrs>("Effects", M);
        // One Effect for every EffectType except None.
        fx.effects = Enum.GetValues<EffectType>().Where(e => e != EffectType.None).Select(e => {
            // An effect whose name is also an Element name takes that element; for any other,
            // TryParse fails and el keeps the default Element value.
            Enum.TryParse(e.ToString(), out Element el);
            // Three levels from powers 15, 20 and 25; the middle level, k = 1, has accuracy 0.9,
            // lasts 2 to 3 turns, and deals 10 damage and 5 poison damage; only Thunder repeats.
            return new Effect { effect = e, element = el, showName = e.ToString().ToLower(), sprite = Spr("effect_" + e), battleIcon = Spr("icon_" + e),
                repeat = e == EffectType.Thunder, cooldown = 1, levels = new[] { 15f, 20f, 25f }.Select((p, k) => new EffectAttrs {
                    power = p, accuracy = .8f + .1f * k, minTurns = 1 + k, maxTurns = 2 + k, damage = p / 2, poisonDamage = p / 4 }).ToArray() };
        }).ToArray();
        var sk = Add<Skins>("Skins", M);
        // The first two skins cost 0 in gems (money type 1), the third costs 30 gems, and the
        // fourth costs 20 in money type 2, PVP coins in the items table's legend.
        sk.skins = skins.Select((n, i) => new Skin { name = n, id = i, sprite = Spr("skin_" + n), moneyType = i == 3 ? 2 : 1, value = i < 2 ? 0 : i == 2 ? 30 : 20 }).ToArray();
        // Each spell has three levels: level k needs rank 2k, takes k + 1 points and costs 3 + k
        // mana, so level 2 needs rank 4, 3 points and 5 mana.
        var sp = Add<Spells>("Spells", M);
        // A new player knows and has equipped every spell but Leech.
        sp.spells = spells.Select(x => new Spell { name = x.n, effect = x.e, level = x.e == EffectType.Drain ? -1 : 0, equiped = x.e != EffectType.Drain, levels = Enumerable.Range(0, 3).Select(k => new SpellLevel {
            effectLevel = k, minRank = 2 * k, points = k + 1, mana = 3 + k }).ToArray() }).ToArray();
        var stars = Add<Stars>("Stars", M);
        // Ten ranks, each given by its highest star count; the first rank holds up to 10 stars and
        // the last up to 400.
        stars.ranks = new[] { 10, 20, 40, 60, 90, 130, 180, 240, 300, 400 }.Select(n => new Rank { maxStars = n }).ToArray();
        var player = Add<Player>("Player", M);
        player.mp = 10;
        var weapons = Add<Weapons>("Weapons", M);
        // The arguments are name, id, money type, price, minimum rank, day damage min and max,
        // night damage min and max, and effect; the Axe, for one, costs 2000 gold at rank 1 and
        // deals 6 to 11 by day and 5 to 9 by night.
        weapons.weapons = new[] {
            Weapon("Sword", 0, 0, 0, 0, 4, 8, 3, 6, EffectType.None),
            Weapon("Axe", 1, 0, 2000, 1, 6, 11, 5, 9, EffectType.Fire),
            Weapon("Bow", 2, 1, 40, 3, 5, 12, 6, 13, EffectType.Sleep) };
        // Globals gets its weapons, NPCS, castles and maps references from this build rather than
        // looking them up.
        globals._weapons = weapons;
        var npcs = Add<NPCS>("NPCS", M);
        globals._npcs = npcs;
        // A named, stronger variant of the Wolf with 1.5 times the damage and power and twice the
        // life.
        npcs.specials = new[] { new NPCS.SpecialMonster { monster = "Wolf", name = "Fenrir", damage = 1.5f, power = 1.5f, life = 2 } };
        // One mission, with one requirement of each requirement type used, and the monsters it
        // asks for: two Slimes and one Wolf.
        npcs.missions = new[] { new NPCS.Mission { text = "mission_hermit",
            requires = new[] { Req(RequireType.Monster, "Slime", 2), Req(RequireType.MonsterSize, "Wolf", 0), Req(RequireType.Boss, "Golem", 0),
                Req(RequireType.Item, "Fang", 3), Req(RequireType.AllRarity, null, 1), Req(RequireType.OneOfEach, null, 0), Req(RequireType.Weapon, "Axe", 0) },
            monsters = new[] { new MissionMonsterAttr { name = "Slime", quantity = 2 }, new MissionMonsterAttr { name = "Wolf", quantity = 1 } } } };
        var multi = Add<MultiplayerBattleManager>("Multiplayer", M);
        var bait = Add<BaitManager>("Baits", M);
        Add<Corrections>("Corrections", M);
        var subscribe = Add<SubscribeManager>("Subscribe", M);
        // Only the Crown is tied to the subscription.
        subscribe.items = new[] { "Crown" };
        var mv = Add<ManagerValues>("ManagerValues", M);
        Add<ShareManager>("Share", M);
        Add<ScreenShotSystem>("ScreenShot", M).options = new[] { new ScreenShotOption { name = "phone", width = 1280, height = 720 } };

        // ---- world: camera, tiles, castles, maps ----
        var cam = Add<Camera>("Main Camera", W);
        // Camera.main finds a camera only by this tag.
        cam.tag = "MainCamera";
        // Centred on a 1280 by 720 view, the same size as the screenshot option.
        cam.transform.position = new Vector3(640, 360, -10);
        var ts = Add<TileSize>("TileSize", W);
        // The three reference points sit under TileSize: P0 at its origin, PW at (-32, 16) and PH
        // at (-32, -16); TileSize.Update is called only after all three are placed.
        ts.p0 = Go("P0", ts);
        ts.pw = Go("PW", ts);
        ts.pw.transform.localPosition = new Vector3(-32, 16);
        ts.ph = Go("PH", ts);
        ts.ph.transform.localPosition = new Vector3(-32, -16);
        TileSize.Update(ts);

        // Collects the save prefix of every castle floor and pets port in the order they are
        // built; it becomes the DataProcess floor list once all castles exist.
        var floorNames = new List<string>();
        var cs = Add<Castles>("Castles", W);
        globals._castles = cs;
        cs.castles = castles.Select(x => {
            // Castles are built inactive.
            var c = Add<Castle>(x.n, cs, false);
            c.hasUnderground = x.under;
            c.floorsLayout = x.floors;
            // A castle with an underground floor gets one extra floor, numbered -1: the Fortress,
            // with 2 floors, gets floors -1, 0 and 1, named Underground, Floor0 and Floor1, saved
            // as fortress_f-1, fortress_f0 and fortress_f1, while the Hut gets only hut_f0.
            c.floors = Enumerable.Range(x.under ? -1 : 0, x.floors + (x.under ? 1 : 0)).Select(f => {
                var floor = Go(f < 0 ? "Underground" : "Floor" + f, c, false);
                var pre = x.n.ToLower() + "_f" + f;
                floorNames.Add(pre);
                Layers(floor, mv, pre, 4, true);
                return floor;
            }).ToArray();
            // The pets port allows one pet per floor and saves under its own prefix, such as
            // "tower_pets", which also joins the floor list.
            c.dragonport = Add<Dragonport>("Pets", c);
            c.dragonport.limit = x.floors;
            c.dragonport.preName = x.n.ToLower() + "_pets";
            floorNames.Add(c.dragonport.preName);
            return c;
        }).ToArray();
        data.floorsPreNames = floorNames.ToArray();

        var ms = Add<Maps>("Maps", W);
        globals._maps = ms;
        ms.maps = maps.Select(x => {
            var g = Go(x.n, ms, false);
            var v = g.AddComponent<MapValues>();
            // A map's price is 1000 per rank required: the Cave costs 2000, the Sea 5000, and the
            // Forest nothing.
            v.showName = x.n.ToLower(); v.dungeonLevel = x.lv; v.minRank = x.rank; v.isPVP = x.pvp; v.price = 1000 * x.rank;
            var layer = Layers(g, mv, "map_" + x.n.ToLower(), 6, false);
            // The PVP arena gets a PVPArena and every other map a MonsterJumpGenerator; both are
            // handed the map's object layer and an interval of 3.
            var gen = x.pvp ? g.AddComponent<PVPArena>() : g.AddComponent<MonsterJumpGenerator>();
            gen.objects = layer;
            gen.interval = 3;
            if (gen is PVPArena a)
            {
                a.pvpRed = Tile("Tiles/PVP", "PVP", 1, 1);
                a.pvpGold = Tile("Tiles/PVP-Event", "PVP-Event", 1, 1);
                a.skull = Tile("Tiles/Skull", "skull", 1, 1);
                var skull = a.skull.gameObject.AddComponent<PVPSkull>();
                skull.sprite = Go("Sprite", skull);
                skull.sprite.AddComponent<Animator>().length = 60;
                a.battleEventMap = Add<SimpleMapLayer>("EventGround", g);
                a.battleEventMap.tileMap = layer.tileMap;
                // A 6 by 2 block of ground tiles on the event layer, which shares the arena's tile
                // map.
                for (int i = 0; i < 6; i++) for (int j = 0; j < 2; j++) Ground(a.battleEventMap, layer.tileMap, i, j);
                // The King stands at tile (5, 5), the far corner of the 6 by 6 map.
                Clickable(Add<PVPKing>("King", g), "King", layer.tileMap.tileToPoint(5, 5));
            }
            // Only the Forest gets the Hermit, a clickable dialog button at the same far corner.
            if (x.n == "Forest") Clickable(Add<DialogButton>("Hermit", g), "Hermit", layer.tileMap.tileToPoint(5, 5));
            return v;
        }).ToArray();
        // The same "map_" prefixes given to each map's object layer, in the order of the maps
        // table.
        data.mapsPreNames = maps.Select(x => "map_" + x.n.ToLower()).ToArray();
        // Uses each monster's table index to reach the MonsterValues built for it, so the two
        // orders must stay the same.
        foreach (var (x, i) in monsters.Select((x, i) => (x, i))) ma.monstersAttrs[i].tile = Tile("Tiles/" + x.n, x.n, 1, 1);

        // ---- item prefabs: Resources "Objects/Objects/<name>" ----
        foreach (var x in items)
        {
            // Objects and the hunt cabin become placeable tile prefabs, the Statue two columns
            // wide and so with two facings; every other item is a plain prefab.
            var g = x.t == ItemType.Object || x.t == ItemType.HuntCabin ? Tile("Objects/Objects/" + x.n, x.n, 1, x.n == "Statue" ? 2 : 1).gameObject : Asset("Objects/Objects/" + x.n);
            var v = g.AddComponent<ItemValues>();
            // Every item gives stars except the EmptyTile.
            v.type = x.t; v.moneyType = x.money; v.value = x.value; v.minRank = x.rank; v.sprite = Spr(x.n); v.showName = x.n; v.stars = x.n != "EmptyTile";
            // The Statue is limited to one from rank 0 and three from rank 3.
            if (x.n == "Statue") v.rankLimit = new[] { new RankLimit { rank = 0, limit = 1 }, new RankLimit { rank = 3, limit = 3 } };
            // Only items that are keys of baitValues get bait data; the LuckyPotion, for one, gets
            // type 102, group 3, 120 seconds and a boost of 2.
            if (baitValues.TryGetValue(x.n, out var b))
            {
                var bv = g.AddComponent<BaitValues>();
                (bv.type, bv.group, bv.duration, bv.boost) = b;
            }
            if (x.t == ItemType.Powerup)
            {
                var p = g.AddComponent<PowerupValues>();
                // Boost gets type 0, LifePotion 3 and any other powerup 4; only Boost is used up
                // on use.
                p.type = x.n == "Boost" ? 0 : x.n == "LifePotion" ? 3 : 4;
                p.oneUse = x.n == "Boost";
            }
            if (x.t == ItemType.HuntCabin)
            {
                var h = g.AddComponent<HuntCabinObject>();
                h.huntSpeed = 30;
                h.capacity = 3;
            }
            if (x.t == ItemType.Pet)
            {
                // A pet prefab is also a Dragon and carries a visible sprite and a label.
                g.AddComponent<Dragon>();
                Add<SpriteRenderer>("Sprite", g).sprite = v.sprite;
                Txt("Label", g, x.n);
            }
        }
        // Registered by name only here; the sprite itself also goes under "Dynamic/loading"
        // through Spr.
        Resources.Register("loading", Spr("loading"));

        // ---- screens ----
        var top = Add<AutoList>("Top", C).gameObject;
        Add<Money>("Gold", top);
        Add<PremiumMoney>("Gems", top);
        Add<PVPMoney>("PVPCoins", top);
        var nick = Add<NickNameManager>("Nick", top);
        // The nickname view starts hidden.
        nick.view = Go("View", nick, false);
        nick.name = Txt("Name", nick.view);
        Add<BackgroundManager>("Background", C);

        var menus = Go("Menus", C);
        var main = Add<MainMenuManager>("Main", menus);
        var free = Add<FreeCoinManager>("FreeCoins", main);
        // Checked every second, and shown for five seconds.
        free.interval = 1;
        free.showDuration = 5;
        free.button = Go("Button", free, false);
        free.button.AddComponent<Animator>();
        free.valueText = Txt("Text", free.button);
        var cross = Add<CrossAppManager>("CrossApp", main);
        cross.interval = .5f;
        cross.showDuration = 10;
        cross.links = new[] { "https://apps.example/castle-builder", "https://apps.example/sea-hunter" };
        // Button i gets link i, so there must be as many buttons as links.
        cross.buttons = new[] { Go("App0", cross), Go("App1", cross) };
        foreach (var (b, i) in cross.buttons.Select((b, i) => (b, i)))
        {
            b.AddComponent<CrossAppButton>().link = cross.links[i];
            Txt("Text", b, "cross_app_" + i);
        }
        Add<ComingSoon>("ComingSoon", main);
        var socialButtons = Add<SocialButtonsManager>("Social", main);
        socialButtons.menus = new[] { Go("Battle", socialButtons, false), Go("Records", socialButtons, false) };

        // Each main menu button runs its action when clicked; the singletons these lambdas use are
        // read at the click, not while the scene is built.
        foreach (var (n, click) in new (string, UnityEngine.Events.UnityAction)[] { ("Castle", () => menu.goDirect("1,0,0")),
            ("Shop", () => menu.goDirect("2,0,0")), ("Armory", () => menu.goDirect("3,0,0")), ("Maps", () => menu.goDirect("4,0,0")),
            ("Monsters", () => menu.goDirect("5,0,0")), ("Rank", () => ClassViewManager.instance.show()), ("Records", () => BattleRecordsManager.instance.showLocal()),
            ("Event", () => BattleEventManager.instance.show()), ("Battle", () => MultiplayerBattleManager.instance.StartBattle()),
            ("EventBattle", () => MultiplayerBattleManager.instance.StartBattle(true)), ("FriendBattle", () => MultiplayerBattleManager.instance.StartFriendBattle()) })
        {
            var b = Add<Button>(n, main);
            b.onClick.AddListener(click);
            // The text key is the button name in lower snake case: the lookbehind keeps an
            // underscore from going before the first letter, so "EventBattle" becomes
            // "event_battle" and "Castle" becomes "castle".
            Txt("Text", b).gameObject.AddComponent<TextLang>().key = System.Text.RegularExpressions.Regex.Replace(n, "(?<=.)([A-Z])", "_$1").ToLower();
        }
        // The castle screen is an edit screen; a click layer of ~0 has every bit set, so clicks on
        // every layer count.
        var castleMenu = Add<MyCastleManager>("Castle", menus, false);
        castleMenu.gameObject.AddComponent<CastleScreenManager>().editMenu = true;
        castleMenu.GetComponent<CastleScreenManager>().clickLayer = ~0;
        castleMenu.gameObject.AddComponent<ReviewManager>();
        var floorButtons = castleMenu.floorButtons = Add<FloorButtons>("Floors", castleMenu);
        // The first castle, the Hut, has no underground floor, so its floor 0 is Floor0.
        castleMenu.manager = cs.castles[0].floors[0].GetComponent<Manager>();
        floorButtons.underground = Add<SelectButton>("Underground", floorButtons);
        // Three floor buttons, matching the most floors a castle has above ground here.
        floorButtons.floors = Enumerable.Range(0, 3).Select(i => Add<SelectButton>("Floor" + i, floorButtons)).ToArray();
        var tabs = Go("Tabs", castleMenu);
        castleMenu.itemsButton = Add<SelectButton>("Items", tabs);
        castleMenu.castlesButton = Add<SelectButton>("Castles", tabs);
        var castleView = Scroll("View", castleMenu);
        castleMenu.itemsView = Go("ItemsView", castleView);
        castleMenu.itemsList = Add<DynamicList>("Items", castleMenu.itemsView);
        // The castle's items list offers the castle objects and the hunt cabin.
        castleMenu.itemsList.names = castleObjects.Append("HuntCabin").ToArray();
        castleMenu.itemsList.itemBase = Add<DropItem>("Template", castleMenu.itemsList, false);
        castleMenu.castlesView = Go("CastlesView", castleView, false);
        Dyn<CastleSelectItem>(Go("Castles", castleMenu.castlesView), castles.Select(x => x.n));
        Dyn<DragonSelectItem>(Go("Pets", castleView), pets);

        var shop = Add<ShopMenuManager>("Shop", menus, false);
        // One item template serves several shop lists; List makes it inactive each time and gives
        // every list its own generator.
        var item = Template<Item>("Item", typeof(LockedView), typeof(BlackWhiteGroup));
        List(Scroll("Items", shop), item, castleObjects);
        // Take(2) lists the baits Bait and RareBait, and Skip(2) lists the three potions.
        List(Scroll("Baits", shop), item, baits.Take(2));
        List(Scroll("Potions", shop), item, baits.Skip(2));
        List(Scroll("Powerups", shop), item, powerups);
        List(Scroll("Cabins", shop), Template<Item>("Cabin", typeof(LockedView), typeof(BlackWhiteGroup), typeof(HuntCabinItem)), new[] { "HuntCabin" });
        List(Scroll("Pets", shop), item, pets);
        List(Scroll("Skins", shop), Template<SkinItem>("Skin"), skins);
        var castleItem = Template<CastleItem>("CastleItem", typeof(LockedView), typeof(BlackWhiteGroup));
        castleItem.image = Add<Image>("Image", castleItem);
        castleItem.image.gameObject.AddComponent<ImageDynamicLoad>();
        List(Scroll("Castles", shop), castleItem, castles.Select(x => x.n));
        var gems = Scroll("Gems", shop);
        // Each pack is a gem count and a gold count: a pack with both is named "Sultan", and the
        // others are named after their amount, such as "25Gems" or "20000Gold".
        foreach (var (g, c) in new[] { (25, 0), (100, 0), (0, 20000), (1500, 1000000) })
        {
            var mi = Add<MoneyItem>(g > 0 && c > 0 ? "Sultan" : g > 0 ? g + "Gems" : c + "Gold", gems);
            (mi.gems, mi.coins, mi.sprite) = (g, c, Spr("pack"));
            mi.name = mi.gameObject.AddComponent<TextLang>();
            // The text key is "pack_" and the lowercased object name, such as "pack_25gems".
            mi.name.key = "pack_" + mi.gameObject.name.ToLower();
        }
        Add<TradeItem>("Trade", gems).value = 10;
        var points = Add<SkillPointsItem>("SkillPoints", gems);
        (points.value, points.points) = (5, 1);
        Add<ResetElementItem>("ResetElement", gems).value = 20;
        Add<FreeItem>("Free", gems);

        var armory = Add<SpellsScreen>("Armory", menus, false);
        var spell = Template<SpellItem>("Spell", typeof(BlackWhiteGroup));
        (spell.image = Add<Image>("Image", spell)).color = Color.red;
        (spell.learnedColor, spell.notLearnedColor, spell.validColor, spell.invalidColor) = (Color.white, Color.gray, Color.green, Color.red);
        List(Scroll("Spells", armory), spell, spells.Select(x => x.n));
        Add<Button>("Learn", armory).onClick.AddListener(armory.learn);
        Add<Button>("Equip", armory).onClick.AddListener(armory.equip);
        var weaponsScroll = Scroll("Weapons", armory);
        // One fixed entry for each of the three weapons; the entry keeps the index into
        // weapons.weapons, not the weapon itself.
        for (int i = 0; i < 3; i++)
        {
            var w = Add<WeaponItem>(weapons.weapons[i].name, weaponsScroll);
            w.weapon = i;
            var buy = Add<Button>("BuyButton", w);
            buy.onClick.AddListener(w.buy);
            w.buyButton = buy.gameObject;
            w.gameObject.AddComponent<LockedView>();
            w.gameObject.AddComponent<BlackWhiteGroup>();
        }
        // This monster template is shared by the market and the bestiary.
        var monsterItem = Template<MonsterItem>("Monster", typeof(BlackWhiteGroup));
        List(Scroll("Market", armory), monsterItem, monsters.Select(x => x.n));

        var mapsMenu = Go("Maps", menus, false);
        var mapsScroll = Scroll("Maps", mapsMenu);
        foreach (var x in maps)
        {
            var l = Add<MapLock>(x.n, mapsScroll);
            l.mapName = x.n;
            l.gameObject.AddComponent<LockedView>();
            l.gameObject.AddComponent<BlackWhiteGroup>();
        }
        var bestiary = Add<MonsterMenuManager>("Monsters", menus, false);
        List(Scroll("Bestiary", bestiary), monsterItem, monsters.Select(x => x.n));
        // The order of this array is the order of the menus the MenuManager switches between,
        // starting with the main menu.
        menu.menus = new[] { main.gameObject, castleMenu.gameObject, shop.gameObject, armory.gameObject, mapsMenu, bestiary.gameObject };

        var map = Add<MapScreen>("Map", C, false);
        menu.mapMenu = map.gameObject;
        map.huntCabinNames = new[] { "HuntCabin" };
        map.baitsNames = baits;
        map.dropsNames = drops;
        map.buttons = Go("Buttons", map);
        map.cabinsButton = Go("Cabins", map.buttons);
        map.weaponsButton = Go("Weapons", map.buttons);
        map.baitsButton = Go("Baits", map.buttons);
        map.dropsButton = Go("Drops", map.buttons);
        map.exitButton = Go("Exit", map.buttons);
        map.cabinsView = Go("CabinsView", map, false);
        List(Scroll("Cabins", map.cabinsView), Template<Item>("MapCabin", typeof(LockedView), typeof(BlackWhiteGroup), typeof(HuntCabinItem)), new[] { "HuntCabin" });
        map.weaponsView = Go("WeaponsView", map, false);
        Dyn<WeaponSelectItem>(Scroll("Weapons", map.weaponsView).gameObject, weapons.weapons.Select(w => w.name));
        map.baitsView = Go("BaitsView", map, false);
        Dyn<BaitUseItem>(Scroll("Baits", map.baitsView).gameObject, baits);
        map.dropsView = Go("DropsView", map, false);
        Dyn<DropItem>(Scroll("Drops", map.dropsView).gameObject, drops);
        map.mapNameView = Go("Name", map);
        map.mapNameText = Txt("Text", map.mapNameView);
        map.pvpView = Go("PVP", map);
        // Like the castle screen, the map screen takes clicks on every layer.
        map.gameObject.AddComponent<CastleScreenManager>().clickLayer = ~0;
        bait.view = Go("Potions", map);
        // Potion counters are copied from this template into the Potions view of the map screen.
        bait.counterBase = Template<PotionCounter>("PotionCounter");

        // Holder leaves the battle manager on an active object and puts every battle element under
        // its inactive Screen child.
        var battle = Holder<MonsterCatchManager>("Battle", C);
        var bs = battle.screen;
        battle.player = Entity("Player", bs);
        battle.monster = Entity("Monster", bs);
        battle.attackButtons = Go("Attack", bs);
        battle.endAttackButton = Go("EndAttack", bs);
        battle.powerups = Add<BattlePowerups>("Powerups", bs);
        foreach (var n in powerups)
        {
            var p = Add<PowerupUseItem>(n, battle.powerups);
            p.name = n;
            p.view = Go("View", p);
            Add<Button>("Button", p.view).onClick.AddListener(p.use);
        }
        // The spell buttons are copies of an inactive template, one per spell name.
        var spellList = Add<DynamicList>("Spells", bs);
        spellList.names = spells.Select(x => x.n).ToArray();
        var spellButton = Add<SpellBattleItem>("Template", spellList, false);
        spellButton.gameObject.AddComponent<Button>().onClick.AddListener(spellButton.use);
        spellList.itemBase = spellButton;
        battle.win = Go("Win", bs, false);
        battle.winText = Txt("Text", battle.win);
        battle.loose = Go("Lose", bs, false);
        Txt("Text", battle.loose, "lose");
        battle.record = Go("Record", bs, false);
        Txt("Text", battle.record, "new_record");
        battle.replayView = Go("Replay", bs, false);
        battle.lendMusic = Add<SoundFade>("LendMusic", battle, false);
        (battle.intervalDuration, battle.effectIntervalDuration, battle.endIntervalDuration, battle.endDuration) = (.5f, .5f, 1, 1);
        var wait = Add<MultiplayerWaitRoomScreen>("WaitRoom", C, false);
        multi.waitRoomScreen = wait;
        // The view is assigned inside the call, so the field and the text's parent are the same
        // object.
        Txt("Text", wait.findView = Go("Find", wait, false), "finding_player");
        Txt("Text", wait.waitingView = Go("Waiting", wait, false), "waiting_player");
        wait.prepareView = Go("Prepare", wait, false);
        wait.opponentText = Txt("Opponent", wait.prepareView);

        var events = Holder<BattleEventManager>("BattleEvent", C);
        events.rewardsView = Go("Rewards", events.screen).transform;
        events.baseItem = Template<BattleEventRewardItem>("EventReward", typeof(BlackWhiteGroup));
        var records = Holder<BattleRecordsManager>("Records", C);
        records.contentArea = Go("List", records.screen).transform;
        records.itemBase = Template<BattleRecordItem>("Record");
        records.itemBase.winColor = Color.green;
        var daily = Holder<DailyRewardManager>("DailyReward", C);
        daily.scroll = Scroll("Days", daily.screen);
        daily.scroll.gameObject.AddComponent<AutoScroll>();
        daily.view = daily.scroll.transform;
        daily.baseItem = Template<DailyRewardItem>("Day");
        daily.baseItem.blackWhite = daily.baseItem.gameObject.AddComponent<BlackWhiteGroup>();
        // Seven comma-separated "key=value" rewards, naming money, experience or an item with a
        // quantity.
        daily.rewards = "coins=500, gems=5, xp=20, Bait=3, LifePotion=2, coins=2000, gems=20";

        var affinity = Holder<AffinityManager>("Affinity", C);
        foreach (var n in elements)
        {
            var a = Add<AffinitySelectItem>(n, affinity.screen);
            // Parsed from the same element names as the Elements manager.
            a.element = Enum.Parse<Element>(n);
            Txt("Text", a, n);
        }
        var found = Holder<MonsterFoundManager>("MonsterFound", C);
        // Closing only hides the screen; the manager object stays active.
        Add<Button>("Close", found.screen).onClick.AddListener(() => found.screen.SetActive(false));
        var classView = Holder<ClassViewManager>("ClassView", C);
        // The fill bar is nested as XP, then Bar, under the class screen.
        classView.fillBar = Go("Bar", Go("XP", classView.screen)).transform as RectTransform;
        classView.fillBar.gameObject.AddComponent<LayoutElement>();
        Holder<CastleViewManager>("CastleView", C);
        Holder<WeaponInfoScreen>("WeaponInfo", C);
        var mission = Holder<MissionScreen>("Mission", C);
        mission.dialog = Add<DialogNPC>("Dialog", mission.screen, false);
        mission.dialog.text = Txt("Text", mission.dialog);
        mission.dialog.requireBase = Add<MissionRequire>("Require", Go("Requires", mission.dialog), false);
        mission.dialog.monsterBase = Add<MissionMonster>("Monster", Go("Monsters", mission.dialog), false);
        // MissionScreen.hide is static, so it is added as a method group without an instance.
        Add<Button>("Close", mission.screen).onClick.AddListener(MissionScreen.hide);
        var notices = Add<NoticeList>("Notices", C);
        notices.view = notices.transform;
        notices.baseItem = Go("Notice", notices, false);
        Add<Image>("Image", notices.baseItem);
        Txt("Text", notices.baseItem);
        subscribe.screen = Go("Subscribe", C, false);
        Holder<CharapterScreen>("Charapter", C);
        social.nickScreen = Go("NickScreen", C, false);
        Txt("Text", social.nickScreen, "create_nickname");
        // Ending the edit first creates the player and then hides the nickname screen, in the
        // order the listeners were added.
        var nickField = Add<InputField>("Name", social.nickScreen);
        nickField.onEndEdit.AddListener(social.createPlayer);
        nickField.onEndEdit.AddListener(_ => social.nickScreen.SetActive(false));
        var cancelNick = Add<Button>("Cancel", social.nickScreen);
        // Cancelling likewise first cancels the creation and then hides the screen.
        cancelNick.onClick.AddListener(social.cancelCreate);
        cancelNick.onClick.AddListener(() => social.nickScreen.SetActive(false));
        social.playersScreen = Go("Players", C, false);
        var search = social.playersScreen.AddComponent<PlayerSearch>();
        search.field = Add<InputField>("Search", social.playersScreen);
        search.list = Go("List", social.playersScreen).transform;
        // Each search result is a copy of this cloud item template.
        search.itemBase = Template<DataCloudItem>("CloudItem");
        var reward = Holder<RewardScreen>("Reward", C);
        reward.titleText = Txt("Title", reward.screen);
        reward.reward = Add<Reward>("Reward", reward.screen);
        Holder<MsgGoManager>("MsgGo", C);
        Holder<AskManager>("Ask", C);
        Holder<MsgManager>("Msg", C);
        // The loading screen's text shows the "loading" key.
        Txt("Text", Holder<LoadingManager>("Loading", C).screen, "loading");

        // Runs after everything is built and walks every component, inactive ones included;
        // components that Fill itself creates are filled by its own recursion, not by this loop.
        foreach (var r in roots.ToArray())
            foreach (var b in r.GetComponentsInChildren<MonoBehaviour>(true)) Fill(b, 0);
        // Set last, so Start stops only once the scene is complete and filled.
        ready = true;
    }

    // ---- Firebase server values and another player, set in one place ----
    static void ServerValues()
    {
        // Ads on, and the rewarded video values, as the remote config would serve them.
        FirebaseRemoteConfig.SetServerValue("enable_ads", "true");
        FirebaseRemoteConfig.SetServerValue("rewarded_video", "3");
        FirebaseRemoteConfig.SetServerValue("rewarded_video_special", "10");
        // Prices: a castle's and an item's, and the gem price factor and discount of the pets.
        foreach (var (k, v) in new[] { ("castle_Fortress_value", "80"), ("item_Griffin_value", "2000"), ("category_Pet_factor", "1.5"), ("category_Pet_off", "0.2") })
            FirebaseRemoteConfig.SetServerValue(k, v);
        // The database values the battle, records and event features read, written under fixed
        // paths.
        var db = FirebaseDatabase.DefaultInstance.RootReference;
        db.Child("Config/PvP_filter").SetValueAsync(3);
        db.Child("MaxBattleVersion").SetValueAsync(1);
        db.Child("BattleRecord/Enable").SetValueAsync(true);
        db.Child("LastBattle").SetValueAsync(new Dictionary<string, object> { ["IsEvent"] = false, ["Player2"] = "Albert" });
        db.Child("BattleEvent").SetValueAsync(new Dictionary<string, object> {
            ["enable"] = true, ["days"] = 7, ["day_battles"] = 5, ["name"] = "Winter Cup", ["color"] = "#3366FF", ["rewards"] = 3,
            ["reward_0"] = new Dictionary<string, object> { ["points"] = 100, ["type"] = "gems", ["value"] = 10 },
            ["reward_1"] = new Dictionary<string, object> { ["points"] = 200, ["type"] = "coins", ["value"] = 2000, ["xp"] = 20 },
            ["reward_2"] = new Dictionary<string, object> { ["points"] = 400, ["item"] = "LuckyPotion", ["quantity"] = 2 } });
        // Two other players' user records, each with a lowercased name for search.
        foreach (var n in new[] { "Alice", "Albert" })
            db.Child("Users/u-" + n.ToLower()).SetValueAsync(new Dictionary<string, object> { ["name"] = n, ["low_name"] = n.ToLower() });
        // Another player's save, built key by key in a DataHash and uploaded as that player's data
        // file in storage.
        var alice = new DataHash();
        foreach (var kv in new Dictionary<string, object> { ["money"] = 52000, ["premium_money"] = 40, ["rank"] = 4, ["castle0.a="] = 1,
            ["castle1.a="] = 1, ["actualCastle"] = 1, ["weapon1.a"] = 1, ["itemsBench.c="] = 2, ["M0.q="] = 3, ["M0.k="] = 1, ["M1.k="] = 1,
            ["tower_f0.n="] = 1, ["tower_f0,0.name="] = "Bench", ["tower_f0,0.i="] = 1, ["tower_f0,0.j="] = 1, ["tower_f0,0.r="] = 0 })
            alice.set(kv.Key, kv.Value);
        var users = FirebaseStorage.DefaultInstance.RootReference.Child("users/u-alice");
        users.Child("data.dat").PutBytesAsync(alice.save().ToArray());
        // The map file holds only the four bytes of the integer 0.
        users.Child("map.dat").PutBytesAsync(BitConverter.GetBytes(0));
    }

    // ---- what the example and the tests share ----

    // Sends the message as a button would; a method whose other parameters have defaults is called with them,
    // and a method that answers gives back its answer.
    public static object Press(string path, string method, object arg = null)
    {
        // Naming the generated entries first lets the path reach list items, placed objects,
        // player rows and records.
        NameItems();
        // GameObject.Find only finds active objects, so a path into a hidden screen fails here.
        var g = GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);
        // Every method of that name on every MonoBehaviour of the object, public or not, paired
        // with its component.
        var all = g.GetComponents<MonoBehaviour>().SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.Name == method).Select(m => (c, m))).ToArray();
        // With no argument every method passes; with one, the first parameter must accept the
        // argument's type, so an int argument fits an int parameter.
        bool Takes(MethodInfo m) => arg == null || m.GetParameters().Length > 0 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg);
        // Picks the first method whose parameters after the argument all have defaults: a method
        // (int a, bool b = false) called with 3 runs as (3, false).
        var (c, m) = all.FirstOrDefault(x => Takes(x.m) && x.m.GetParameters().Skip(arg == null ? 0 : 1).All(p => p.HasDefaultValue));
        bool answers = m != null && m.ReturnType != typeof(void);
        // When the chosen method returns nothing, or none fits but some overload takes no
        // parameter or just the argument, the message goes by SendMessage, reaching every
        // component of the object as a button would, and the result is null.
        if (!answers && all.Any(x => x.m.GetParameters().Length == 0 || x.m.GetParameters().Length == 1 && Takes(x.m))) { g.SendMessage(method, arg); return null; }
        if (m == null) throw new ArgumentException("no method " + method + (arg == null ? "" : "(" + arg.GetType().Name + ")") + " on " + path);
        // Missing parameters take their defaults; DoNotWrapExceptions lets the method's own
        // exception reach the caller rather than a TargetInvocationException.
        return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Select((p, i) => i == 0 && arg != null ? arg : p.DefaultValue).ToArray(), null);
    }

    // What the event system sends the object at path: a click at a screen point, a drag from one by a
    // delta (begin, drag, end), or a scroll there by an amount.
    public static void Pointer(string path, string gesture, float x, float y, float dx = 0, float dy = 0)
    {
        // Created with no event system; only position, delta and scroll are set.
        var e = new PointerEventData(null) { position = new Vector2(x, y) };
        switch (gesture)
        {
            case "click": Press(path, "OnPointerClick", e); break;
            case "drag":
                Press(path, "OnBeginDrag", e);
                // The delta is set and added to the position in one step: a drag from (100, 50) by
                // (20, 0) begins at (100, 50), drags at (120, 50) with delta (20, 0), and ends at
                // (120, 50) with no delta.
                e.position += e.delta = new Vector2(dx, dy);
                Press(path, "OnDrag", e);
                e.delta = Vector2.zero;
                Press(path, "OnEndDrag", e);
                break;
            // The scroll amount comes from dx and goes into the vertical scroll.
            case "scroll": e.scrollDelta = new Vector2(0, dx); Press(path, "OnScroll", e); break;
            default: throw new ArgumentException("unknown pointer gesture: " + gesture);
        }
    }

    // Types the text into the input field at path and ends its edit, as the keyboard would.
    public static void Type(string path, string text)
    {
        var f = (GameObject.Find(path) ?? throw new ArgumentException("no active object " + path)).GetComponent<InputField>()
            ?? throw new ArgumentException("no input field at " + path);
        // The text is set before the listeners run, so those that read the field see the new text.
        f.text = text;
        // Only the end of the edit is sent, with every onEndEdit listener in the order they were
        // added.
        f.onEndEdit.Invoke(text);
    }

    // List entries and placed objects made by the game are named by what they show (and where they are,
    // e.g. "Bench@1,2"), players' rows by player and records by place, so that a path reaches them.
    public static void NameItems()
    {
        // An item whose name field is empty keeps its object name.
        foreach (var b in UnityEngine.Object.FindObjectsOfType<BaseItem>())
            if (!string.IsNullOrEmpty(b.name)) b.gameObject.name = b.name;
        // Only tile objects with a map are renamed, the position taken from their i and j fields.
        foreach (var o in UnityEngine.Object.FindObjectsOfType<TileObject>())
            if (o.map != null && !string.IsNullOrEmpty(o.name)) o.gameObject.name = o.name + "@" + o.i + "," + o.j;
        foreach (var d in UnityEngine.Object.FindObjectsOfType<DataCloudItem>()) d.gameObject.name = d.nameText.text;
        // A record is named by its place among its parent's children, so the third child becomes
        // "Record2".
        foreach (var r in UnityEngine.Object.FindObjectsOfType<BattleRecordItem>())
            for (int i = 0; i < r.transform.parent.childCount; i++)
                if (r.transform.parent.GetChild(i) == r.transform) r.gameObject.name = "Record" + i;
    }

    // A start under Unity is a new process: the game's own statics start over from the values they had
    // before the first start here (collections as new copies).
    static Dictionary<FieldInfo, object> statics;
    /// <summary>
    /// The first call takes a snapshot of every static field of the game assembly that is neither
    /// const nor readonly; later calls write copies of that snapshot back, so changes to the copies
    /// never reach the snapshot.
    /// </summary>
    static void ResetStatics()
    {
        if (statics == null)
            statics = game.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
        else foreach (var kv in statics) kv.Key.SetValue(null, Copy(kv.Value));
    }
    /// <summary>
    /// Arrays are cloned and other collections other than strings rebuilt through their constructor
    /// from the old collection, such as a List from an enumerable; both copies are shallow, so the
    /// elements are shared, and other values are kept as they are.
    /// </summary>
    static object Copy(object v) => v is Array a ? a.Clone() : v is System.Collections.IEnumerable && !(v is string) ? Activator.CreateInstance(v.GetType(), v) : v;

    // ---- builders ----
    static GameObject Go(string name, Component parent = null, bool active = true) => Go(name, parent?.gameObject, active);
    static GameObject Go(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        // A root is recorded in roots; a child keeps its local transform rather than its world
        // position.
        if (parent == null) roots.Add(g); else g.transform.SetParent(parent.transform, false);
        if (!active) g.SetActive(false);
        return g;
    }
    // A screen's manager on an object that stays active, its screen an inactive child "Screen".
    static T Holder<T>(string name, GameObject parent) where T : Component
    {
        var c = Add<T>(name, parent);
        // T must have a public field named "screen" that takes a GameObject; the screen starts
        // inactive.
        typeof(T).GetField("screen").SetValue(c, Go("Screen", c, false));
        return c;
    }
    static T Add<T>(string name, Component parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();
    static Text Txt(string name, Component parent, string s = "") => Txt(name, parent.gameObject, s);
    static Text Txt(string name, GameObject parent, string s = "")
    {
        var t = Add<Text>(name, parent);
        t.text = s;
        return t;
    }

    // A sprite of its own name, also under "Dynamic/<name>" where the game loads the full image.
    static Sprite Spr(string name)
    {
        // The cache returns one sprite per name for the whole build.
        if (sprites.TryGetValue(name, out var s)) return s;
        // A blank 4 by 4 texture with its pivot at the centre; every sprite here differs only by
        // name.
        s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(.5f, .5f));
        s.name = name;
        Resources.Register("Dynamic/" + name, s);
        return sprites[name] = s;
    }

    // A prefab: an asset registered under path, out of the scene's life cycle.
    static GameObject Asset(string path)
    {
        // The object is named after the last part of the path, so "Objects/Objects/Bench" gives
        // "Bench" and a path with no slash keeps its whole text; with no parent it is also a root
        // and so is filled like the scene.
        var g = Go(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, g);
        return g;
    }

    // A list entry prefab with its companions.
    static T Template<T>(string name, params Type[] with) where T : Component
    {
        // Every template goes under "UI/", with its companion components added before T.
        var g = Asset("UI/" + name);
        foreach (var t in with) g.AddComponent(t);
        return g.AddComponent<T>();
    }

    static ScrollRect Scroll(string name, Component parent) => Scroll(name, parent.gameObject);
    static ScrollRect Scroll(string name, GameObject parent)
    {
        var s = Add<ScrollRect>(name, parent);
        // The viewport and the content are the scroll's own transform, sized 800 by 400.
        s.viewport = s.content = (RectTransform)s.transform;
        ((RectTransform)s.transform).sizeDelta = new Vector2(800, 400);
        return s;
    }

    // An ItemGenerator: one entry of the (inactive) template per name, laid out in a grid.
    static void List(Component at, BaseItem template, IEnumerable<string> names) => List(at.gameObject, template, names);
    static void List(GameObject at, BaseItem template, IEnumerable<string> names)
    {
        // Cells are 200 by 100 inside the scroll view.
        at.AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 100);
        at.AddComponent<AutoGridLayout>().view = (RectTransform)at.transform;
        // The template is made inactive here, so the template itself never shows in the list.
        template.gameObject.SetActive(false);
        var gen = at.AddComponent<ItemGenerator>();
        gen.itemBase = template;
        gen.group = at.transform;
        gen.names = names.ToArray();
        // The generator is given a multiple of 3.
        gen.multiple = 3;
    }

    // A DynamicList on at: one copy of its inactive child template per name, the visible ones shown.
    static void Dyn<T>(GameObject at, IEnumerable<string> names) where T : BaseItem
    {
        var d = at.AddComponent<DynamicList>();
        d.names = names.ToArray();
        // The template is an inactive child named "Template".
        d.itemBase = Add<T>("Template", d, false);
    }

    // A tile object prefab: one facing with its sprite, a label and a collider for clicks.
    static TileObject Tile(string path, string label, int lines, int cols)
    {
        var o = Asset(path).AddComponent<TileObject>();
        // The tile's name is the last part of its path, and the same name picks its sprite.
        o.name = o.gameObject.name;
        (o.lines, o.cols, o.groundType) = (lines, cols, -1);
        // A tile more than one column wide gets two facings, of which only the first starts
        // active; each facing marks every one of its lines by cols cells as taken.
        o.rotations = Enumerable.Range(0, cols > 1 ? 2 : 1).Select(r => {
            var rot = Add<TileObjectRotation>("R" + r, o, r == 0);
            Add<SpriteRenderer>("Sprite", rot).sprite = Spr(o.name);
            return new ObjectRotation { o = rot, space = Enumerable.Repeat(true, lines * cols).ToArray() };
        }).ToArray();
        // A 32 by 32 collider lets the tile be clicked; a null label adds no text.
        o.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(32, 32);
        if (label != null) Txt("Label", o, label);
        return o;
    }

    // A ground tile of a layer at (i, j).
    static void Ground(MapLayer layer, TileMap map, int i, int j)
    {
        var t = Add<TileObject>("Ground" + i + "_" + j, layer);
        (t.lines, t.cols, t.rotations) = (1, 1, new ObjectRotation[0]);
        t.transform.position = map.tileToPoint(i, j);
    }

    // An n x n tile map on g with its object layer (saved under preName) and the Manager that edits it;
    // a castle floor also has a ground layer, with one corner cell left bare.
    static TileMapLayer Layers(GameObject g, ManagerValues mv, string preName, int n, bool ground)
    {
        var map = g.AddComponent<TileMap>();
        (map.lines, map.cols) = (n, n);
        // Every map and floor is placed at (640, 200).
        g.transform.position = new Vector3(640, 200);
        var manager = g.AddComponent<Manager>();
        manager.values = mv;
        manager.uiGroup = g.transform;
        var objects = Add<TileMapLayer>("Objects", g);
        (objects.tileMap, objects.preName, objects.spriteLayer) = (map, preName, "Objects");
        objects.groundSpaces = new MapLayer[0];
        if (ground)
        {
            var floor = Add<SimpleMapLayer>("Ground", g);
            floor.tileMap = map;
            // i + j reaches 2n - 2 only at the last corner, so a 4 by 4 floor gets 15 ground tiles
            // and leaves (3, 3) bare.
            for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) if (i + j < 2 * n - 2) Ground(floor, map, i, j);
            objects.groundSpaces = new MapLayer[] { floor };
        }
        return objects;
    }

    static void Clickable(Component c, string label, Vector2 at)
    {
        // The same 32 by 32 collider as a tile, placed at the given point with a label.
        c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(32, 32);
        c.transform.position = at;
        Txt("Label", c, label);
    }

    static BattleEntity Entity(string name, GameObject parent)
    {
        var e = Add<BattleEntity>(name, parent);
        e.hpBar = Add<BattleBar>("HP", e);
        e.mpBar = Add<BattleBar>("MP", e);
        // The turn marker starts hidden.
        e.turnView = Go("Turn", e, false);
        return e;
    }

    /// <summary>
    /// The secondary skill is "thrust" for a weapon with no effect and otherwise the effect's name
    /// followed by "_strike", such as "sleep_strike" for the Bow.
    /// </summary>
    static Weapon Weapon(string name, int id, int money, int value, int rank, int dMin, int dMax, int nMin, int nMax, EffectType e) => new Weapon {
        name = name, id = id, sprite = Spr(name), moneyType = money, value = value, minRank = rank, dayMin = dMin, dayMax = dMax, nightMin = nMin,
        nightMax = nMax, strokeAnim = StrokeAnimType.Slash, primary = new WeaponSkill { name = "cut", accuracy = .5f },
        secondary = new WeaponSkill { name = e == EffectType.None ? "thrust" : e.ToString().ToLower() + "_strike", accuracy = .5f, effect = e } };

    static MissionRequireAttr Req(RequireType t, string name, int quantity) => new MissionRequireAttr { type = t, name = name, quantity = quantity };

    // Unity's serializer leaves no field of the scene unset: a reference the scene did not set gets a new
    // object of its type (a child named after the field, under the component's screen if it has one), an
    // array is empty, a string "" and a [Serializable] class a new instance.
    static void Fill(Component c, int depth)
    {
        // Components from other assemblies, such as Unity's Text or Button, are left as they are.
        if (c.GetType().Assembly != game) return;
        // Reads a public GameObject field by name; a missing field gives null.
        GameObject At(string field) => c.GetType().GetField(field)?.GetValue(c) as GameObject;
        var under = At("screen") ?? c.gameObject;
        var fields = new List<FieldInfo>();
        // Collects fields from the component's type and its base types within the game assembly,
        // stopping at the first base type from elsewhere.
        for (var t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        // GameObject fields come first, so a view object already exists when a Text field looks
        // for the view to go into.
        foreach (var f in fields.OrderBy(f => f.FieldType != typeof(GameObject)))
            {
                // Skips what Unity would not serialize: readonly fields, fields marked
                // NonSerialized, and non-public fields without SerializeField.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                object v = f.GetValue(c);
                Type ft = f.FieldType;
                // The new child is named after the field with its first letter in capitals:
                // "rankText" becomes "RankText".
                string name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                if (ft == typeof(string)) { if (v == null) f.SetValue(c, ""); }
                else if (ft.IsArray) { if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (ft == typeof(GameObject)) { if ((GameObject)v == null) f.SetValue(c, Go(name, under)); }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    // A new component is made only for an unset field of a concrete type that is
                    // not a tile object, map layer or Manager, and not deeper than 2: Fill at
                    // depth 0 can create, the new component is filled at 1, then 2, and one made
                    // at depth 2 is filled at 3, where nothing more is created.
                    if ((Component)v != null || ft.IsAbstract || typeof(TileObject).IsAssignableFrom(ft) || typeof(MapLayer).IsAssignableFrom(ft) || ft == typeof(Manager) || depth > 2) continue;
                    // A text goes into its view: quantityText into quantityView (or quantity), rankText into view.
                    var view = ft == typeof(Text) ? At(f.Name.Replace("Text", "View")) ?? At(f.Name.Replace("Text", "")) ?? At("view") : null;
                    var n = Go(name, view ?? under).AddComponent(ft);
                    f.SetValue(c, n);
                    Fill(n, depth + 1);
                }
                else if (v == null && ft.IsClass && ft.Assembly == game && ft.IsDefined(typeof(SerializableAttribute))) f.SetValue(c, Activator.CreateInstance(ft));
            }
    }
}
