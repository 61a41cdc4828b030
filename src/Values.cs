/*
 * Singleton for money and star colours, plus itemValueFactor, which scales money type 0 item
 * prices.
 */
using UnityEngine;

public class Values : MonoBehaviour {

	public static Values instance;
	public Color moneyColor;
	public Color specialMoneyColor;
	public Color starsColor;
	public float itemValueFactor;

	/// <summary>
	/// Awake this instance
	/// </summary>
	void Awake() {
		instance = this;
	}
}
