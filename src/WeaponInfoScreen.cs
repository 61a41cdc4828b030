using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon's details: its view, day and night damage and its two skills.
/// </summary>
public class WeaponInfoScreen : MonoBehaviour
{
	public static WeaponInfoScreen instance;
	public GameObject screen;
	public WeaponView weaponView;
	public Text dayText;
	public Text nightText;
	public Text primaryText;
	public Text secondaryText;

	void Awake()
	{
		instance = this;
	}

	public void show(Weapon w)
	{
		screen.SetActive(true);
		weaponView.Build(w);
		dayText.text = w.dayMin + "-" + w.dayMax;
		nightText.text = w.nightMin + "-" + w.nightMax;
		primaryText.text = TextLang.get(w.primary.name);
		secondaryText.text = TextLang.get(w.secondary.name);
	}

	public void hide()
	{
		screen.SetActive(false);
	}
}
