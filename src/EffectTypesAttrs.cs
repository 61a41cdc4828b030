/*
 * Singleton table of Effect entries keyed by EffectType. The level getters turn a level's power
 * into damage, cure or fractional bonuses by dividing by defaultPower (15). getSnapshot freezes
 * one of these values, times a power multiplier, together with a random turn count. The
 * EffectSnapshot overloads read those frozen fields back by type. Type predicates and display
 * helpers classify effects for battle and UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectTypesAttrs : MonoBehaviour {

	public static EffectTypesAttrs instance;
	public static float defaultPower = 15;

	public Effect[] effects;

	[Space]
	private Dictionary<EffectType, Effect> hash;

	#region initialize

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The lookup hash is built on first call. A type listed twice keeps its later entry, and a
	/// type missing from effects throws KeyNotFoundException.
	/// </summary>
	public Effect get(EffectType e) {
		if(hash == null) {
			hash = new Dictionary<EffectType, Effect>();
			foreach(Effect ef in effects) {
				hash[ef.effect] = ef;
			}
		}
		return hash[e];
	}

	public EffectAttrs get(EffectType e, int level) {
		return get(e).levels[level];
	}

	/// <summary>
	/// Interpolates between this level and the next by t, which Mathf.Lerp clamps to 0..1. The last
	/// level is returned unchanged. Turns are truncated by the int cast: minTurns 2 to 3 at t 0.5
	/// gives 2, and power 10 to 20 at t 0.25 gives 12.5. The damage and poisonDamage fields keep
	/// their defaults in the new object.
	/// </summary>
	public EffectAttrs get(EffectType e, int level, float t) {
		Effect ef = get(e);
		EffectAttrs attr = ef.levels[level];
		if(level >= ef.levels.Length - 1) {
			return attr;
		}
		EffectAttrs nextAttr = ef.levels[level + 1];
		return new EffectAttrs {
			power = Mathf.Lerp(attr.power, nextAttr.power, t),
			accuracy = Mathf.Lerp(attr.accuracy, nextAttr.accuracy, t),
			minTurns = (int)Mathf.Lerp(attr.minTurns, nextAttr.minTurns, t),
			maxTurns = (int)Mathf.Lerp(attr.maxTurns, nextAttr.maxTurns, t)
		};
	}

	#endregion

	#region effects and attributes

	// Attack, damage

	public float getDamage(EffectType e, int level) {
		// Power is scaled by damageFactor and by 10/defaultPower: power 15 with factor 1 gives 10.
		if(isDamage(e)) {
			return get(e, level).power * get(e).damageFactor * 10 / defaultPower;
		}
		return 0;
	}

	public float getPoisonDamage(EffectType e, int level) {
		// Same scaling with poisonFactor. Fire passes both isDamage and isPoisonDamage, so it has
		// both kinds of damage.
		if(isPoisonDamage(e)) {
			return get(e, level).power * get(e).poisonFactor * 10 / defaultPower;
		}
		return 0;
	}

	public float getCure(EffectType e, int level) {
		// Negative levels give 0 without reading the table.
		if(level < 0) {
			return 0;
		}
		if(e == EffectType.Cure) {
			// Cure is power*60/15, so power 15 heals 60. Drain is the fraction power/15, so power
			// 15 gives 1.
			return get(e, level).power * 60 / defaultPower;
		}
		if(e == EffectType.Drain) {
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	public float getDefence(EffectType e, int level) {
		if(e == EffectType.Defence) {
			// Defence, Ice weakness, MagicDefence and Agility return power/defaultPower as a
			// fraction: power 7.5 gives 0.5, which powerToString shows as 50%.
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	public float getWeakness(EffectType e, int level) {
		if(e == EffectType.Ice) {
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	public float getMagicDefence(EffectType e, int level) {
		if(e == EffectType.MagicDefence) {
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	public float getAgility(EffectType e, int level) {
		if(level < 0) {
			return 0;
		}
		if(e == EffectType.Agility) {
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	// Attack, damage

	public float getDamage(EffectSnapshot effect) {
		// The snapshot overloads return the values getSnapshot froze, gated by the same type
		// checks. The single power field is read as cure, defence, weakness, magic defence or
		// agility depending on the snapshot's type.
		if(isDamage(effect.e)) {
			return effect.damage;
		}
		return 0;
	}

	public float getPoisonDamage(EffectSnapshot effect) {
		if(isPoisonDamage(effect.e)) {
			return effect.poisonDamage;
		}
		return 0;
	}

	public float getCure(EffectSnapshot effect) {
		// Cure and Drain both read the same stored power.
		if(effect.e == EffectType.Cure) {
			return effect.power;
		}
		if(effect.e == EffectType.Drain) {
			return effect.power;
		}
		return 0;
	}

	public float getDefence(EffectSnapshot effect) {
		if(effect.e == EffectType.Defence) {
			return effect.power;
		}
		return 0;
	}

	public float getWeakness(EffectSnapshot effect) {
		if(effect.e == EffectType.Ice) {
			return effect.power;
		}
		return 0;
	}

	public float getMagicDefence(EffectSnapshot effect) {
		if(effect.e == EffectType.MagicDefence) {
			return effect.power;
		}
		return 0;
	}

	public float getAgility(EffectSnapshot effect) {
		if(effect.e == EffectType.Agility) {
			return effect.power;
		}
		return 0;
	}

	#endregion

	#region snapshot

	/// <summary>
	/// Each of the five summed power getters returns 0 except for its own type, so power holds just
	/// the one that applies. Int Random.Range excludes its upper bound, so the +1 makes maxTurns
	/// reachable: min 2, max 4 yields 2, 3 or 4. None gets 0 turns.
	/// </summary>
	public EffectSnapshot getSnapshot(EffectType e, int level, float power) {
		return new EffectSnapshot {
			e = e,
			damage = getDamage(e, level) * power,
			poisonDamage = getPoisonDamage(e, level) * power,
			power = (getDefence(e, level) + getMagicDefence(e, level) + getWeakness(e, level) + getAgility(e, level) + getCure(e, level)) * power,
			turns = e != EffectType.None ? UnityEngine.Random.Range(get(e, level).minTurns, get(e, level).maxTurns + 1) : 0,
		};
	}

	/// <summary>
	/// Takes damage, poisonDamage and power from attr as they are, without the defaultPower scaling
	/// of the level overload.
	/// </summary>
	public EffectSnapshot getSnapshot(EffectType e, EffectAttrs attr, float power) {
		return new EffectSnapshot {
			e = e,
			damage = attr.damage * power,
			poisonDamage = attr.poisonDamage * power,
			power = attr.power * power,
			turns = e != EffectType.None ? UnityEngine.Random.Range(attr.minTurns, attr.maxTurns + 1) : 0,
		};
	}

	#endregion

	#region helpers: verify types

	/// <summary>
	/// Drain counts as both a self effect and an opponent effect. Ice counts as both sleep and
	/// weakness. Fire counts as both damage and poison.
	/// </summary>
	public bool isDrain(EffectType e) {
		return e == EffectType.Drain;
	}

	public bool isDamage(EffectType e) {
		return e == EffectType.Fire || e == EffectType.Super ||
				e == EffectType.Water || e == EffectType.Earth;
	}

	public bool isPoisonDamage(EffectType e) {
		return e == EffectType.Fire || e == EffectType.Poison ||
				e == EffectType.Thunder;
	}

	public bool isRepeat(EffectType e) {
		return e == EffectType.Thunder;
	}

	public bool isSleep(EffectType e) {
		return e == EffectType.Sleep || e == EffectType.Ice;
	}

	public bool isSelfEffect(EffectType e) {
		return e == EffectType.Cure || e == EffectType.Defence ||
				e == EffectType.MagicDefence || e == EffectType.Agility ||
				e == EffectType.Drain;
	}

	public bool isOponentEffect(EffectType e) {
		// Also covers None and Normal.
		return e == EffectType.None || e == EffectType.Normal ||
				e == EffectType.Super || e == EffectType.Fire ||
				e == EffectType.Water || e == EffectType.Earth ||
				e == EffectType.Thunder || e == EffectType.Sleep ||
				e == EffectType.Ice || e == EffectType.Poison ||
				e == EffectType.Silence || e == EffectType.Drain;
	}

	public bool isTurns(EffectType e) {
		return e == EffectType.Sleep || e == EffectType.Fire || e == EffectType.Defence ||
				e == EffectType.MagicDefence || e == EffectType.Agility ||
				e == EffectType.Ice || e == EffectType.Poison || e == EffectType.Silence;
	}

	public bool isPhysicalDamage(EffectType e) {
		return e == EffectType.Earth;
	}

	/// <summary>
	/// Same value as getWeakness for Ice, but guards negative levels.
	/// </summary>
	public float getExtraDamage(EffectType e, int level) {
		if(level < 0) {
			return 0;
		}
		if(e == EffectType.Ice) {
			return get(e, level).power / defaultPower;
		}
		return 0;
	}

	public float getGenericDamage(EffectType e, int level) {
		if(level < 0) {
			return 0;
		}
		// Damage is checked first, so Fire reports only its direct damage here; Poison and Thunder
		// use the poison formula.
		if(isDamage(e)) {
			return getDamage(e, level);
		} else if(isPoisonDamage(e)) {
			return getPoisonDamage(e, level);
		}
		return 0;
	}
	
	public float getGenericDefence(EffectType e, int level) {
		if(level < 0) {
			return 0;
		}
		if(e == EffectType.Defence) {
			return getDefence(e, level);
		} else if(e == EffectType.MagicDefence) {
			return getMagicDefence(e, level);
		}
		return 0;
	}

	/// <summary>
	/// Display categories: 1 damage, 2 defence, 3 cure, 4 agility, 5 Ice extra damage. Super, Drain
	/// and the remaining types get 0 and show no power text.
	/// </summary>
	public int getPowerType(EffectType e) {
		if(e == EffectType.Fire || e == EffectType.Poison ||
			e == EffectType.Thunder || e == EffectType.Water ||
			e == EffectType.Earth) {
			return 1;
		} else if(e == EffectType.Defence || e == EffectType.MagicDefence) {
			return 2;
		} else if(e == EffectType.Cure) {
			return 3;
		} else if(e == EffectType.Agility) {
			return 4;
		} else if(e == EffectType.Ice) {
			return 5;
		}
		return 0;
	}

	public string powerToString(EffectType e, int level, int power) {
		// Normal, Damage, Percent, Cure, Percent, Damage
		int type = getPowerType(e);
		// Values are rounded up, and categories 2, 4 and 5 are shown as percentages: a defence
		// fraction of 0.5 with power 1 becomes "50%".
		if(type == 1) {
			return Mathf.CeilToInt(getGenericDamage(e, level) * power) + "";
		} else if(type == 2) {
			return Mathf.CeilToInt(getGenericDefence(e, level) * power * 100) + "%";
		} else if(type == 3) {
			return Mathf.CeilToInt(getCure(e, level) * power) + "";
		} else if(type == 4) {
			return Mathf.CeilToInt(getAgility(e, level) * power * 100) + "%";
		} else if(type == 5) {
			return Mathf.CeilToInt(getExtraDamage(e, level) * power * 100) + "%";
		}
		return string.Empty;
	}

	public string powerName(EffectType e) {
		// Normal, Damage, Percent, Cure, Percent, Damage
		int type = getPowerType(e);
		// Returns a label key for each category code used by powerToString.
		if(type == 1) {
			return "damage";
		} else if(type == 2) {
			return "defence";
		} else if(type == 3) {
			return "cure";
		} else if(type == 4) {
			return "agility";
		} else if(type == 5) {
			return "extra_damage";
		}
		return string.Empty;
	}

	public string turnsName(EffectType e) {
		// Only Thunder is labelled as repeating.
		if(isRepeat(e)) {
			return "repeat";
		}
		return "turns";
	}

	#endregion

	#region helpers: element

	public bool effectStronger(EffectType effect, Element element) {
		// True when the target's element is the one that this effect's element beats, according to
		// ElementsAttrs.elementWeak.
		if(effect == EffectType.None || element == Element.None) {
			return false;
		}
		return ElementsAttrs.instance.elementWeak(this.get(effect).element) == element;
	}

	#endregion
}
