/*
 * The price and discount of a skin can be replaced by RemoteConfig keys built from analyticsName,
 * or from name when that is empty, such as "skin_<name>_value". No discount applies before the
 * tutorial ends.
 */
using System;
using UnityEngine;

[Serializable]
public class Skin
{
	public string name;
	public int id;
	public Sprite sprite;
	public int moneyType;
	public int value;
	public float off;
	public string analyticsName;

	[NonSerialized]
	public bool available;

	public int getValue()
	{
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		return RemoteConfig.instance.getInt("skin_" + an + "_value", value);
	}

	public float getOff()
	{
		if (!TutorialManager.isFinish()) {
			return 0;
		}
		string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
		return RemoteConfig.instance.getFloat("skin_" + an + "_off", off);
	}
}
