/*
 * Plays the buy/sell success and failure clips through static calls routed to the instance that
 * last ran Awake.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
	public AudioSource buySellSucess;
	public AudioSource buySellFailed;

	static Sounds instance;

	void Awake()
	{
		instance = this;
	}

	public static void PlayBuySellSucess()
	{
		instance.buySellSucess.Play();
	}

	public static void PlayBuySellFailed()
	{
		instance.buySellFailed.Play();
	}
}
