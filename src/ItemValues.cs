/*
 * Prefab component with the item defaults read by ItemsAttrs.get; maxCount 0 keeps 99, and minRank
 * 0 gets derived.
 */
using UnityEngine;

public class ItemValues : MonoBehaviour {

	public ItemType type;
	public int layer;
	public Sprite sprite;
	public bool dragDropSprite;
	public int moneyType;
	public bool specialMoney;
	public int value;
	public string showName;
	public string analyticsName;
	public string desc;
	public int minRank;
	public bool stars = true;
	public RankLimit[] rankLimit;
	public int orderOffset;
	public int maxCount;

}
