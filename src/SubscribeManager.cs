using System;
using UnityEngine;

/// <summary>
/// Subscriptions that some items need. items[i] lists, comma separated, the items subscription i
/// unlocks. A subscription is a store purchase, and nothing here grants one.
/// </summary>
public class SubscribeManager : MonoBehaviour
{
	public static SubscribeManager instance;
	public GameObject screen;
	public string[] items;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Whether the subscription offer is on screen.
	/// </summary>
	public bool isShow()
	{
		return screen.activeSelf;
	}

	public bool isSubscribe(int id)
	{
		return false;
	}

	public void subscribe(int id)
	{
		ShopController.instance.BuyProductID("subscription");
	}

	public int subscribeID(string name)
	{
		for (int i = 0; i < items.Length; i++) {
			if (Array.IndexOf(items[i].Split(','), name) >= 0) return i;
		}
		return -1;
	}
}
