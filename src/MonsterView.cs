using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A monster's picture, name and size record; an unknown monster shows "???".
/// </summary>
public class MonsterView : MonoBehaviour
{
	public Image image;
	public Text nameText;
	public Text sizeText;

	public void Build(string monsterName)
	{
		MonsterValues m = MonsterAttrs.get(monsterName);
		image.sprite = m.sprite;
		nameText.text = m.know ? TextLang.get("Monsters", ',', m.showName) : "???";
		sizeText.text = m.know && m.sizeRecord > 0 ? m.sizeRecord.ToString("0.00") : "???";
	}
}
