/*
 * Runtime record for one item, built by ItemsAttrs.get from a prefab's ItemValues. count is the
 * stored stock; for rank-limited items, globalCount also includes placed copies.
 */
using UnityEngine;

public class ItemAttrs {

	public string name;
	public int maxCount = 99;
	public GameObject o;
	public int layer;
	public Sprite spriteUI;
	public Sprite sprite;
	public bool dragDropSprite;
	public RankLimit[] rankLimit;

	public int count;
	public int globalCount;
	public int moneyType;
	public int value;
	public float off;
	public string showName;
	public string analyticsName;
	public string desc;
	public int minRank;
	public int stars;
	public int orderOffset;
	public ItemType type;

	public int dataMode = -1;

	public bool canAdd(int i) {
		// Without rank limits, count is capped at maxCount and may not go negative.
		if(rankLimit == null || rankLimit.Length == 0) {
			return count + i <=  maxCount && !(count + i < 0);
		} else {
			// The last entry's limit is the default, and an earlier entry applies when the rank is
			// in [rank_i, rank_i+1). With ranks 0, 5, 10 and limits 1, 2, 3, rank 7 gets 2 and
			// rank 12 gets 3.
			int limit = rankLimit[rankLimit.Length - 1].limit;
			for(int i2 = 0; i2 < rankLimit.Length - 1; i2++) {
				if(Stars.instance.rank >= rankLimit[i2].rank &&
					Stars.instance.rank < rankLimit[i2 + 1].rank) {
					limit = rankLimit[i2].limit;
				}
			}
			return globalCount + i <= limit && !(globalCount + i < 0);
		}
	}

	public bool add(int i, bool hasStars = true) {
		if(canAdd(i)) {
			count += i;
			globalCount += i;
			// Stars are awarded on any successful add when hasStars is set, whatever the sign of
			// i.
			if(hasStars) {
				Stars.instance.addStars(stars, string.IsNullOrEmpty(analyticsName) ? name : analyticsName);
			}
			return true;
		}
		return false;
	}

	public int getValue() {
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		int result = RemoteConfig.instance.getInt("item_" + an + "_value", value);
		if(moneyType == 1) {
			// Money type 1 prices are multiplied by the category factor and floored: 100 with
			// factor 1.5 gives 150.
			return Mathf.FloorToInt(RemoteConfig.instance.getFloat("category_" + type.ToString() + "_factor", 1) * result);
		}
		return result;
	}

	public float getOff() {
		if(!TutorialManager.isFinish()) {
			return 0;
		}
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		float result = RemoteConfig.instance.getFloat("item_" + an + "_off", off);
		if(moneyType == 1) {
			// Money type 1 adds the category discount to the item's own discount.
			return RemoteConfig.instance.getFloat("category_" + type.ToString() + "_off", 0) + result;
		}
		return result;
	}

}
