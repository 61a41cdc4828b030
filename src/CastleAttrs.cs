/*
 * Keeps the castle definitions behind a static singleton and stores each castle's unlocked flag in
 * SecurePrefs, keyed by array index. Name lookups load the flags first if needed, then fill a
 * shared name cache with star counts on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleAttrs : SaveLoad {

	public CastleValues[] castlesAttrs;
	public static CastleAttrs attrs;
	private static Dictionary<string, CastleValues> castlesHash = new Dictionary<string, CastleValues>();
	private bool loaded;

	/// <summary>
	/// The first lookup of an uncached name adds every castle to the shared hash and computes its
	/// stars, so later lookups are plain dictionary reads.
	/// </summary>
	public static CastleValues get(string name) {
		if (!attrs.loaded) {
			attrs.load();
		}
		if(!castlesHash.ContainsKey(name)) {
			for(int i = 0; i < attrs.castlesAttrs.Length; i++) {
				CastleValues c = attrs.castlesAttrs[i];
				// Castles flagged noStars or priced in money type 2 get 0 stars; the others get
				// Stars.getStars for their price.
				c.stars = c.noStars || c.moneyType == 2 ? 0 : Stars.instance.getStars(c.moneyType, c.value);
				castlesHash.Add(c.name, c);
			}
		}
		return castlesHash[name];
	}

	public static int countAvailables() {
		int n = 0;
		for(int i = 0; i < attrs.castlesAttrs.Length; i++) {
			if(attrs.castlesAttrs[i].avalible) {
				n++;
			}
		}
		return n;
	}

	public static bool allAvailables() {
		return countAvailables() == attrs.castlesAttrs.Length;
	}

	public static CastleValues firstAvail() {
		for(int i = 0; i < attrs.castlesAttrs.Length; i++) {
			if(attrs.castlesAttrs[i].avalible) {
				return attrs.castlesAttrs[i];
			}
		}
		return null;
	}

	void Awake() {
		attrs = this;
	}

	/// <summary>
	/// Skipped until load has run, so unset flags are not written over stored ones. Keys use the
	/// array index, so reordering castlesAttrs remaps saved flags.
	/// </summary>
	public override void save() {
		if(!loaded) {
			return;
		}
		for(int i = 0; i < castlesAttrs.Length; i++) {
			SecurePrefs.instance.set("castle" + i + ".a=", castlesAttrs[i].avalible ? 1 : 0);
		}
	}

	public override void load() {
		loaded = true;
		for(int i = 0; i < castlesAttrs.Length; i++) {
			// Index 0 defaults to available, so a fresh save starts with the first castle
			// unlocked.
			castlesAttrs[i].avalible = (SecurePrefs.instance.getInt("castle" + i + ".a=", i == 0 ? 1 : 0) == 1 ? true : false); 
		}
	}

}
