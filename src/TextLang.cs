using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game texts by key; a key with no text shows as itself. As a component it holds one key and
/// writes its text into the Text beside it.
/// </summary>
public class TextLang : MonoBehaviour
{
	public static Dictionary<string, string> texts = new Dictionary<string, string>();

	public string key;

	public static string get(string key)
	{
		string s;
		return texts.TryGetValue(key, out s) ? s : key;
	}

	/// <summary>
	/// Text stored under section, separator and key, e.g. "Items,Bait"; else the key's own text.
	/// </summary>
	public static string get(string section, char sep, string key)
	{
		string s;
		return texts.TryGetValue(section + sep + key, out s) ? s : get(key);
	}

	public string get()
	{
		return get(key);
	}

	void OnEnable()
	{
		Text t = GetComponent<Text>();
		if (t != null) {
			t.text = get();
		}
	}
}
