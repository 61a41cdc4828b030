using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of a battle on screen: its bars, its effects in force and its hit and heal
/// animations.
/// </summary>
public class BattleEntity : MonoBehaviour
{
    public BattleBar hpBar;
    public BattleBar mpBar;
    public CrazyBar crazybar;
    public BattleMonsterSize battleMonsterSize;
    public Text nameText;
    public Image image;
    public GameObject turnView;
    /// <summary>
    /// Real seconds a hit or heal animation lasts; actions wait for it.
    /// </summary>
    public float animDuration = 0.5f;

    private BattleEntityInfo info;
    private bool showMP;
    private float animEnd;
    private bool turn;
    private List<EffectSnapshot> effects = new List<EffectSnapshot>();

    /// <summary>
    /// The mana bar shows only when showMP is set; the bars sweep at barSpeedFactor.
    /// </summary>
    public void build(BattleEntityInfo info, float barSpeedFactor, bool showMP)
    {
        this.info = info;
        this.showMP = showMP;
        effects.Clear();
        animEnd = 0;

        hpBar.maxValue = info.maxHP;
        hpBar.value = info.maxHP;
        mpBar.maxValue = info.maxMP;
        mpBar.value = info.mp;
        crazybar.minValue = 0;
        crazybar.speed = barSpeedFactor;

        if (info.isMonster)
        {
            MonsterValues m = MonsterAttrs.get(info.monsterName);
            nameText.text = string.IsNullOrEmpty(info.specialName) ? TextLang.get("Monsters", ',', m.showName) : info.specialName;
            image.sprite = m.sprite;
            battleMonsterSize.set(Random.Range(m.minSize, m.maxSize));
        }
        else
        {
            nameText.text = info.playerName + " lv" + info.level;
            image.sprite = Skins.instance.get(info.playerSkin).sprite;
            battleMonsterSize.set(1);
        }
        showBars(true);
        setTurn(false);
    }

    public void setTurn(bool turn)
    {
        this.turn = turn;
        turnView.SetActive(turn);
    }

    /// <summary>
    /// Life and mana while true; the attack bar while false.
    /// </summary>
    public void showBars(bool show)
    {
        hpBar.gameObject.SetActive(show);
        mpBar.gameObject.SetActive(show && showMP);
        crazybar.gameObject.SetActive(!show);
    }

    public bool isAnim()
    {
        return Time.realtimeSinceStartup < animEnd;
    }

    private void anim()
    {
        animEnd = Time.realtimeSinceStartup + animDuration;
    }

    public bool isDead()
    {
        return hpBar.value <= 0;
    }

    public bool fullHP()
    {
        return hpBar.value >= hpBar.maxValue;
    }

    public bool fullMP()
    {
        return mpBar.value >= mpBar.maxValue;
    }

    public bool canUseMP(int n)
    {
        return mpBar.value >= n;
    }

    public void useMP(int n)
    {
        mpBar.value -= n;
    }

    public void restoreMP(int n)
    {
        mpBar.value += n;
    }

    public void cure(int n)
    {
        hpBar.value += n;
        anim();
    }

    private bool has(EffectType e)
    {
        return effects.Exists(s => s.e == e);
    }

    private float sum(System.Func<EffectSnapshot, float> f)
    {
        float n = 0;
        foreach (EffectSnapshot s in effects)
        {
            n += f(s);
        }
        return n;
    }

    /// <summary>
    /// Asleep or frozen, the side loses its turn.
    /// </summary>
    public bool isEntityTurn()
    {
        return !effects.Exists(s => EffectTypesAttrs.instance.isSleep(s.e));
    }

    /// <summary>
    /// Silence stops every effect.
    /// </summary>
    public bool canUseEffect(EffectType e)
    {
        return !has(EffectType.Silence);
    }

    /// <summary>
    /// The effect's element beats this side's element.
    /// </summary>
    public bool superEffective(EffectType e)
    {
        return EffectTypesAttrs.instance.effectStronger(e, info.e);
    }

    public float getAgility()
    {
        return sum(s => EffectTypesAttrs.instance.getAgility(s));
    }

    /// <summary>
    /// Weight of a choice for this side against the opponent: no cure at full life, and no
    /// effect that is already in force on its target.
    /// </summary>
    public float getAI(BattleEntity opponent, EffectType e)
    {
        if (e == EffectType.Cure)
        {
            return fullHP() ? 0 : 1;
        }
        BattleEntity target = EffectTypesAttrs.instance.isSelfEffect(e) ? this : opponent;
        return target.has(e) ? 0 : 1;
    }

    /// <summary>
    /// Defence cuts the physical part (the hit and Earth), magic defence the rest, and weakness
    /// (Ice) raises both. Returns the life taken.
    /// </summary>
    public int damage(int pd, int type, EffectSnapshot effect, StrokeAnimType strokeAnim)
    {
        EffectTypesAttrs attrs = EffectTypesAttrs.instance;
        float effectDamage = attrs.getDamage(effect);
        float physical = pd + (attrs.isPhysicalDamage(effect.e) ? effectDamage : 0);
        float magic = attrs.isPhysicalDamage(effect.e) ? 0 : effectDamage;
        float total = physical * Mathf.Max(0, 1 - sum(s => attrs.getDefence(s))) + magic * Mathf.Max(0, 1 - sum(s => attrs.getMagicDefence(s)));
        total *= 1 + sum(s => attrs.getWeakness(s));

        int n = Mathf.Min(Mathf.RoundToInt(total), hpBar.value);
        hpBar.value -= n;
        anim();
        return n;
    }

    public void miss()
    {
        anim();
    }

    public void fatal()
    {
        hpBar.value = 0;
        anim();
    }

    /// <summary>
    /// Only effects that last turns are kept; the same effect again starts over.
    /// </summary>
    public void addEffect(EffectSnapshot effect)
    {
        if (effect.turns > 0 && (EffectTypesAttrs.instance.isTurns(effect.e) || EffectTypesAttrs.instance.isRepeat(effect.e)))
        {
            effects.RemoveAll(s => s.e == effect.e);
            effects.Add(effect);
        }
    }

    /// <summary>
    /// Cure heals its power; Drain heals its power times the life it took (n).
    /// </summary>
    public void selfEffect(int n, EffectSnapshot effect)
    {
        if (effect.e == EffectType.Cure)
        {
            cure(Mathf.RoundToInt(effect.power));
        }
        else if (effect.e == EffectType.Drain)
        {
            cure(Mathf.RoundToInt(n * effect.power));
        }
    }

    /// <summary>
    /// Poison, burn and thunder in force hurt as this side's turn starts.
    /// </summary>
    public void damageTurn()
    {
        if (!turn)
        {
            return;
        }
        int n = Mathf.RoundToInt(sum(s => EffectTypesAttrs.instance.getPoisonDamage(s)));
        if (n > 0)
        {
            hpBar.value -= n;
            anim();
        }
    }

    /// <summary>
    /// Effects count this side's own turns: one is counted as its turn starts, and an effect whose
    /// turns are all counted ends with that turn. So a shield lasts through the opponent's turn, and
    /// a silence through this side's.
    /// </summary>
    public void nextTurn()
    {
        if (!turn)
        {
            effects.RemoveAll(s => s.turns <= 0);
            return;
        }
        for (int i = 0; i < effects.Count; i++)
        {
            EffectSnapshot s = effects[i];
            s.turns--;
            effects[i] = s;
        }
    }
}
