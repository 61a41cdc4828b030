using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a balance change ("+50", "-20") for a moment, at from when given.
/// </summary>
public class ValueChangeAnim : MonoBehaviour
{
	public Text text;
	public float duration = 1;

	float hideTime;

	void Update()
	{
		if (text.gameObject.activeSelf && Time.unscaledTime >= hideTime) {
			text.gameObject.SetActive(false);
		}
	}

	public void Animate(int value, Transform from)
	{
		if (from != null) {
			text.transform.position = from.position;
		}
		text.text = (value > 0 ? "+" : string.Empty) + Money.getFormated(value);
		hideTime = Time.unscaledTime + duration;
		text.gameObject.SetActive(true);
	}
}
