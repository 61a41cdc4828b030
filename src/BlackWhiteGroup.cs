using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys every Image below it (set) and gives back their colours (reset).
/// </summary>
public class BlackWhiteGroup : MonoBehaviour
{
	Dictionary<Image, Color> colors = new Dictionary<Image, Color>();

	public void set()
	{
		foreach (Image i in GetComponentsInChildren<Image>(true)) {
			if (colors.ContainsKey(i)) continue;
			Color c = i.color;
			colors[i] = c;
			float g = c.r * 0.3f + c.g * 0.59f + c.b * 0.11f;
			Color grey = new Color(g, g, g);
			grey.a = c.a;
			i.color = grey;
		}
	}

	public void reset()
	{
		foreach (KeyValuePair<Image, Color> c in colors) {
			c.Key.color = c.Value;
		}
		colors.Clear();
	}
}
