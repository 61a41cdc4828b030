/*
 * Runs a turn-based battle screen between the player and an opponent that may be a locally driven
 * monster, a replayed recording or a remote player. Each attack, spell and pass becomes a
 * BattleAction in one queue, and Update applies queued actions one at a time through _doAction,
 * but only while no entity is animating and no turn switch is pending. Turn 1 belongs to the
 * player and turn 2 to the opponent, and setTurn shows or hides the controls or starts the monster
 * coroutine. Static entry points such as startHunt, useSpell and usePowerup reach this component
 * through the instance field set in Awake. Every coroutine is kept in corroutines so that finish
 * can stop them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake overwrites the static instance each time it runs, so the static methods act on whichever
/// component woke last.
/// </summary>
public class MonsterCatchManager : MonoBehaviour
{
    /// <summary>
    /// Real-time seconds that startCorroutine waits before choosing who starts; Time.timeScale is 0
    /// for the whole hunt, so scaled waits would never end.
    /// </summary>
    public float startDelay = 1;

    public GameObject screen;
    public WeaponView weaponView;
    public GameObject attackButtons;
    public BattleEntity player;
    public BattleEntity monster;
    public GameObject endAttackButton;
    public BattleLog log;
    public BattleRate rate;
    public BattleTimeout timeout;
    public BattleSkillView normalSkillView;
    public BattleSkillView specialSkillView;
    public BattlePowerups powerups;

    public GameObject replayView;
    /// <summary>
    /// Seconds of unscaled time Update waits, after a replay reports its end without a new action,
    /// before it calls forceExit.
    /// </summary>
    public float replayTimeout = 5;

    public AudioSource potionSound;
    public AudioSource stopBarSound;

    public float intervalDuration;
    public float effectIntervalDuration;

    /// <summary>
    /// Real-time seconds that showEnd waits after hiding the controls and before showing the result
    /// panel.
    /// </summary>
    public float endIntervalDuration;
    public float endDuration;

    public GameObject win;
    public GameObject loose;
    public GameObject record;
    public Text winText;

    public SoundFade lendMusic;

    /// <summary>
    /// Set in Awake, and every static method depends on it, so none of them can be called before
    /// that.
    /// </summary>
    private static MonsterCatchManager instance;

    /// <summary>
    /// Counts turns for the hunt; it is reset to 0 at each start.
    /// </summary>
    private int turns = 0;
    /// <summary>
    /// The side that opened the battle. It is copied into the recording, and finish only sends
    /// multiplayer records when it is 1.
    /// </summary>
    private int startTurn = 0;
    /// <summary>
    /// 1 while the player acts, 2 while the opponent acts, and 0 before the first setTurn.
    /// </summary>
    private int turn = 0;
    private float fixedTime = 0;
    private string monsterName;
    /// <summary>
    /// Set once the hunt is decided or aborted. After that, Update returns early, player inputs are
    /// refused and a second showEnd is blocked.
    /// </summary>
    private bool end = false;
    private bool started = false;
    private bool isWin = false;
    /// <summary>
    /// Counts losses that had a winner during this component's life. Nothing in this class resets
    /// it, and it gates the need_weapon message at five.
    /// </summary>
    private int loses = 0;

    /// <summary>
    /// Added to both ends of the weapon number range in subAttack. It is 0 at start and 3 after the
    /// boost powerup.
    /// </summary>
    private int powerBoost = 0;

    /// <summary>
    /// Recreated at every start, so actions left over from an earlier hunt are dropped.
    /// </summary>
    private Queue<BattleAction> actions = new Queue<BattleAction>();
    /// <summary>
    /// Holds the spells cast this turn. endTurn replaces it, so each spell can be cast once per
    /// turn.
    /// </summary>
    private Dictionary<string, bool> spellUsed = new Dictionary<string, bool>();
    /// <summary>
    /// Turns left before each monster skill can be picked again, keyed by the effect's name.
    /// totalChance reads it with the indexer, which throws on a missing key, so startCorroutine
    /// must seed every skill of the monster.
    /// </summary>
    private Dictionary<string, int> monsterSpellCooldown = new Dictionary<string, int>();

    private List<IEnumerator> corroutines = new List<IEnumerator>();

    private bool hunting;
    /// <summary>
    /// Filled through getSpecialMonster in startHunt. monsterLife scales the monster's HP,
    /// monsterDamage scales its attack numbers, and monsterPower is passed as skill power.
    /// </summary>
    private bool special = false;
    private string specialName;
    private float monsterPower;
    private float monsterDamage;
    private float monsterLife;

    private bool showAttackButton;
    /// <summary>
    /// Which weapon skill startAttack armed; subAttack copies it before its first yield.
    /// </summary>
    private bool primary;
    private float replayTimeoutT;
    /// <summary>
    /// If set, finish sends it Win or Lose after a hunt that was not a replay.
    /// </summary>
    private GameObject o;

    private BattleEntityInfo playerInfo;
    private BattleEntityInfo monsterInfo;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A bar gap at or above this value counts as a critical hit with the maximum number. Smaller
    /// positive gaps are divided by it, so 0.4 becomes 0.5.
    /// </summary>
    private static float criticalDiff = 0.8f;

    /// <summary>
    /// Drives the battle each frame while the screen is active, and restores the time scale and map
    /// buttons once it has been hidden.
    /// </summary>
    void Update()
    {
        if (screen.activeSelf)
        {
            // Outside replays, the MP bar is copied back to the player data every frame, including
            // after the end.
            if (replay == null) Player.instance.mp = player.mpBar.value;

            if (end)
            {
                return;
            }

            // A replay feeds its recorded actions into the same queue as live input. Each new
            // action resets replayTimeoutT, and once the replay has ended the screen closes after
            // replayTimeout seconds with nothing new.
            if (replay != null)
            {
                BattleReplayAction replayAction = replay.getActual();
                if (replayAction != null)
                {
                    actions.Enqueue(replayAction.action);
                    replayTimeoutT = 0;
                }
                else
                {
                    if (replay.isEnd())
                    {
                        replayTimeoutT += Time.unscaledDeltaTime;
                        if (replayTimeoutT > replayTimeout)
                        {
                            forceExit();
                            return;
                        }
                    }
                }
            }

            // Death is checked before any queued action runs, so nothing more is applied once
            // someone dies. The end flag in _endHunt absorbs repeated calls.
            if (player.isDead() || monster.isDead())
            {
                endHunt();
            }
            else
            {
                // The player's turn timer has run out. An attack in progress is resolved first,
                // and then a pass is queued and sent.
                if (turn == 1 && timeout.timeout())
                {
                    if (isAttacking)
                    {
                        endAttack();
                    }
                    _pass(true);
                }

                // Starts at most one action per frame, and only when no entity is animating and
                // startInterval is not pending, so effects and turn switches play out in queue
                // order.
                if (actions.Count > 0 && !actionLocked() && !waitAction)
                {
                    _doAction(actions.Dequeue());
                }
            }
        }
        else
        {
            // hunting is cleared on the first inactive frame, so the time scale and map buttons
            // are restored once per hunt.
            if (hunting)
            {
                hunting = false;
                Time.timeScale = 1;
                MapScreen.showButtons();
            }
        }
    }

    private BattleReplay replay;
    private BattleReplay recordReplay;

    /// <summary>
    /// Plays a recorded battle through the normal hunt path. A recording whose version is newer
    /// than BattleReplay.version is refused with an update message.
    /// </summary>
    public static void replayHunt(BattleReplay replay)
    {
        if (BattleReplay.version >= replay.v)
        {
            // replay must be set before startHunt, so that startCorroutine takes the first turn
            // from the recording and builds the monster side with the replay flag.
            instance.replay = replay;
            replay.StartReplay();
            MonsterCatchManager.startHunt(replay.player, replay.monster);
        }
        else
        {
            MsgManager.show(TextLang.get("update_app"), null, true);
        }
    }

    /// <summary>
    /// Builds both sides for a hunt against a named monster. The player comes from defaults with no
    /// element, and the monster comes from its attributes with 999999 MP.
    /// </summary>
    public static void startHunt(string monsterName, GameObject o = null)
    {
        MonsterValues m = MonsterAttrs.get(monsterName);
        BattleEntityInfo a = BattleEntityInfo.getDefault();
        a.e = Element.None;
        BattleEntityInfo b = new BattleEntityInfo()
        {
            e = m.element,
            maxHP = m.maxHP,
            maxMP = 999999,
            mp = 999999,
            barSpeedFactor = m.barSpeedFactor,
            isMonster = true,
            monsterName = monsterName
        };
        startHunt(a, b, o);
    }

    /// <summary>
    /// Common entry for every hunt. It freezes game time, loads the special-monster modifiers,
    /// adjusts HP, starts the setup coroutine and shows the screen.
    /// </summary>
    public static void startHunt(BattleEntityInfo a, BattleEntityInfo b, GameObject o = null)
    {
        Time.timeScale = 0;

        // Monster special reset infos
        instance.hunting = true;
        instance.monsterName = b.monsterName;
        instance.specialName = string.Empty;
        instance.monsterPower = 1;
        instance.monsterLife = 1;
        instance.monsterDamage = 1;
        instance.special = false;
        // getSpecialMonster has to assign all four out fields, as out parameters require, so the
        // defaults above are always replaced by its values.
        instance.special = NPCS.instance.getSpecialMonster(b.monsterName, out instance.specialName, out instance.monsterDamage, out instance.monsterPower, out instance.monsterLife);

        print(a.playerName + "," + a.maxHP + "," + a.playerSkin);
        print(b.playerName + "," + b.maxHP + "," + b.playerSkin);

        instance.playerInfo = a;
        instance.monsterInfo = b;

        if (instance.monsterInfo.isMonster)
        {
            instance.monsterInfo.specialName = instance.specialName;
            // HP is scaled and then truncated: maxHP 120 with monsterLife 1.5 gives 180, and with
            // 0.9 gives 108.
            instance.monsterInfo.maxHP = (int)(instance.monsterInfo.maxHP * instance.monsterLife);
        }

        // Multiplayer adds a flat 50 HP to both sides, after the special scaling.
        if (MultiplayerBattleManager.instance.active)
        {
            instance.playerInfo.maxHP = instance.playerInfo.maxHP + HUNT_HP_INCREMENT;
            instance.monsterInfo.maxHP = instance.monsterInfo.maxHP + HUNT_HP_INCREMENT;
        }

        // The setup coroutine runs to its first wait at once, and it chooses the opening turn only
        // after startDelay real seconds.
        instance.start();
        instance.screen.SetActive(true);
        instance.win.SetActive(false);
        instance.loose.SetActive(false);
        instance.record.SetActive(false);
        instance.o = o;

        MapScreen.hideButtons();
    }

    private const int HUNT_HP_INCREMENT = 50;

    /// <summary>
    /// Each coroutine is added to corroutines before it starts so that finish can stop it; the same
    /// pattern is used throughout this class.
    /// </summary>
    public void start()
    {
        corroutines.Add(startCorroutine());
        StartCoroutine(corroutines[corroutines.Count - 1]);
    }

    /// <summary>
    /// Builds the entities and views, resets the per-battle state, starts a new recording, waits
    /// startDelay real seconds and then chooses the opening turn.
    /// </summary>
    private IEnumerator startCorroutine()
    {
        MonsterValues m = MonsterAttrs.get(monsterName);
        Weapon weapon = Globals.weapons.get();

        // Music
        if (isBattleMusic())
        {
            ScreenState.setMusic(lendMusic, 2);
        }
        // Objects
        player.build(playerInfo, monsterInfo.barSpeedFactor, true);
        monster.build(monsterInfo, monsterInfo.barSpeedFactor, replay != null);
        weaponView.Build(weapon);
        attackButtons.SetActive(false);
        powerups.gameObject.SetActive(false);
        log.gameObject.SetActive(false);

        endAttackButton.SetActive(false);
        replayView.SetActive(replay != null);

        rate.start();
        powerups.build();
        timeout.build();

        // Habilities
        setBoost(0);

        // Vars
        isWin = false;
        end = false;
        lastUsedEffect = EffectType.None;
        turns = 0;
        actions = new Queue<BattleAction>();

        // Every hunt, replays included, starts a new recording. finish stores it only for live
        // multiplayer battles that have a winner.
        recordReplay = new BattleReplay();
        recordReplay.StartRecord(playerInfo, monsterInfo);

        spellUsed = new Dictionary<string, bool>();
        monsterSpellCooldown = new Dictionary<string, int>();
        if (m != null)
        {
            foreach (MonsterSkill skill in m.skills)
            {
                // Every skill starts ready, with a cooldown of 0.
                monsterSpellCooldown[skill.effect.ToString()] = 0;
            }
        }
        attackUsed = false;
        monsterAttackUsed = false;
        lockAction = false;
        waitAction = false;

        // WaitForRealSeconds is used because Time.timeScale is 0 here, and scaled waits would
        // stall.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(this.startDelay));

        // Start turn
        if (replay != null)
        {
            startTurn = replay.startTurn;
        }
        else if( m != null)
        {
            // The player starts when a roll in 0..2.5 beats the monster's speed and forceStart is
            // off. With speed 1 that chance is (2.5-1)/2.5 = 0.6; with speed 2.5 or forceStart
            // set, the monster always starts.
            if (Random.Range(0f, 2.5f) > m.speed && !m.forceStart)
            {
                startTurn = 1;
            }
            else
            {
                startTurn = 2;
            }
        }
        else
        {
            print(instance.playerInfo.maxHP + "," + instance.playerInfo.rnd);
            print(instance.monsterInfo.maxHP + "," + instance.monsterInfo.rnd);
            // Without monster values, the side with the smaller maxHP times rnd starts. For
            // example, player 100*0.5=50 against opponent 120*0.6=72 gives turn 1.
            if (instance.playerInfo.maxHP * instance.playerInfo.rnd < instance.monsterInfo.maxHP * instance.monsterInfo.rnd)
            {
                startTurn = 1;
            }
            else
            {
                startTurn = 2;
            }
        }
        recordReplay.startTurn = startTurn;
        // setTurn also grants the opening side its turn MP.
        setTurn(startTurn);
    }

    /// <summary>
    /// Stores the boost and rebuilds both skill views with it; subAttack adds it to the minimum and
    /// the maximum number.
    /// </summary>
    public void setBoost(int b)
    {
        Weapon weapon = Globals.weapons.get();

        powerBoost = b;
        normalSkillView.build(weapon, weapon.primary, powerBoost);
        specialSkillView.build(weapon, weapon.secondary, powerBoost);
    }

    public static bool canUseAttack()
    {
        return !instance.attackUsed;
    }

    private bool attackUsed;
    private bool monsterAttackUsed;
    private bool isAttacking;

    private bool lockAction;
    private bool waitAction;

    /// <summary>
    /// Arms a weapon attack. It is ignored after the end, on turn 2, after this turn's attack, or
    /// while an action is pending or animating. It checks for 1 MP without spending it; _doAction
    /// deducts it later through the action's mp.
    /// </summary>
    public void startAttack(bool primary = false)
    {
        if(end || turn == 2 || attackUsed || lockAction || actionLocked())
        {
            return;
        }
        if (!player.canUseMP(1))
        {
            MsgManager.show(TextLang.get("no_mana"), null, true);
        }
        else
        {
            lockAction = true;
            attackUsed = true;
            this.primary = primary;
            attackButtons.SetActive(false);
            powerups.gameObject.SetActive(false);
            endAttackButton.SetActive(true);

            player.showBars(false);
            monster.showBars(false);
            // Raises the floor of the monster's bar to its maximum times its agility; for example,
            // maximum 1 and agility 0.25 give a floor of 0.25.
            monster.crazybar.minValue = monster.crazybar.maxValue * monster.getAgility();

            isAttacking = true;
        }
    }

    /// <summary>
    /// Only acts while the end-attack button is visible. subAttack hides the button before its
    /// first yield, so repeated taps or a later timeout start no second run.
    /// </summary>
    public void endAttack()
    {
        if (endAttackButton.activeSelf)
        {
            corroutines.Add(subAttack());
            StartCoroutine(corroutines[corroutines.Count - 1]);
        }
    }

    /// <summary>
    /// Turns the two bar positions into an outcome, with barDiff equal to the player bar minus the
    /// monster bar. Equal bars (within 0.001) against an ordinary monster give type 3, using the
    /// monster's current HP as the number. A gap of 0 or less gives type 2, a gap of criticalDiff
    /// or more gives type 1 at the maximum number, and anything between gives type 0.
    /// </summary>
    public IEnumerator subAttack()
    {
        MonsterValues monsterValues = MonsterAttrs.get(monsterName);
        // The local copy keeps the chosen skill fixed across the yields below.
        bool primary = this.primary;
        Weapon weapon = Globals.weapons.get();
        WeaponSkill weaponSkill = primary ? weapon.primary : weapon.secondary;
        float barDiff = player.crazybar.value - monster.crazybar.value;
        int number, type;
        var eType = EffectType.None;
        // Lend monsters, special battles and bosses can never take the equal-bars branch. With no
        // monster values at all, the branch is allowed.
        if (Mathf.Abs(barDiff) < 0.001f && (monsterValues == null || (!monsterValues.isLend() && !special && !monsterValues.boss)))
        {
            barDiff = 1;
            number = monster.hpBar.value;
            type = 3;
        }
        else
        {
            // Lerp clamps barDiff to 0..1, so gaps of 0 or less give the minimum. For example, min
            // 10, max 20, boost 0 and barDiff 0.4 give 14.
            number = Mathf.RoundToInt(Mathf.Lerp(getWeaponMinNumber() + powerBoost, getWeaponMaxNumber() + powerBoost, barDiff));
            if (barDiff <= 0)
            {
                type = 2;
            }
            else if (barDiff >= criticalDiff)
            {
                type = 1;
                number = getWeaponMaxNumber() + powerBoost;
            }
            else
            {
                type = 0;
                // For example, a barDiff of 0.4 becomes 0.5, so only normal hits with a gap above
                // 0.4 can pass the 0.5 effect check below.
                barDiff = barDiff / criticalDiff;
            }

            // The weapon effect needs a good enough bar and then succeeds with a probability equal
            // to the skill's accuracy.
            if (barDiff > 0.5f && UnityEngine.Random.value < weaponSkill.accuracy)
            {
                eType = weaponSkill.effect;
            }
        }
        stopBarSound.Play();
        rate.show(type, barDiff);
        player.crazybar.stop(type);
        monster.crazybar.stop(type);
        endAttackButton.SetActive(false);

        // The frozen bars stay on screen for half a real second before the action is queued.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        action(primary, number, type, eType);
        player.showBars(true);
        monster.showBars(true);

        // The controls return only after both animations finish, and attackUsed still blocks a
        // second attack until endTurn.
        while (monster.isAnim() || player.isAnim())
        {
            yield return null;
        }

        isAttacking = false;
        showActions();
    }

    /// <summary>
    /// Makes the same effect, once-per-turn and mana checks as _useSpell, but without its end, turn
    /// and lock checks.
    /// </summary>
    public static bool canUseSpell(string name)
    {
        Spell spell = Spells.instance.get(name);
        return instance.player.canUseEffect(spell.effect) && !instance.spellUsed.ContainsKey(name) && instance.player.canUseMP(spell.getMana());
    }

    public static void useSpell(string name)
    {
        instance._useSpell(name);
    }

    private bool actionLocked()
    {
        return player.isAnim() || monster.isAnim();
    }

    private void _useSpell(string name)
    {
        Spell spell = Spells.instance.get(name);
        if (end || turn == 2 || !player.canUseEffect(spell.effect) || spellUsed.ContainsKey(name) || lockAction || actionLocked())
        {
            return;
        }
        SpellLevel level = spell.getLevel();
        // Spells that cost no mana skip the MP check.
        if (spell.getMana() > 0 && !player.canUseMP(spell.getMana()))
        {
            MsgManager.show(TextLang.get("no_mana"), null, true);
        }
        else
        {
            lockAction = true;
            TutorialManager.setMsg("SkillUsed");
            // The spell is marked before it resolves, so a second tap in the same turn is refused
            // even if the spell misses.
            spellUsed[name] = true;

            actionMagic(player, monster, Player.instance.getName(), spell.power, spell.getAccuracy(), spell.effect, level.effectLevel, spell.getMana());
        }
    }

    /// <summary>
    /// Queues the player's weapon hit with a mana cost of 1, which _doAction takes from the player
    /// when it applies the action.
    /// </summary>
    public void action(bool primary, int pd, int type, EffectType e)
    {
        Weapon weapon = Globals.weapons.get();
        WeaponSkill weaponSkill = primary ? weapon.primary : weapon.secondary;
        action(player, monster, Player.instance.getName(), pd, type, Globals.weapons.get().strokeAnim, weaponSkill.power, e, weaponSkill.effectLevel, weaponSkill.name, 1);
    }

    private EffectType lastUsedEffect = EffectType.None;

    /// <summary>
    /// Runs the monster's turn. After 2 real seconds it tries up to three actions, each one after
    /// animations stop. The loop ends when monsterSubAttack does nothing or a roll exceeds
    /// actionChance, or, when actionChance is not positive, the total weight recomputed after the
    /// action just taken. A monster with needAttack that has not attacked then gets a forced basic
    /// attack, and the turn is passed unless the battle has ended.
    /// </summary>
    public IEnumerator monsterAttack()
    {
        MonsterValues monsterValues = MonsterAttrs.get(monsterName);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2));

        for (int i = 0; i < 3; ++i)
        {
            while (actionLocked())
            {
                yield return null;
            }

            if (!monsterSubAttack() || UnityEngine.Random.value > (monsterValues.actionChance > 0 ? monsterValues.actionChance : totalChance(new float[monsterValues.skills.Length + 1])))
            {
                break;
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2));
        }

        if (!monsterAttackUsed && monsterValues.needAttack)
        {
            while (actionLocked())
            {
                yield return null;
            }

            monsterSubAttack(true);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2));
        }

        if (!end)
        {
            _pass();
        }
    }

    /// <summary>
    /// Fills chance with one weight per skill, plus a last slot for the basic attack, and returns
    /// their sum, so the array needs skills.Length + 1 entries. For example, skill weights 0.3 and
    /// 0.2 with no attackChance and an AI score of 1 give the attack 0.5 and a total of 1.
    /// </summary>
    private float totalChance(float[] chance)
    {
        MonsterValues monsterValues = MonsterAttrs.get(monsterName);
        float total = 0;
        int j = 0;

        foreach (MonsterSkill skill in monsterValues.skills)
        {
            // A skill weighs zero while it cools down, when its effect is 0, or when the monster
            // cannot use that effect.
            if (monsterSpellCooldown[skill.effect.ToString()] != 0 || skill.effect == 0 || !monster.canUseEffect(skill.effect))
            {
                chance[j] = 0;
            }
            else
            {
                chance[j] = monster.getAI(player, skill.effect) * skill.chance;
            }
            total += chance[j++];
        }

        // The attack weighs zero once it has been used this turn.
        chance[j] = monsterAttackUsed ? 0 : (monster.getAI(player, EffectType.None) * (monsterValues.attackChance > 0 ? monsterValues.attackChance : (1 - total)));
        total += chance[j];

        return total;
    }

    /// <summary>
    /// Chooses and queues one monster action by a weighted roll. It returns false after the end,
    /// when the total weight is under 0.01, or when the roll lands on a skill whose effect is 0.
    /// force always makes it a basic attack.
    /// </summary>
    public bool monsterSubAttack(bool force = false)
    {
        if (end)
        {
            return false;
        }

        MonsterValues monsterValues = MonsterAttrs.get(monsterName);
        int type = 0;

        int number = Mathf.RoundToInt(Mathf.Lerp(getMonsterMinNumber(), getMonsterMaxNumber(), UnityEngine.Random.value));
        float[] chance = new float[monsterValues.skills.Length + 1];

        float total = totalChance(chance);
        if (total < 0.01f)
        {
            return false;
        }

        float attackChance = chance[chance.Length - 1];
        // The attack slot, stored last in chance, is tested first, and then the skills are walked
        // while each weight is subtracted. With attack 0.5, skills 0.3 and 0.2 and r = 0.65, the
        // attack fails, r becomes 0.15 and the first skill is chosen.
        float r = UnityEngine.Random.Range(0f, total);

        if (r < attackChance || force)
        {
            // Player agility lowers the roll, so a more agile player is missed more often: with
            // agility 0.2 and missChance 0.1, any roll below 0.3 misses.
            float p = UnityEngine.Random.value - player.getAgility();
            if (p < monsterValues.missChance)
            {
                type = 2;
            }
            else if (UnityEngine.Random.value < monsterValues.criticalChance)
            {
                type = 1;
                number = getMonsterMaxNumber();
            }
            monsterAttackUsed = true;
            lastUsedEffect = EffectType.None;
            action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), number, type, monsterValues.strokeAnim, 0, EffectType.None, 0, string.Empty, 0);
        }
        else
        {
            MonsterSkill skill = monsterValues.skills[0];
            r -= attackChance;
            // If r is still past every weight, the loop ends on the last skill.
            for (int i = 0, j = monsterValues.skills.Length; i < j; ++i)
            {
                skill = monsterValues.skills[i];
                if (r < chance[i])
                {
                    break;
                }
                else
                {
                    r -= chance[i];
                }
            }

            if (skill.effect == 0)
            {
                return false;
            }

            // Uses the skill's own cooldown when it is positive, otherwise the effect's cooldown
            // plus one; for example, an effect cooldown of 2 stores 3. endTurn lowers the value at
            // each turn switch, and the skill is eligible again at 0.
            monsterSpellCooldown[skill.effect.ToString()] = skill.cooldown > 0 ? skill.cooldown : EffectTypesAttrs.instance.get(skill.effect).cooldown + 1;
            type = 0;
            if (UnityEngine.Random.value > skill.custom.accuracy)
            {
                type = 2;
            }
            lastUsedEffect = skill.effect;

            // Drain skills keep the rolled number and the stroke animation. Other skills deal a pd
            // of 0 and play no stroke.
            if (EffectTypesAttrs.instance.isDrain(skill.effect))
            {
                action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), number, type, monsterValues.strokeAnim, monsterPower, skill.effect, skill.custom, EffectTypesAttrs.instance.get(skill.effect).showName);
            }
            else
            {
                action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), 0, type, StrokeAnimType.None, monsterPower, skill.effect, skill.custom, EffectTypesAttrs.instance.get(skill.effect).showName);
            }
        }
        return true;
    }

    /// <summary>
    /// One roll against accuracy decides the outcome: a roll above it makes the spell type 2.
    /// </summary>
    private void actionMagic(BattleEntity self, BattleEntity opponent, string selfName, int power, float accuracy, EffectType effect, int effectLevel, int mana = 0)
    {
        int type = 0;
        if (UnityEngine.Random.value > accuracy)
        {
            type = 2;
        }
        action(self, opponent, selfName, 0, type, StrokeAnimType.None, power, effect, effectLevel, EffectTypesAttrs.instance.get(effect).showName, mana);
    }

    /// <summary>
    /// The overload for monster skills that carry custom EffectAttrs. power is floored for the
    /// action but given unrounded to the snapshot.
    /// </summary>
    private void action(BattleEntity self, BattleEntity opponent, string selfName, int pd, int type, StrokeAnimType strokeAnim, float power, EffectType effect, EffectAttrs attrs, string effectName, int mana = 0)
    {
        BattleAction action = new BattleAction();
        action.isSelf = self == player;
        action.selfName = selfName;
        action.pd = pd;
        action.type = type;
        action.strokeAnim = strokeAnim;
        action.power = Mathf.FloorToInt(power);
        action.effect = EffectTypesAttrs.instance.getSnapshot(effect, attrs, power);
        action.effectName = effectName;
        action.mp = mana;

        // Type 4 marks a super-effective hit and multiplies damage, poison damage and effect power
        // by 1.5, so damage 10 becomes 15.
        if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e) && opponent.superEffective(action.effect.e))
        {
            action.type = 4;
            action.effect.damage = 1.5f * action.effect.damage;
            action.effect.poisonDamage = 1.5f * action.effect.poisonDamage;
            action.effect.power = 1.5f * action.effect.power;
        }

        actions.Enqueue(action);

        // The action is flipped only after it is queued locally, so the copy sent to the other
        // player sees itself as the opposite side.
        action.isSelf = !action.isSelf;

        //Multiplayer action
        if (MultiplayerBattleManager.instance.active)
        {
            MultiplayerBattleManager.instance.sendActionData(action);
        }

    }

    /// <summary>
    /// Used for player weapons and spells and for the monster's basic attack; the snapshot is built
    /// from an effect level instead of custom attributes.
    /// </summary>
    private void action(BattleEntity self, BattleEntity opponent, string selfName, int pd, int type, StrokeAnimType strokeAnim, int power, EffectType effect, int effectLevel, string effectName, int mana = 0)
    {
        BattleAction action = new BattleAction();
        action.isSelf = self == player;
        action.selfName = selfName;
        action.pd = pd;
        action.type = type;
        action.strokeAnim = strokeAnim;
        action.power = power;
        action.effect = EffectTypesAttrs.instance.getSnapshot(effect, effectLevel, power);
        action.effectName = effectName;
        action.mp = mana;

        if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e) && opponent.superEffective(action.effect.e))
        {
            action.type = 4;
            action.effect.damage = 1.5f * action.effect.damage;
            action.effect.poisonDamage = 1.5f * action.effect.poisonDamage;
            action.effect.power = 1.5f * action.effect.power;
        }

        actions.Enqueue(action);

        action.isSelf = !action.isSelf;

        //Multiplayer action
        if (MultiplayerBattleManager.instance.active)
        {
            MultiplayerBattleManager.instance.sendActionData(action);
        }
    }

    /// <summary>
    /// Applies one dequeued action. Every action, passes and replayed ones included, is recorded
    /// first, and lockAction is released so the next input is accepted. A pass hides the controls
    /// on the player's turn and starts startInterval; any other action spends its MP on the acting
    /// side.
    /// </summary>
    private void _doAction(BattleAction action)
    {
        recordReplay.addAction(action);
        lockAction = false;
        if (action.pass)
        {
            if(turn == 1)
            {
                hideActions();

                if (MultiplayerBattleManager.instance.active)
                {
                    timeout.stop();
                }
            }
            corroutines.Add(startInterval());
            StartCoroutine(corroutines[corroutines.Count - 1]);
        }
        else
        {
            BattleEntity self = action.isSelf ? player : monster;
            BattleEntity opponent = action.isSelf ? monster : player;

            self.useMP(action.mp);

            int n = 0;
            if (action.type == 1)
            {
                // A critical hit multiplies pd by 1.5 and rounds up, so 7 becomes 11.
                action.pd = Mathf.CeilToInt(action.pd * 1.5f);
            }
            // A miss only plays the miss display, and only for effects aimed at the opponent.
            if (action.type == 2)
            {
                if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e))
                {
                    opponent.miss();
                }
            }
            else if (action.type == 3)
            {
                opponent.fatal();
            }
            else
            {
                // Types 0, 1 and 4 land here. The opponent is damaged first, because the amount
                // dealt, n, goes to selfEffect and to the log.
                if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e))
                {
                    print(action.pd);
                    n = opponent.damage(action.pd, action.type, action.effect, action.strokeAnim);
                    opponent.addEffect(action.effect);
                }
                if (EffectTypesAttrs.instance.isSelfEffect(action.effect.e))
                {
                    self.selfEffect(n, action.effect);
                    self.addEffect(action.effect);
                }
            }

            if(action.effect.e != EffectType.None)
            {
                log.show(action.selfName, TextLang.get(action.effectName), action.type, n);
            }
            else
            {
                log.show(action.selfName, string.Empty, action.type, n);
            }
        }
    }

    /// <summary>
    /// Enqueues an action from outside without sending it anywhere; _doAction records it when it is
    /// applied.
    /// </summary>
    public static void doAction(BattleAction action)
    {
        instance.actions.Enqueue(action);
    }

    public void hideActions()
    {
        // Replays never show or hide the controls.
        if (replay != null)
        {
            return;
        }
        attackButtons.SetActive(false);
        powerups.gameObject.SetActive(false);
    }

    public void showActions()
    {
        if (replay != null)
        {
            return;
        }
        attackButtons.SetActive(true);
        // Powerups stay hidden in multiplayer, matching the refusal in usePowerup.
        powerups.gameObject.SetActive(!MultiplayerBattleManager.instance.active);
    }

    /// <summary>
    /// The player's pass is ignored while an action is pending or animating; _doAction releases
    /// lockAction when it applies the pass.
    /// </summary>
    public void pass()
    {
        if (lockAction || actionLocked())
        {
            return;
        }
        lockAction = true;
        _pass();
    }

    /// <summary>
    /// send decides whether the pass also goes to the other player; the automatic pass in setTurn
    /// uses false.
    /// </summary>
    private void _pass(bool send = true)
    {
        BattleAction action = new BattleAction();
        action.pass = true;
        actions.Enqueue(action);

        if (MultiplayerBattleManager.instance.active && send)
        {
            MultiplayerBattleManager.instance.sendActionData(action);
        }
    }

    /// <summary>
    /// Switches the active side and gives it 20% of its maximum MP, rounded up, so a maximum of 33
    /// gives 7. It then opens the player's controls, starts the monster AI, or, when the side's
    /// entity reports it is not its turn, queues an unsent pass.
    /// </summary>
    public void setTurn(int t)
    {
        turn = t;

        monster.setTurn(turn == 2);
        player.setTurn(turn == 1);

        if (turn == 1)
        {
            player.mpBar.value = player.mpBar.value + Mathf.CeilToInt(player.mpBar.maxValue * 0.2f);
        }

        if (turn == 2)
        {
            monster.mpBar.value = monster.mpBar.value + Mathf.CeilToInt(monster.mpBar.maxValue * 0.2f);
        }

        if (turn == 1 && player.isEntityTurn())
        {
            showActions();
            if (MultiplayerBattleManager.instance.active)
            {
                timeout.start();
            }
        }
        else if (turn == 2 && monster.isEntityTurn())
        {
            hideActions();
            if (MultiplayerBattleManager.instance.active)
            {
                timeout.stop();
            }

            // Only a local monster outside replays runs the AI. Otherwise the opponent's actions
            // have to arrive in the queue through doAction or the replay.
            if (monsterInfo.isMonster && replay == null)
            {
                corroutines.Add(monsterAttack());
                StartCoroutine(corroutines[corroutines.Count - 1]);
            }
        }
        else
        {
            if (replay == null)
            {
                _pass(false);
            }
        }
    }

    /// <summary>
    /// Runs after each pass. waitAction keeps Update from starting queued actions until animations
    /// have ended, half a real second has passed, the turn has switched and endTurn has run.
    /// </summary>
    private IEnumerator startInterval()
    {
        waitAction = true;

        while (player.isAnim() || monster.isAnim())
        {
            yield return null;
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));

        if (turn == 1)
        {
            setTurn(2);
        }
        else
        {
            setTurn(1);
        }

        // setTurn runs before endTurn. The monster coroutine started there reads cooldowns and
        // monsterAttackUsed only after its 2-second wait, by which time endTurn has reset them.
        endTurn();
        waitAction = false;
    }

    /// <summary>
    /// Called at every turn switch rather than once per round. Both entities take turn damage and
    /// advance, monster cooldowns drop by one with a floor of 0, and the player's attack and spell
    /// usage resets.
    /// </summary>
    public void endTurn()
    {
        player.damageTurn();
        monster.damageTurn();
        player.nextTurn();
        monster.nextTurn();

        monsterAttackUsed = false;

        // The keys are copied to a list so that the loop does not enumerate the same dictionary it
        // writes to.
        List<string> keys = new List<string>(monsterSpellCooldown.Keys);
        foreach (string key in keys)
        {
            monsterSpellCooldown[key] = Mathf.Max(0, monsterSpellCooldown[key] - 1);
        }

        attackUsed = false;
        spellUsed = new Dictionary<string, bool>();
    }

    /// <summary>
    /// The result is a win only when the player is alive, so if both sides die in the same step the
    /// result is a loss.
    /// </summary>
    public void endHunt()
    {
        _endHunt(!player.isDead());
    }

    /// <summary>
    /// Runs only once per hunt. Setting end at once also makes Update return early from then on.
    /// </summary>
    public void _endHunt(bool win)
    {
        if (end)
        {
            return;
        }

        isWin = win;
        end = true;

        corroutines.Add(showEnd());
        StartCoroutine(corroutines[corroutines.Count - 1]);
    }

    public static void endHunt(bool win)
    {
        instance._endHunt(win);
    }

    public IEnumerator showEnd()
    {
        hideActions();
        player.setTurn(false);
        monster.setTurn(false);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(this.endIntervalDuration));

        MonsterValues monsterValues = MonsterAttrs.get(monsterName);

        // Replays announce the winner by name instead of showing the solo panels.
        if (replay != null)
        {
            win.SetActive(true);
            if (isWin)
            {
                winText.text = playerInfo.playerName + " " + TextLang.get("win");
            }
            else
            {
                winText.text = monsterInfo.playerName + " " + TextLang.get("win");
            }
        }
        else
        {
            if (isWin)
            {
                // A normal monster larger than its size record shows the record panel instead of
                // the win panel, and the won text is not set in that case.
                if (monsterValues != null && !special && !monsterValues.boss && monster.battleMonsterSize.size > monsterValues.sizeRecord)
                {
                    this.record.SetActive(true);
                }
                else
                {
                    win.SetActive(true);
                    winText.text = TextLang.get("won");
                }
            }
            else
            {
                loose.SetActive(true);
            }

        }

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        // finish runs one real second after the panel appears.
        finish(false);
    }

    /// <summary>
    /// Ends the hunt and does nothing unless end is set, which _endHunt and forceExit do first. It
    /// stops the tracked coroutines, restores the time scale, stores and sends multiplayer records,
    /// grants solo rewards or logs analytics, notifies o and closes the screen.
    /// </summary>
    public void finish(bool forced)
    {
        if (!end)
        {
            return;
        }
        foreach (IEnumerator corroutine in corroutines)
        {
            StopCoroutine(corroutine);
        }
        corroutines.Clear();

        MonsterValues m = MonsterAttrs.get(monsterName);
        Weapon weapon = Globals.weapons.get();
        Time.timeScale = 1;

        // A forced exit with both sides alive has no winner, which keeps it out of the records and
        // the loss count.
        bool haveWinner = player.isDead() || monster.isDead();
        if(replay == null && haveWinner && MultiplayerBattleManager.instance.active)
        {
            recordReplay.winner = isWin ? 1 : 2;
            BattleRecordsManager.instance.addRecord(recordReplay);
            // Only the side whose startTurn is 1 sends the record. sendLastBattle always receives
            // the winner's name before the loser's.
            if (startTurn == 1)
            {
                MultiplayerSocial.instance.sendRecordBattle(recordReplay);
                if (MultiplayerBattleManager.instance.battleMode != 0)
                {
                    if (isWin)
                    {
                        MultiplayerSocial.instance.sendLastBattle(MultiplayerBattleManager.instance.battleMode == 2, playerInfo.playerName, monsterInfo.playerName, recordReplay);
                    }
                    else
                    {
                        MultiplayerSocial.instance.sendLastBattle(MultiplayerBattleManager.instance.battleMode == 2, monsterInfo.playerName, playerInfo.playerName, recordReplay);
                    }
                }
            }
        }

        // Multiplayer hands over to MultiplayerBattleManager and skips solo rewards; forced exits,
        // replays and unknown monsters skip them too.
        if (MultiplayerBattleManager.instance.active)
        {
            MultiplayerBattleManager.instance.finish();
        }
        else if (!forced && replay == null && m != null)
        {
            if (isWin)
            {
                if (!special && !m.boss)
                {
                    Analytics.LogEvent("Hunt", "Weapon", m.startValue);
                    Analytics.LogEvent("Hunt", string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName, m.startValue);

                    Analytics.LogEvent("Battle_Monster_Win", m.name, 1);

                    float f = m.dropChance;
                    if (BaitManager.inUse(3) != null)
                    {
                        // A bait in use for slot 3 multiplies the drop chance by its boost.
                        f *= BaitManager.inUse(3).boost;
                    }

                    // The drop count is the integer part of f plus one more with a probability
                    // equal to its fraction: f = 1.3 gives 1, or 2 when the random value is at
                    // most 0.3.
                    int n = Mathf.FloorToInt(f) + (Mathf.FloorToInt(f) + UnityEngine.Random.value <= f ? 1 : 0);

                    if (n > 0)
                    {
                        ItemsAttrs.get(m.drop).add(n, true);
                        NoticeList.instance.noticeItem(m.drop);
                    }

                    // Normal wins add the monster at its battle size.
                    m.add(monster.battleMonsterSize.size);
                    Stars.instance.addStars(m.stars, string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName);
                }
                else
                {
                    if (special)
                    {
                        Analytics.LogEvent("Battle_Boss_Win", specialName, 1);

                        SecurePrefs.instance.disableUpload();
                        SecurePrefs.instance.set("SpecialMonsterColected: " + specialName, 1);
                        SecurePrefs.instance.enableUpload();
                    }
                    if (m.boss)
                    {
                        Analytics.LogEvent("Battle_Boss_Win", m.name, 1);
                    }
                    // Special and boss wins add 1 instead of a battle size.
                    m.add(1);
                }
            }
            else
            {
                if (!special && !m.boss)
                {
                    Analytics.LogEvent("Battle_Monster_Lose", m.name, 1);
                }
                else
                {
                    if (special)
                    {
                        Analytics.LogEvent("Battle_Boss_Lose", specialName, 1);
                    }
                    if (m.boss)
                    {
                        Analytics.LogEvent("Battle_Boss_Lose", m.name, 1);
                    }
                }
            }
        }

        if (replay == null)
        {
            if (isWin)
            {
                if (o != null)
                {
                    o.SendMessage("Win");
                }
            }
            else
            {
                if (o != null)
                {
                    o.SendMessage("Lose");
                }
                if (haveWinner)
                {
                    loses++;
                    SecurePrefs.instance.disableUpload();
                    // The need_weapon message appears after five or more losses, with only one
                    // available weapon and the tutorial finished. After that the stored flag is 1,
                    // so it does not appear again while that flag stays set.
                    if (loses >= 5 && Globals.weapons.countAvailable() == 1 && TutorialManager.isFinish() && SecurePrefs.instance.getInt("need_weapon", 0) == 0)
                    {
                        MsgGoManager.show(TextLang.get("need_weapon"), 3, 1, 1);
                        SecurePrefs.instance.set("need_weapon", 1);
                    }
                    SecurePrefs.instance.enableUpload();
                }
            }
        }
        // replay is cleared, so the next startHunt is a live hunt unless replayHunt sets it again.
        replay = null;
        screen.SetActive(false);

        if (isBattleMusic())
        {
            ScreenState.resetMusic(2);
        }
        MapScreen.showButtons();
    }

    /// <summary>
    /// Closes a running hunt without a result. It marks the hunt ended as a loss and calls finish
    /// with forced set, so showEnd never runs and solo rewards are skipped.
    /// </summary>
    public void forceExit()
    {
        if (!screen.activeSelf)
        {
            return;
        }
        isWin = false;
        end = true;
        finish(true);
    }

    /// <summary>
    /// Returns false when refused: after the end, on turn 2, in multiplayer, or for a potion whose
    /// bar is already full. Types 1 and 2 only log analytics here.
    /// </summary>
    public static bool usePowerup(string name)
    {
        if (instance.end || instance.turn == 2 || MultiplayerBattleManager.instance.active)
        {
            return false;
        }

        PowerupValues powerup = ItemsAttrs.get(name).o.GetComponent<PowerupValues>();

        switch (powerup.type)
        {
            case 0:
                instance.setBoost(3);
                Analytics.LogEvent("Use_Powerup", "Boost", 1);
                break;
            case 1:
                Analytics.LogEvent("Use_Powerup", "Slow", 1);
                break;
            case 2:
                Analytics.LogEvent("Use_Powerup", "Eshaust", 1);
                break;
            case 3:
                if (instance.player.fullHP())
                {
                    return false;
                }
                // Heals 30% of maximum HP, rounded up, so a maximum of 45 heals 14.
                instance.player.cure(Mathf.CeilToInt(instance.player.hpBar.maxValue * 0.3f));
                instance.potionSound.Play();
                Analytics.LogEvent("Use_Powerup", "Life Potion", 1);
                break;
            case 4:
                if (instance.player.fullMP())
                {
                    return false;
                }
                // Restores MP by its full maximum.
                instance.player.restoreMP(instance.player.mpBar.maxValue);
                instance.potionSound.Play();
                Analytics.LogEvent("Use_Powerup", "Mana Potion", 1);
                break;
        }

        return true;
    }

    public static BattleReplay getRecord()
    {
        return instance.recordReplay;
    }

    public static MonsterValues getActualMonster()
    {
        return MonsterAttrs.get(instance.monsterName);
    }

    public int getWeaponMaxNumber()
    {
        Weapon weapon = Globals.weapons.get();
        // Day and night ranges come from the weapon, so the same bar gap gives different numbers
        // depending on the time of day.
        return TimeSystem.isNight() ? weapon.nightMax : weapon.dayMax;
    }

    public int getWeaponMinNumber()
    {
        Weapon weapon = Globals.weapons.get();
        return TimeSystem.isNight() ? weapon.nightMin : weapon.dayMin;
    }

    public int getMonsterMinNumber()
    {
        // Scaled by monsterDamage and truncated: minNumber 7 with a damage factor of 1.5 gives 10.
        return (int)(MonsterAttrs.get(monsterName).minNumber * monsterDamage);
    }

    public int getMonsterMaxNumber()
    {
        return (int)(MonsterAttrs.get(monsterName).maxNumber * monsterDamage);
    }

    /// <summary>
    /// startCorroutine and finish both call this to switch and reset the music. Both results depend
    /// on monsterName and special, which only change in startHunt.
    /// </summary>
    public bool isBattleMusic()
    {
        MonsterValues monsterValues = MonsterAttrs.get(monsterName);
        if (monsterValues != null)
        {
            if (monsterValues.isLend() || special || monsterValues.boss)
            {
                return true;
            }
        }
        return false;
    }
}
