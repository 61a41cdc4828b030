/*
 * Defines rarity tiers, indexed from rarity 1, each holding per-rank adjustments. On Awake, every
 * monster's startValue is computed from its tier and rank. get loads saved state before its first
 * lookup and builds a name hash once. Quantities, known flags and size records are saved under
 * index-based keys, and Update posts the collected total to a leaderboard every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Tuning for one rarity tier; ranks is indexed by monster rank, so it needs an entry for every
/// rank used.
/// </summary>
[Serializable]
public class MonsterRarityAttrs {

	public int value;
	public float pullForce;
	public float timeout;
	public int stars;
	public int minNumber = 1;
	public int maxNumber = 2;
	public int resistance = 3;
	public float barSpeedFactor = 1;
	public float effectChance = 0.3f;
	public float missChance = 0.1f;
	public float criticalChance = 0.1f;
	public float prob;
	public Sprite layoutSprite;
	// Monster battle
	public float dropChance;
	public int maxHP;
	public int effectLevel;
	public int power;
	public MonsterRankAttrs[] ranks;
}

/// <summary>
/// Additive rank bonuses within a tier; MonsterAttrs.Awake reads addValue.
/// </summary>
[Serializable]
public class MonsterRankAttrs {

	public int addValue;
	public int addStars;
	public int addMinNumber;
	public int addMaxNumber;
	// Monster battle
	public float addDropChance;
	public int addMaxHP;
}

public class MonsterAttrs : SaveLoad {
	
	public MonsterValues[] monstersAttrs;
	public MonsterRarityAttrs[] monsterRarityAttrs;
	public static MonsterAttrs attrs;
	private static Dictionary<string, MonsterValues> monstersHash;
	private bool loaded;


	/// <summary>
	/// A repeated monster name throws while the hash is built; an unknown name is printed and gives
	/// null.
	/// </summary>
	public static MonsterValues get(string name) {
		if(string.IsNullOrEmpty(name)) {
			return null;
		}
		if(!attrs.loaded) {
			attrs.load();
		}
		if(monstersHash == null) {
			monstersHash = new Dictionary<string, MonsterValues>();
			foreach(MonsterValues m in attrs.monstersAttrs) {
				monstersHash.Add(m.name, m);
			}
		}
		MonsterValues attr = null;
		try {
			attr = monstersHash[name];
		} catch(Exception) {
			print("Monster no Exists: " + name);
		}
		return attr;
	}

	/// <summary>
	/// Returns the tier's base value, not the monster's computed startValue.
	/// </summary>
	public static float getStartValue(string name) {
		return getRarity(MonsterAttrs.get(name).rarity).value;
	}

	public static MonsterRarityAttrs getRarity(int i) {
		// Rarity is 1-based: rarity 1 reads index 0, and rarity 0 is out of range.
		return attrs.monsterRarityAttrs[i - 1];
	}

	public static MonsterRarityAttrs getRarity(string name) {
		return attrs.monsterRarityAttrs[MonsterAttrs.get(name).rarity - 1];
	}

	public static int getProb(string name) {
		// Rarity 6 monsters use their tier's prob, truncated to int; every other monster gets 100.
		if(MonsterAttrs.get(name).isLend()) {
			return (int)getRarity(MonsterAttrs.get(name).rarity).prob;
		}
		return 100;
	}

	public static int countKnows() {
		int n = 0;
		foreach(MonsterValues m in attrs.monstersAttrs) {
			if(m.know) {
				n++;
			}
		}
		return n;
	}

	public static bool allKnows() {
		return countKnows() == attrs.monstersAttrs.Length;
	}

	/// <summary>
	/// Also true when no monster has that rarity.
	/// </summary>
	public static bool allRarity(int i) {
		foreach(MonsterValues m in attrs.monstersAttrs) {
			if(m.rarity == i && !m.know) {
				return false;
			}
		}
		return true;
	}

	public static bool oneOfEach() {
		foreach(MonsterValues m in attrs.monstersAttrs) {
			// Leaves out monsters whose rarity equals the tier count: with 6 tiers, only rarities
			// 1 to 5 must be known and held.
			if(m.rarity < attrs.monsterRarityAttrs.Length) {
				if(!m.know || m.quantity == 0) {
					return false;
				}
			}
		}
		return true;
	}

	public static void removeOneOfEach() {
		foreach(MonsterValues m in attrs.monstersAttrs) {
			if(m.rarity < attrs.monsterRarityAttrs.Length) {
				// sub clamps at 0, so a monster with no stock stays at 0.
				m.sub(1);
			}
		}
	}

	public static MonsterValues getRandomMonster(int minRarity, int maxRarity) {
		List<MonsterValues> list = new List<MonsterValues>();
		foreach(MonsterValues m in attrs.monstersAttrs) {
			if(m.rarity >= minRarity && m.rarity <= maxRarity) {
				list.Add(m);
			}
		}
		// Int Random.Range excludes its upper bound, so each monster in the inclusive rarity range
		// is equally likely.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	void Awake() {
		attrs = this;
		foreach(MonsterValues m in monstersAttrs) {
			// Lerps from this tier's value to the next tier's (the top tier uses itself) by
			// rank/5, then adds the rank and monster bonuses, multiplies by 1.25*awardFactor and
			// floors. Values 100 and 200 at rank 2 give 140; adding 10 gives 150, which becomes
			// 187.
			float t = m.rank / 5f;
			MonsterRarityAttrs rarityAttrs = monsterRarityAttrs[m.rarity - 1];
			MonsterRarityAttrs nextRarityAttrs = monsterRarityAttrs[Mathf.Min(monsterRarityAttrs.Length - 1, m.rarity)];
			MonsterRankAttrs rank = rarityAttrs.ranks[m.rank];
			m.startValue = Mathf.FloorToInt((Mathf.Lerp(rarityAttrs.value, nextRarityAttrs.value, t) + rank.addValue + m.addValue) * 1.25f * m.awardFactor);
			m.value = m.startValue;
		}
	}

	private float iterpolateRank(int rank, float value0, float value1) {
		// A positive value0 is returned as is; otherwise it lerps toward value1 by rank/5, so 0
		// and 10 at rank 3 give 6.
		if(value0 > 0) {
			return value0;
		}
		float t = rank / 5f;
		return Mathf.Lerp(value0, value1, t);
	}

	public override void Update() {
		base.Update();
		SocialController.instance.PostScore((int)SocialController.LeaderBoardID.Id02_Monster, MonsterValues.collected);
	}

	public override void save() {
		if(!loaded) {
			return;
		}
		// Keys are array indexes, so reordering monstersAttrs remaps saved data.
		for(int i = 0; i < monstersAttrs.Length; i++) {
			SecurePrefs.instance.set("M" + i + ".q=", monstersAttrs[i].quantity);
			SecurePrefs.instance.set("M" + i + ".k=", monstersAttrs[i].know ? 1 : 0);
			SecurePrefs.instance.set("M" + i + ".s=", monstersAttrs[i].sizeRecord);
		}
		SecurePrefs.instance.set("MonstersCollected", MonsterValues.collected);
	}

	public override void load() {
		for(int i = 0; i < monstersAttrs.Length; i++) {
			monstersAttrs[i].quantity = SecurePrefs.instance.getInt("M" + i + ".q=", 0);
			monstersAttrs[i].know = (SecurePrefs.instance.getInt("M" + i + ".k=", 0) == 1 ? true : false); 
			monstersAttrs[i].sizeRecord = SecurePrefs.instance.getFloat("M" + i + ".s=", 0);
		}
		MonsterValues.collected = SecurePrefs.instance.getInt("MonstersCollected", 0);
		// Set only after every value has been read.
		loaded = true;
	}

}
