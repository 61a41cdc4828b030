/*
 * Monster component combining inspector data for hunting, battle and scaling with runtime state
 * that MonsterAttrs fills and saves. collected is a static total shared by all monsters.
 */
using UnityEngine;
using System;

public class MonsterValues : MonoBehaviour {

	public new string name;
	public string showName;
	public int id;
	public Sprite sprite;
	// Common
	[Space]
	public int rarity;
	public int rank;
	public bool night;
	public bool fixedPrice;
	public bool forceStart;
	// Hunt
	[Space]
	public MonsterSection section;
	public int dungeonLevel;
	// Boss
	public bool boss;
	// Encounter Monster only
	public bool aquatic;
	public TileObject tile;
	// Battle
	[Space]
	public Element element;
	public MonsterSkill[] skills;
	[Space]
	public StrokeAnimType strokeAnim;

	[NonSerialized]
	public int startValue;
	[NonSerialized]
	public int value;
	[NonSerialized]
	public int quantity;
	[NonSerialized]
	public float sizeRecord;
	[NonSerialized]
	public bool know;
	// Monster battle only
	[Space]
	public int maxHP;
	public string drop;
	public float dropChance;
	public int stars;
	[NonSerialized]
	public int effectLevel;
	public MonsterSkill primary;
	public MonsterSkill secundary;
	public MonsterSkill tertiary;
	public float attackChance;
	[NonSerialized]
	public float effectChance;
	public float missChance;
	public float criticalChance;
	public float barSpeedFactor;
	[NonSerialized]
	public int power;
	public float speed;
	public bool needAttack;
	public float actionChance;
	public int addValue;
	public int addMinNumber;
	public int addMaxNumber;
	public int addMaxHP;
	public float addDropChance;
	public MonsterClass monsterClass;
	public string overrideDrop;
	public bool forceAttack;
	// Multipliers
	[Space]
	public bool day = true;
	[Space]
	public float minSize = 0.5f;
	[Space]
	public float maxSize = 1;
	public int minNumber = 1;
	public int maxNumber = 2;

	[Space]
	public float damageFactor = 1;
	public float powerFactor = 1;
	public float awardFactor = 1;

	[NonSerialized]
	public static int collected;

	public float getHuntSpeed() {
		// Rarity 3 gives 0.97.
		return (100 - rarity) / 100f;
	}

	public void add(float s) {
		// Adds one monster, refused with a message once quantity reaches the current castle's
		// capacity. It keeps the largest size seen and, unlike add(int), returns no result.
		if(quantity >= Globals.castles.getAttrs().capacity) {
			MsgManager.show(TextLang.get("monster_limit"), null, true);
			return;
		}
		know = true;
		quantity++;
		collected++;
		sizeRecord = Mathf.Max(s, sizeRecord);
	}

	public bool add(int n) {
		// Refused when the total would exceed capacity: at 9 of 10, adding 2 fails, but adding 1
		// succeeds. sizeRecord is not touched.
		if(quantity + n > Globals.castles.getAttrs().capacity) {
			MsgManager.show(TextLang.get("monster_limit"), null, true);
			return false;
		}
		know = true;
		quantity += n;
		collected += n;
		return true;
	}

	public void sub(int n) {
		// Clamps at 0 and leaves collected and know unchanged.
		quantity = Mathf.Max(0, quantity - n);
	}

	public bool isLend() {
		return rarity == 6;
	}
		
}
