using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// Path prefix of the battle screen's parts, joined with child paths such as Monster/HP/Text.
    /// </summary>
    const string S = "Canvas/Battle/Screen/";
    MonsterCatchManager B => Find<MonsterCatchManager>("Canvas/Battle");
    /// <summary>
    /// True once either side is dead; Fight and the waits after Attack and Pass end on it.
    /// </summary>
    bool Over => B.player.isDead() || B.monster.isDead();
    // The player's turn, once no hit or heal is playing.
    bool MyTurn => B.attackButtons.activeInHierarchy && !B.player.isAnim() && !B.monster.isAnim();

    // Each new line of the battle log.
    readonly System.Collections.Generic.List<string> logs = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Hides the base Frames with new rather than overriding it, so frames stepped by calls in this
    /// class record the log. The text is read after every single frame so a line shown for one
    /// frame is not missed. It is added only while the log is active and differs from the last
    /// entry, so a line repeated right after itself is kept once, while the same line after another
    /// one is added again.
    /// </summary>
    new void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            base.Frames(1);
            string t = B.log.text.text;
            if (B.log.gameObject.activeInHierarchy && logs.LastOrDefault() != t) logs.Add(t);
        }
    }

    /// <summary>
    /// Checks the condition before each frame, so no frame is stepped when it already holds;
    /// otherwise it fails with "timed out" once max frames (1200 by default) pass without it. A
    /// condition that turns true after the second frame is checked three times and steps two
    /// frames.
    /// </summary>
    void Until(Func<bool> done, int max = 1200)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < max, "timed out");
            Frames(1);
        }
    }

    // Starts the hunt as a click on the map does (with the same random numbers each time), and waits
    // for the player's turn.
    void Hunt(string monster)
    {
        // Seeding before startHunt makes each hunt draw the same random numbers, so exact texts
        // checked afterwards repeat from run to run.
        UnityEngine.Random.InitState(4);
        MonsterCatchManager.startHunt(monster);
        Until(() => MyTurn);
    }

    /// <summary>
    /// Presses and releases the attack with 7 frames between them, lets 20 frames pass, then waits
    /// until no hit or heal is playing and the player has the turn, or a side is dead.
    /// </summary>
    void Attack()
    {
        Press("Canvas/Battle", "startAttack");
        Frames(7);
        Press("Canvas/Battle", "endAttack");
        Frames(20);
        Until(() => MyTurn || Over);
    }

    // Passes, then waits for the player's next turn or the end.
    void Pass()
    {
        // The frame after the press lets it take effect before MyTurn is checked; checked at once,
        // the wait could end on the turn just passed.
        Press("Canvas/Battle", "pass");
        Frames(1);
        Until(() => MyTurn || Over);
    }

    // Attacks and passes until a side falls, then waits for the end screen.
    void Fight()
    {
        // At most 40 rounds before failing with "no end"; the pass is skipped when the attack
        // already ended the battle. The end screen waited for is win, record (a new size record,
        // as the first catch shows) or loose.
        for (int i = 0; !Over; i++)
        {
            Assert.True(i < 40, "no end");
            Attack();
            if (!Over) Pass();
        }
        Until(() => B.win.activeSelf || B.record.activeSelf || B.loose.activeSelf);
    }

    /// <summary>
    /// An effect of the given type lasting 2 turns, with power, damage and poison 0 unless given.
    /// </summary>
    static EffectSnapshot Fx(EffectType e, float power = 0, int turns = 2, float damage = 0, float poison = 0) =>
        new EffectSnapshot { e = e, power = power, turns = turns, damage = damage, poisonDamage = poison };

    [Fact]
    public void HuntAMonsterOnTheMapAndWin()
    {
        ItemsAttrs.get("LuckyPotion").count = 1;
        Press("Managers/Menu", "goDirect", "4,0,0");
        Press("Canvas/Menus/Maps/Maps/Forest", "go");
        Press("Canvas/Map", "selectBaits");
        Frames(1);
        Press("Canvas/Map/BaitsView/Baits/LuckyPotion", "use");
        // Stars before the catch, to check below that it adds at least the monster's stars.
        int stars = Stars.instance.stars;
        TileObject slime = null;
        // Waits for a Slime to spawn; its object's name carries its tile coordinates i and j,
        // which the click path needs.
        Until(() => (slime = UnityEngine.Object.FindObjectsOfType<TileObject>().FirstOrDefault(o => o.name == "Slime")) != null);
        Press("World/Maps/Forest/Objects/Slime@" + slime.i + "," + slime.j, "OnClick");
        // The monster's life shows as soon as the click starts the battle, before the first turn.
        Assert.Equal("30/30", TextAt(S + "Monster/HP/Text"));
        Until(() => MyTurn);
        Fight();

        // The first catch is a size record; the monster goes into the collection with its size.
        Assert.Equal("new_record", TextAt(S + "Record/Text"));
        float size = B.monster.battleMonsterSize.size;
        Until(() => !B.screen.activeSelf);
        var m = MonsterAttrs.get("Slime");
        Assert.Equal((1, size), (m.quantity, m.sizeRecord));
        Assert.InRange(size, m.minSize, m.maxSize);
        Assert.True(Stars.instance.stars >= stars + m.stars);
        // The lucky potion doubles the 0.6 drop chance: at least one drop.
        Assert.InRange(ItemsAttrs.get("Scale").count, 1, 2);
        // Unity's == reports a destroyed object as null, so this checks that the caught slime left
        // the map.
        Assert.True(slime == null);
        Assert.Equal(1f, Time.timeScale);

        // The catch is kept across a restart.
        Restart();
        Assert.Equal(1, MonsterAttrs.get("Slime").quantity);
    }

    [Fact]
    public void CastSpellsInBattle()
    {
        Hunt("Bat");
        // Learned and equipped spells only: Leech is not learned.
        Assert.Null(GameObject.Find(S + "Spells/Leech"));
        Assert.Equal("10/10", TextAt(S + "Player/MP/Text"));
        // Fire beats the Bat's Thunder: 1.5 times the spell's 10 damage.
        Press(S + "Spells/Fireball", "use");
        Frames(1);
        Assert.Equal(" (fire): super_effective 15", TextAt(S + "Log/Text"));
        // Fireball costs 3 mana (10 to 7) and takes 15 of the Bat's 50 life.
        Assert.Equal(("7/10", "35/50"), (TextAt(S + "Player/MP/Text"), TextAt(S + "Monster/HP/Text")));
        // Once a turn each.
        Frames(20);
        Assert.False(Find<Button>(S + "Spells/Fireball").interactable);
        // Presses on the used Fireball do nothing: after Venom the mana is 4, that is 7 minus
        // Venom's 3 alone.
        Press(S + "Spells/Fireball", "use");
        Press(S + "Spells/Venom", "use");
        Frames(1);
        Assert.Equal((" (poison): hit", "4/10"), (TextAt(S + "Log/Text"), TextAt(S + "Player/MP/Text")));
        Frames(20);
        Press(S + "Spells/Drowse", "use");
        Frames(1);
        Assert.Equal(" (sleep): hit", TextAt(S + "Log/Text"));
        Frames(20);
        // Drowse took 3 more, leaving 1, so Shield is refused for want of mana.
        Assert.Equal("1/10", TextAt(S + "Player/MP/Text"));
        Press(S + "Spells/Shield", "use");
        Assert.Equal("no_mana", TextAt("Canvas/Msg/Screen/Text"));
        // As the Bat's turn starts, the burn (15) and the poison (10) hurt; asleep, it passes at once.
        string life = TextAt(S + "Player/HP/Text");
        Press("Canvas/Battle", "pass");
        Frames(1);
        // Right after the pass the burn and poison have not hurt yet.
        Assert.Equal("35/50", TextAt(S + "Monster/HP/Text"));
        Until(() => MyTurn);
        Assert.Equal("10/50", TextAt(S + "Monster/HP/Text"));
        Assert.Equal(life, TextAt(S + "Player/HP/Text"));
    }

    [Fact]
    public void UsePowerupsInBattle()
    {
        foreach (var p in new[] { "Boost", "LifePotion", "ManaPotion" }) ItemsAttrs.get(p).count = 3;
        Hunt("Slime");
        Press(S + "Powerups/Boost", "use");
        // The boost lifts the normal hit from 4-8 (seen at the next battle's start) to 7-11, uses
        // one of three and can't be pressed again this battle.
        Assert.Equal(("7-11", "2"), (TextAt(S + "NormalSkillView/DamageText"), TextAt(S + "Powerups/Boost/View/CountText")));
        Assert.False(Find<Button>(S + "Powerups/Boost/View/Button").interactable);
        // The life potion heals 30%; refused at full life, it is kept. The mana potion fills the mana.
        B.player.hpBar.value = 50;
        Press(S + "Powerups/LifePotion", "use");
        Assert.Equal(("81/100", "2"), (TextAt(S + "Player/HP/Text"), TextAt(S + "Powerups/LifePotion/View/CountText")));
        // The second press goes from 81 to the most, 100, using a second potion; the third, at
        // full life, is refused and the count stays 1.
        Press(S + "Powerups/LifePotion", "use");
        Press(S + "Powerups/LifePotion", "use");
        Assert.Equal(("100/100", "1"), (TextAt(S + "Player/HP/Text"), TextAt(S + "Powerups/LifePotion/View/CountText")));
        // At full mana the mana potion is refused: still 3. Fireball then leaves 7 of 10, which
        // the potion fills back.
        Press(S + "Powerups/ManaPotion", "use");
        Assert.Equal("3", TextAt(S + "Powerups/ManaPotion/View/CountText"));
        Frames(20);
        Press(S + "Spells/Fireball", "use");
        Frames(20);
        Press(S + "Powerups/ManaPotion", "use");
        Assert.Equal(("10/10", "2"), (TextAt(S + "Player/MP/Text"), TextAt(S + "Powerups/ManaPotion/View/CountText")));
        Restart();
        // Used powerups stay used across a restart: one boost, two life potions and one mana
        // potion of three each.
        Assert.Equal((2, 1, 2), (ItemsAttrs.get("Boost").count, ItemsAttrs.get("LifePotion").count, ItemsAttrs.get("ManaPotion").count));

        // The one-use boost is ready again in the next battle.
        Hunt("Slime");
        Assert.Equal("4-8", TextAt(S + "NormalSkillView/DamageText"));
        Assert.True(Find<Button>(S + "Powerups/Boost/View/Button").interactable);
    }

    [Fact]
    public void SpecialMonsterUntilBeaten()
    {
        Hunt("Wolf");
        // The first Wolf hunt brings the special Fenrir, 90 life against the plain Wolf's 45, with
        // its own music.
        Assert.Equal(("Fenrir", "90/90"), (TextAt(S + "Monster/NameText"), TextAt(S + "Monster/HP/Text")));
        Assert.True(B.lendMusic.gameObject.activeSelf);
        // Three life left so the fight ends quickly.
        B.monster.hpBar.value = 3;
        Fight();
        Assert.Equal("won", TextAt(S + "Win/Text"));
        Until(() => !B.screen.activeSelf);
        Assert.False(B.lendMusic.gameObject.activeSelf);
        // The beaten special monster is stored under its own key and also counts as one Wolf
        // caught.
        Assert.Equal(1, SecurePrefs.instance.getInt("SpecialMonsterColected: Fenrir", 0));
        Assert.Equal(1, MonsterAttrs.get("Wolf").quantity);

        Hunt("Wolf");
        Assert.Equal(("Wolf", "45/45"), (TextAt(S + "Monster/NameText"), TextAt(S + "Monster/HP/Text")));
        Assert.False(B.lendMusic.gameObject.activeSelf);
    }

    [Fact]
    public void FiveLossesWithOneWeaponGiveTheWeaponHintOnce()
    {
        // Six losses in a row: with life 1 and only passes, the Slime wins each battle.
        for (int i = 1; i <= 6; i++)
        {
            Hunt("Slime");
            B.player.hpBar.value = 1;
            while (!Over) Pass();
            Until(() => B.loose.activeSelf);
            Until(() => !B.screen.activeSelf);
            // The hint shows after the fifth loss alone; the sixth shows nothing, so it is given
            // once.
            Assert.Equal(i == 5, Find<MsgGoManager>("Canvas/MsgGo").screen.activeSelf);
            if (i == 5)
            {
                Assert.Equal("need_weapon", TextAt("Canvas/MsgGo/Screen/Text"));
                Press("Canvas/MsgGo", "go");
            }
        }
    }

    [Fact]
    public void FatalHitOnlyOnPlainMonsters()
    {
        // Slime comes last because its battle ends with the kill; the others are left with
        // forceExit before the next hunt.
        foreach (var (m, fatal) in new[] { ("Wolf", false), ("Golem", false), ("Dragon", false), ("Slime", true) })
        {
            Hunt(m);
            Press("Canvas/Battle", "startAttack");
            Frames(3);
            // The same bar values at the release give a sure fatal hit on the Slime and a sure
            // miss on the other three.
            B.player.crazybar.value = B.monster.crazybar.value = .5f;
            Press("Canvas/Battle", "endAttack");
            Assert.Equal(fatal ? "fatal 100%" : "miss 0%", TextAt(S + "Rate/Text"));
            Frames(20);
            Assert.Equal(fatal, B.monster.isDead());
            if (!fatal) Press("Canvas/Battle", "forceExit");
        }
    }

    [Fact]
    public void DamageAndEffectRules()
    {
        // Built directly, without a battle: 100 life, 4 of 10 mana, element Thunder, and its own
        // turn.
        var e = B.player;
        e.build(new BattleEntityInfo { playerName = "Ann", maxHP = 100, maxMP = 10, mp = 4, e = Element.Thunder }, 1, true);
        e.setTurn(true);
        // The hit and the effect's damage; defence cuts the hit and Earth, magic defence the rest.
        Assert.Equal(10, e.damage(6, 0, Fx(EffectType.Fire, damage: 4), StrokeAnimType.Slash));
        e.addEffect(Fx(EffectType.Defence, .5f));
        e.addEffect(Fx(EffectType.MagicDefence, .25f, 1));
        // Defence 0.5 halves the hit, 6 to 3, and magic defence 0.25 cuts the fire's 8 to 6.
        Assert.Equal(3 + 6, e.damage(6, 0, Fx(EffectType.Fire, damage: 8), StrokeAnimType.Slash));
        // Against Earth defence halves both: the hit 2 to 1 and the Earth's 8 to 4, 5 in all.
        Assert.Equal(5, e.damage(2, 0, Fx(EffectType.Earth, damage: 8), StrokeAnimType.None));
        // The same effect again starts over instead of adding up; Ice's weakness raises the damage.
        e.addEffect(Fx(EffectType.Defence, .5f, 3));
        e.addEffect(Fx(EffectType.Ice, .5f, 1));
        // Added up, two Defence 0.5 would block all; alone it halves 4 to 2, and Ice's 0.5
        // weakness raises that by half to 3. Life: 100 - 10 - 9 - 5 - 3 = 73.
        Assert.Equal(3, e.damage(4, 0, Fx(EffectType.None), StrokeAnimType.Slash));
        Assert.Equal("73/100", e.hpBar.text.text);
        // Frozen or asleep, the side loses its turn; silenced, it uses no effect.
        Assert.False(e.isEntityTurn());
        Assert.True(e.canUseEffect(EffectType.Cure));
        e.addEffect(Fx(EffectType.Silence, turns: 1));
        e.addEffect(Fx(EffectType.Agility, .3f, 1));
        e.addEffect(Fx(EffectType.Cure, 20));
        Assert.False(e.canUseEffect(EffectType.Cure));
        Assert.Equal(.3f, e.getAgility());
        // Poison hurts and effects count down as the side's own turn starts, not on the other's; an
        // effect whose turns are all counted ends with that turn.
        void Turn(bool own) { e.setTurn(own); e.damageTurn(); e.nextTurn(); }
        e.addEffect(Fx(EffectType.Poison, turns: 1, poison: 5));
        Turn(false);
        Assert.Equal("73/100", e.hpBar.text.text);
        // Its own turn: poison 5 takes 73 to 68, while Ice, Silence and Agility, all of one turn,
        // still hold until the next turn.
        Turn(true);
        Assert.Equal("68/100", e.hpBar.text.text);
        Assert.False(e.isEntityTurn() || e.canUseEffect(EffectType.Cure));
        Turn(false);
        Assert.True(e.isEntityTurn() && e.canUseEffect(EffectType.Cure));
        Assert.Equal(0f, e.getAgility());
        // The second Defence has 3 turns, so it still halves 6 to 3 (life 65).
        Assert.Equal(3, e.damage(6, 0, Fx(EffectType.None), StrokeAnimType.Slash));
        Turn(true);
        Turn(false);
        Turn(true);
        Turn(false);
        // Three own turns have been counted since, so the defence is over and 6 hits in full (life
        // 59).
        Assert.Equal(6, e.damage(6, 0, Fx(EffectType.None), StrokeAnimType.Slash));
        // Cure heals its power, Drain its power times the life taken, up to the most.
        e.selfEffect(0, Fx(EffectType.Cure, 20));
        e.selfEffect(4, Fx(EffectType.Drain, 1.5f));
        Assert.Equal("85/100", e.hpBar.text.text);
        e.selfEffect(0, Fx(EffectType.Cure, 60));
        Assert.True(e.fullHP());
        // Damage is capped at the life left: 500 takes 100.
        Assert.Equal(100, e.damage(500, 0, Fx(EffectType.None), StrokeAnimType.Slash));
        Assert.True(e.isDead());
        // Fire beats Thunder; Water does not; no element is never beaten.
        Assert.True(e.superEffective(EffectType.Fire));
        Assert.False(e.superEffective(EffectType.Water));
        B.monster.build(new BattleEntityInfo { maxHP = 10 }, 1, true);
        Assert.False(B.monster.superEffective(EffectType.Fire));
        // Mana: 4 of 10.
        Assert.False(e.canUseMP(5));
        e.useMP(3);
        Assert.False(e.canUseMP(2));
        e.restoreMP(20);
        Assert.True(e.fullMP());
    }

    [Fact]
    public void AIWeighsNoCureAtFullLifeAndNoEffectInForce()
    {
        var (a, b) = (B.player, B.monster);
        a.build(new BattleEntityInfo { maxHP = 50 }, 1, true);
        b.build(new BattleEntityInfo { maxHP = 50 }, 1, true);
        // At full life a cure weighs 0; an effect not yet on its target weighs 1.
        Assert.Equal(0f, a.getAI(b, EffectType.Cure));
        Assert.Equal(1f, a.getAI(b, EffectType.Poison));
        Assert.Equal(1f, a.getAI(b, EffectType.Defence));
        a.damage(5, 0, Fx(EffectType.None), StrokeAnimType.Slash);
        b.addEffect(Fx(EffectType.Poison, poison: 2));
        a.addEffect(Fx(EffectType.Defence, .5f));
        // Once hurt, cure weighs 1; poison already on b and defence already on a weigh 0; a plain
        // action stays 1.
        Assert.Equal(1f, a.getAI(b, EffectType.Cure));
        Assert.Equal(0f, a.getAI(b, EffectType.Poison));
        Assert.Equal(0f, a.getAI(b, EffectType.Defence));
        Assert.Equal(1f, a.getAI(b, EffectType.None));
    }

    [Fact]
    public void ActionsInfosAndReplaysComeBackFromBytes()
    {
        var a = new BattleAction { isSelf = true, selfName = "Ann", pd = 7, type = 4, strokeAnim = StrokeAnimType.Slash, power = 2,
            effect = Fx(EffectType.Poison, 1.5f, 3, 2, 4), effectName = "poison", mp = 3 };
        // Each value comes back equal after a byte round trip; the info is compared member by
        // member, strictly.
        Assert.Equal(a, BattleAction.deserialize(a.serialize()));
        var p = new BattleEntityInfo { playerName = "Ann", level = 3, playerSkin = 2, e = Element.Earth, maxHP = 170, maxMP = 13, mp = 9, barSpeedFactor = 1.5f, rnd = .25f };
        var q = new BattleEntityInfo { e = Element.Fire, maxHP = 200, isMonster = true, monsterName = "Wolf", specialName = "Fenrir" };
        Assert.Equivalent(p, BattleEntityInfo.deserialize(p.serialize()), true);

        var r = new BattleReplay { startTurn = 2, winner = 1 };
        r.StartRecord(p, q);
        r.addAction(a);
        // The 30 frames between the two actions come back as the duration of 1 checked below, to 3
        // decimals.
        Frames(30);
        r.addAction(new BattleAction { pass = true });
        var back = BattleReplay.deserialize(r.serialize());
        Assert.Equivalent(r, back, true);
        Assert.Equal(1f, back.getDuration(), 3);
        // Played back, each action comes when its time has come.
        back.StartReplay();
        Assert.Equal(a, back.getActual().action);
        Assert.Null(back.getActual());
        Assert.False(back.isEnd());
        Frames(31);
        Assert.True(back.getActual().action.pass);
        Assert.True(back.isEnd());
    }

    // A PvP battle that the opponent (the Play Games stand-in) wins with a fatal hit on its turn.
    void StartPvP()
    {
        // Goes through the message, nickname and affinity screens before the opponent's info
        // arrives.
        Frames(5);
        Press("Canvas/Msg", "hide");
        Type("Canvas/NickScreen/Name", "Me");
        Frames(10);
        Press("Canvas/Affinity/Screen/Fire", "select");
        Frames(10);
        var info = new BattleEntityInfo { playerName = TestPeer.name, level = 2, maxHP = 140, maxMP = 12, mp = 12, rnd = .9f };
        // A message from the peer is one leading byte followed by serialized data; 0 here carries
        // the opponent's info, after which the player's turn is awaited.
        TestPeer.Receive(new byte[] { 0 }.Concat(info.serialize()).ToArray());
        Until(() => MyTurn);
    }

    void LosePvP()
    {
        StartPvP();
        Attack();
        Press("Canvas/Battle", "pass");
        Frames(30);
        // The opponent's action, sent with 2 ahead of it, is the fatal hit the replay log ends
        // with.
        TestPeer.Receive(new byte[] { 2 }.Concat(new BattleAction { selfName = TestPeer.name, type = 3 }.serialize()).ToArray());
        Until(() => !B.screen.activeSelf);
        // The room is left a moment later.
        Frames(5);
    }

    [Fact]
    public void ReplayAPvPBattle()
    {
        Press("Canvas/Menus/Main/Battle", "OnPointerClick");
        LosePvP();
        // Copy of the live battle's log lines, to compare with the replay's.
        var fought = logs.ToList();
        // The record's saved date is what the list shows.
        var date = new DateTime(2020, 5, 17, 14, 30, 0);
        // Saved, the date entry overwritten with a known value as ToBinary text, then loaded
        // again, so the list shows that date.
        BattleRecordsManager.instance.save();
        SecurePrefs.instance.set("b-r0.date", date.ToBinary().ToString());
        BattleRecordsManager.instance.load();
        Press("Canvas/Menus/Main/Records", "OnPointerClick");
        const string R = "Canvas/Records/Screen/List/Record0/";
        // The player shows lv0, the opponent the level 2 sent in its info; Player_B, the winner,
        // is green.
        Assert.Equal(("Me lv0", "Opponent lv2"), (TextAt(R + "Player_A"), TextAt(R + "Player_B")));
        Assert.Equal(Color.green, Find<Text>(R + "Player_B").color);
        // Minutes and seconds, under a minute here.
        Assert.Matches("^0:[0-9]+$", TextAt(R + "DurationText"));
        Assert.Equal(date.ToShortDateString() + " " + date.ToShortTimeString(), TextAt(R + "DateText"));

        // The recorded actions play again in order, the winner is shown, then the screen closes.
        logs.Clear();
        Press("Canvas/Records/Screen/List/Record0", "press");
        Assert.True(B.replayView.activeSelf);
        Until(() => B.win.activeSelf);
        Assert.Equal("Opponent win", TextAt(S + "Win/Text"));
        Assert.Equal(fought, logs);
        Assert.Equal("Opponent: fatal", logs.Last());
        Until(() => !B.screen.activeSelf);

        // A replay of a newer version is refused.
        MonsterCatchManager.replayHunt(new BattleReplay { v = BattleReplay.version + 1 });
        Assert.Equal("update_app", TextAt("Canvas/Msg/Screen/Text"));
        Assert.False(B.screen.activeSelf);
    }

    [Fact]
    public void RecordsKeepTheNewestTenAcrossARestart()
    {
        // Eleven records, P0 to P10, one more than the ten kept.
        for (int i = 0; i <= 10; i++)
        {
            var r = new BattleReplay();
            r.StartRecord(new BattleEntityInfo { playerName = "P" + i }, new BattleEntityInfo { playerName = "Q" });
            BattleRecordsManager.instance.addRecord(r);
        }
        // Names shown, sorted by length then text so P10 follows P9 whatever the list's order.
        string[] Rows()
        {
            Press("Canvas/Menus/Main/Records", "OnPointerClick");
            return Find<BattleRecordsManager>("Canvas/Records").contentArea.GetComponentsInChildren<BattleRecordItem>()
                .Select(x => x.player_A.text).OrderBy(x => x.Length).ThenBy(x => x).ToArray();
        }
        // P0, the oldest, is gone.
        var expected = Enumerable.Range(1, 10).Select(i => "P" + i + " lv0").ToArray();
        Assert.Equal(expected, Rows());
        Restart();
        Assert.Equal(expected, Rows());
    }

    [Fact]
    public void ASkullInTheArenaReplaysItsBattle()
    {
        Frames(10);
        Press("Managers/Menu", "goMapMenu", "Arena");
        TileObject pvp = null;
        Until(() => (pvp = UnityEngine.Object.FindObjectsOfType<TileObject>().FirstOrDefault(o => o.name == "PVP")) != null);
        Press("World/Maps/Arena/Objects/PVP@" + pvp.i + "," + pvp.j, "OnClick");
        LosePvP();
        // After a lost PvP in the Arena a Skull appears on the map, and clicking it plays the
        // battle back.
        TileObject skull = null;
        Until(() => (skull = UnityEngine.Object.FindObjectsOfType<TileObject>().FirstOrDefault(o => o.name == "Skull")) != null);
        Press("World/Maps/Arena/Objects/Skull@" + skull.i + "," + skull.j, "OnClick");
        Assert.True(B.replayView.activeSelf);
        Until(() => B.win.activeSelf);
        Assert.Equal("Opponent win", TextAt(S + "Win/Text"));
    }

    [Fact]
    public void TurnRules()
    {
        Hunt("Golem");
        // Fireball leaves 7 of 10 mana, then the turn goes to the Golem.
        Press(S + "Spells/Fireball", "use");
        Frames(20);
        Press("Canvas/Battle", "pass");
        Until(() => B.monster.turnView.activeSelf);
        // Nothing of the player's goes on the other side's turn.
        Press("Canvas/Battle", "startAttack");
        Press(S + "Spells/Heal", "use");
        Assert.False(MonsterCatchManager.usePowerup("LifePotion"));
        Frames(1);
        Assert.False(B.endAttackButton.activeSelf);
        Assert.Equal("7/10", TextAt(S + "Player/MP/Text"));
        // Each turn gives back a fifth of the most mana.
        Until(() => MyTurn);
        // A fifth of 10 is 2: 7 to 9.
        Assert.Equal("9/10", TextAt(S + "Player/MP/Text"));
        // Silenced, no spell; asleep, the player's turn passes at once.
        B.player.addEffect(Fx(EffectType.Silence, turns: 1));
        B.player.addEffect(Fx(EffectType.Sleep, turns: 1));
        Press(S + "Spells/Heal", "use");
        Frames(1);
        Assert.Equal("9/10", TextAt(S + "Player/MP/Text"));
        Press("Canvas/Battle", "pass");
        Frames(1);
        int turns = 0;
        bool was = false;
        // Counts the Golem's turns by the rising edges of its turn view: 2, since the sleeping
        // player's turn between them passes at once.
        Until(() => { bool t = B.monster.turnView.activeSelf; if (t && !was) turns++; was = t; return MyTurn; });
        Assert.Equal(2, turns);
        Press(S + "Spells/Heal", "use");
        Frames(1);
        Assert.StartsWith(" (cure): ", TextAt(S + "Log/Text"));
    }

    [Fact]
    public void AOneTurnSilenceHoldsThroughTheMonstersTurn()
    {
        Hunt("Wolf");
        // A one-turn Silence put on during the player's turn still holds through the Wolf's turn
        // that follows.
        B.monster.addEffect(Fx(EffectType.Silence, turns: 1));
        Press("Canvas/Battle", "pass");
        Until(() => B.monster.turnView.activeSelf);
        Frames(30);
        Assert.False(B.monster.canUseEffect(EffectType.Poison));
        Until(() => MyTurn);
        // No "Wolf (" line: the Wolf used no skill that turn, and may again afterwards.
        Assert.DoesNotContain(logs, l => l.StartsWith("Wolf ("));
        Assert.True(B.monster.canUseEffect(EffectType.Poison));
    }

    [Fact]
    public void LearnAndEquipASpellWithSkillPoints()
    {
        const string A = "Canvas/Menus/Armory/";
        Press("Managers/Menu", "goDirect", "3,0,0");
        Frames(1);
        // Fireball's next level asks rank 2.
        Press(A + "Spells/Fireball", "showInfo");
        Press(A + "Learn", "OnPointerClick");
        Assert.Equal("need_rank", TextAt("Canvas/Msg/Screen/Text"));
        Press("Canvas/Msg", "hide");
        Assert.Equal(0, Spells.instance.get("Fireball").level);
        // Leech asks a skill point; unlearned, it can't be equipped.
        Press(A + "Spells/Leech", "showInfo");
        Press(A + "Learn", "OnPointerClick");
        Press(A + "Equip", "OnPointerClick");
        // -1 is an unlearned spell's level: without a skill point learning and equipping change
        // nothing.
        Assert.Equal((-1, false), (Spells.instance.get("Leech").level, Spells.instance.get("Leech").equiped));
        // Trades for a skill point in the shop, then returns to the armory, where Learn and Equip
        // act on Leech again.
        Press("Managers/Menu", "goDirect", "2,8,0");
        Press("Canvas/Menus/Shop/Gems/SkillPoints", "trade");
        Press("Managers/Menu", "goDirect", "3,0,0");
        Press(A + "Learn", "OnPointerClick");
        Press(A + "Equip", "OnPointerClick");
        Frames(1);
        Assert.Equal("rank 1", TextAt(A + "Spells/Leech/LevelText"));
        Restart();
        // The point stays spent after the restart, and Leech stays equipped for the next battle.
        Assert.Equal(0, Player.instance.spellPoints);
        Hunt("Bat");
        Assert.NotNull(GameObject.Find(S + "Spells/Leech"));
    }

    [Fact]
    public void AMonsterUsesItsSkillsButCuresOnlyWhenHurt()
    {
        Hunt("Dragon");
        // Raised life so four passes can't end the battle.
        B.player.hpBar.maxValue = 1000;
        B.player.hpBar.value = 1000;
        for (int i = 0; i < 4; i++) Pass();
        Assert.Contains(logs, l => l.StartsWith("Dragon (fire)"));
        Assert.DoesNotContain(logs, l => l.Contains("(cure)"));
        B.monster.hpBar.value = 50;
        // With its life at 50, the Dragon cures within at most 8 more passes.
        for (int i = 0; i < 8 && !logs.Any(l => l.Contains("(cure)")); i++) Pass();
        Assert.Contains(logs, l => l.StartsWith("Dragon (cure)"));
    }
}
