/*
 * Per-castle data component; price and discount can be overridden by remote config keys built from
 * analyticsName, or from name when analyticsName is empty.
 */
using UnityEngine;

public class CastleValues : MonoBehaviour {

	public string name;
	public int id;
	public Sprite sprite;
	public int moneyType;
	public int value;
	public float off;
	public int floors;
	public int capacity;
	public int minRank;
	public string showName;
	public string analyticsName;
	public Vector2 originOffset;
	public bool noStars;

	// -- loaded by manager
	[System.NonSerialized]
	public bool avalible;
	[System.NonSerialized]
	public int stars;

	public int getValue() {
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		return RemoteConfig.instance.getInt("castle_" + an + "_value", value);
	}

	public float getOff() {
		// The discount stays 0 until the tutorial finishes; for example, name Keep with no
		// analyticsName reads key castle_Keep_off.
		if(!TutorialManager.isFinish()) {
			return 0;
		}
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		return RemoteConfig.instance.getFloat("castle_" + an + "_off", off);
	}

}
