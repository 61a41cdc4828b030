/*
 * Builds ItemAttrs on demand from prefabs under Resources Objects/Objects and caches them by name.
 * Each lookup reloads the item's count from SecurePrefs if the storage mode has changed since its
 * last load. For rank-limited items, copies tallied across the stored lists are added to the
 * count. save writes counts for every cached item, but only after load has been called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsAttrs : SaveLoad {

	public static ItemsAttrs attrs;
	private static Dictionary<string, ItemAttrs> itemsHash = new Dictionary<string, ItemAttrs>();
	private bool loaded;

	// about counting
	private static int dataMode = -1;
	private static Dictionary<string, int> itemCount;

	public static ItemAttrs get(string name) {
		if(string.IsNullOrEmpty(name)) {
			return null;
		}
		if(!itemsHash.ContainsKey(name)) {
			// The path uses the trimmed name while the cache uses the name as given. A missing
			// prefab falls back to EmptyTile, whose data is then stored under the requested name.
			GameObject prefab = Resources.Load("Objects/Objects/" + name.Trim()) as GameObject;
			if(prefab == null) {
				prefab = Resources.Load("Objects/Objects/EmptyTile") as GameObject;
			}
			ItemAttrs item = new ItemAttrs();

			ItemValues attr = prefab.GetComponent<ItemValues>();

			item.o = prefab;
			item.name = name;
			item.desc = attr.desc;
			// Money type 0 prices are scaled by Values.itemValueFactor and truncated to int.
			item.value = attr.moneyType == 0 ? (int)(attr.value * Values.instance.itemValueFactor) : attr.value;
			item.moneyType = attr.moneyType;
			item.showName = attr.showName;
			item.analyticsName = attr.analyticsName;
			item.spriteUI = attr.sprite;
			item.sprite = null;
			item.layer = attr.layer;
			item.type = attr.type;
			item.minRank = attr.minRank;
			if(item.minRank == 0) {
				if(attr.moneyType == 0) {
					// Money type 0: value 10000 gives floor(100*0.18)-4 = 14, while value 100
					// gives -3. Money type 2 uses floor(sqrt)-4, so 100 gives 6. Other money types
					// keep 0.
					item.minRank = Mathf.FloorToInt(Mathf.Sqrt(item.value) * 0.18f) - 4;
				} else if(attr.moneyType == 2) {
					item.minRank = Mathf.FloorToInt(Mathf.Sqrt(item.value)) - 4;
				}
			}
			item.rankLimit = attr.rankLimit;
			// 0 stars when the prefab disables stars or the item is priced in money type 2.
			item.stars = attr.stars && attr.moneyType != 2 ? Stars.instance.getStars(item.moneyType, item.value) : 0;
			item.orderOffset = attr.orderOffset;

			if(item.o.GetComponent<TileObject>() != null) {
				// Takes the world sprite from the first rotation's child SpriteRenderer, including
				// inactive children. spriteUI falls back to it, then to a Dragon prefab's own
				// renderer.
				SpriteRenderer spriteRenderer = item.o.GetComponent<TileObject>().rotations[0].o.
										GetComponentInChildren<SpriteRenderer>(true);
				if(spriteRenderer != null) {
					item.sprite = spriteRenderer.sprite;
				}
			}
			if(item.spriteUI == null) {
				item.spriteUI = item.sprite;
			}
			if(item.spriteUI == null && item.o.GetComponent<Dragon>() != null) {
				item.spriteUI = item.o.GetComponentInChildren<SpriteRenderer>().sprite;
			}
			item.dragDropSprite = attr.dragDropSprite;
			if(attr.maxCount > 0) {
				item.maxCount = attr.maxCount;
			}

			itemsHash.Add(name, item);
		}

		// Runs on cached items too, so counts follow mode switches.
		loadItem(itemsHash[name]);

		return itemsHash[name];
	}

	void Awake() {
		attrs = this;
	}

	public static bool anyItem(string[] names) {
		foreach(string item in names) {
			if(get(item).count > 0) {
				return true;
			}
		}
		return false;
	}

	private static void loadItem(ItemAttrs i) {
		// we have to call a load for this attribute if not done yet 
		// because it could be changed between the last load and the current save
		int newMode = SecurePrefs.instance.isNormalMode() ? 1 : 0;
		if(newMode != i.dataMode) {
			SecurePrefs.instance.disableUpload();
			i.count = Mathf.Max(0, SecurePrefs.instance.getInt("items" + i.name + ".c=", 0));
			if(i.rankLimit == null || i.rankLimit.Length == 0) {
				i.globalCount = i.count;
			} else {
				i.globalCount = i.count + countItems(i.name);
			}
			SecurePrefs.instance.enableUpload();
			i.dataMode = newMode;
		}
	}

	private static int countItems(string name) {
		// The tally is cached in static fields and rebuilt only when the mode changes. Each list's
		// entry names are counted: lists holding A,A and A,B give A 3 and B 1.
		int newMode = SecurePrefs.instance.isNormalMode() ? 1 : 0;
		if(newMode != dataMode) {
			itemCount = new Dictionary<string, int>();
			List<string> prefNames = DataProcess.instance.getPreNames();
			foreach(string prefName in prefNames) {
				int n = SecurePrefs.instance.getInt(prefName + ".n=", 0);
				for(int i = 0; i < n; i++) {
					string itemName = SecurePrefs.instance.getString(prefName + "," + i + ".name=", string.Empty);
					if(itemCount.ContainsKey(itemName)) {
						itemCount[itemName]++;
					} else {
						itemCount[itemName] = 1;
					}
				}
			}
			dataMode = newMode;
		}
		if(itemCount.ContainsKey(name)) {
			return itemCount[name];
		}
		return 0;
	}

	public override void save() {
		if(!loaded) {
			return;
		}
		// Reloading first keeps a count read in the other mode from being written back in this
		// mode.
		SecurePrefs.instance.disableUpload();
		foreach(KeyValuePair<string, ItemAttrs> entry in itemsHash) {
			loadItem(entry.Value);
			SecurePrefs.instance.set("items" + entry.Value.name + ".c=", entry.Value.count);
		}
		SecurePrefs.instance.enableUpload();
	}

	/// <summary>
	/// Only enables saving; counts are read lazily per item.
	/// </summary>
	public override void load() {
		loaded = true;
	}

}
