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

	static RewardScreen r;
	Queue<Action> queue = new Queue<Action>();
	Action callback;

	void Awake()
	{
		r = this;
	}

	public static void show(MissionRewardAttr a, string title = null, Color? titleColor = null, Color? color = null, Action callback = null)
	{
		r.queue.Enqueue(() => {
			r.titleText.text = title ?? TextLang.get("earned");
			r.titleText.color = titleColor ?? Color.black;
			r.background.color = color ?? Color.white;
			r.reward.build(a);
			r.callback = callback;
			r.screen.SetActive(true);
		});
		if (!r.screen.activeSelf) {
			r.queue.Dequeue()();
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
