using UnityEngine;

public class Sounds : MonoBehaviour
{
	public AudioSource buySellSucess;
	public AudioSource buySellFailed;

	static Sounds s;

	void Awake()
	{
		s = this;
	}

	public static void PlayBuySellSucess()
	{
		if (s != null && s.buySellSucess != null) s.buySellSucess.Play();
	}

	public static void PlayBuySellFailed()
	{
		if (s != null && s.buySellFailed != null) s.buySellFailed.Play();
	}
}
