/*
 * Map settings component; isLocked starts true and is not serialized.
 */
using UnityEngine;

public class MapValues : MonoBehaviour {

	public string showName;
	public string analyticsName;
	public int dungeonLevel;
	public int price;
	public int minRank;
	public bool isPVP;

	[System.NonSerialized]
	public bool isLocked = true;

	public int getMinRank() {
		// Remote key map_<analyticsName>_rank, using the object name when analyticsName is empty,
		// can override minRank.
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		return RemoteConfig.instance.getInt("map_" + an + "_rank", minRank);
	}

}
