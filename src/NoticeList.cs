/*
 * Each noticeItem call adds an active copy of baseItem under view, showing the item's UI sprite
 * and its name from the "Items" texts, and records when it ends. Update then destroys copies from
 * the front of the queue once their time has passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short notices of items received (e.g. battle drops), each shown for duration real seconds.
/// </summary>
public class NoticeList : MonoBehaviour
{
	public static NoticeList instance;
	public GameObject baseItem;
	public Transform view;
	public float duration = 3;

	Queue<GameObject> items = new Queue<GameObject>();
	Queue<float> times = new Queue<float>();

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Items and times are enqueued in pairs, so each Dequeue of one matches the other.
		// Unscaled time keeps notices expiring while timeScale is 0.
		while (times.Count > 0 && Time.unscaledTime >= times.Peek()) {
			times.Dequeue();
			Destroy(items.Dequeue());
		}
	}

	public void noticeItem(string name)
	{
		ItemAttrs item = ItemsAttrs.get(name);
		GameObject o = Instantiate(baseItem, view);
		o.transform.GetComponentInChildren<Image>(true).sprite = item.spriteUI;
		o.transform.GetComponentInChildren<Text>(true).text = TextLang.get("Items", ',', item.showName);
		o.SetActive(true);
		items.Enqueue(o);
		times.Enqueue(Time.unscaledTime + duration);
	}
}
