using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stars a thing gives; hidden when it gives none.
/// </summary>
public class StarsView : MonoBehaviour
{
	public Text text;

	public void Build(int stars)
	{
		text.text = stars.ToString();
		gameObject.SetActive(stars > 0);
	}
}
