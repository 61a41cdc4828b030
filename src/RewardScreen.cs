using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MedievalLife;

/// <summary>
/// Shows a reward the caller has already granted; rewards shown meanwhile wait their turn, and the
/// callback runs when its reward is closed.
/// </summary>
public class RewardScreen : MonoBehaviour
{
	public GameObject screen;
	public Text titleText;
	public Image background;
	public Reward reward;

	static RewardScreen instance;
	Queue<Action> queue = new Queue<Action>();
	Action callback;

	void Awake()
	{
		instance = this;
	}

	public static void show(MissionRewardAttr a, string title = null, Color? titleColor = null, Color? color = null, Action callback = null)
	{
		instance.queue.Enqueue(() => {
			instance.titleText.text = title ?? TextLang.get("earned");
			instance.titleText.color = titleColor ?? Color.black;
			instance.background.color = color ?? Color.white;
			instance.reward.build(a);
			instance.callback = callback;
			instance.screen.SetActive(true);
		});
		if (!instance.screen.activeSelf) {
			instance.queue.Dequeue()();
		}
	}

	public void hide()
	{
		screen.SetActive(false);
		Action c = callback;
		callback = null;
		if (c != null) {
			c();
		}
		if (queue.Count > 0 && !screen.activeSelf) {
			queue.Dequeue()();
		}
	}
}
