using UnityEngine;

public class Sounds : MonoBehaviour
{
	public AudioSource buySellSucess;
	public AudioSource buySellFailed;

	/// <summary>
	/// Set in Awake; the static methods throw until an instance has woken.
	/// </summary>
	static Sounds s;

	void Awake()
	{
		s = this;
	}

	public static void PlayBuySellSucess()
	{
		s.buySellSucess.Play();
	}

	public static void PlayBuySellFailed()
	{
		s.buySellFailed.Play();
	}
}
