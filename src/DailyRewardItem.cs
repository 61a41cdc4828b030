/*
 * Fills one daily reward cell; the day number adds one to the zero-based index, so index 0 shows
 * 1, and isNext chooses BlackWhiteGroup.set over reset.
 */
using MedievalLife;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour {
  public Text dayText;
  public BlackWhiteGroup blackWhite;
  public Reward reward;

  public void build(int i, MissionRewardAttr r, bool isNext) {
    dayText.text = TextLang.get("day") + " " + (i + 1);
    reward.build(r);
    if(isNext) {
      blackWhite.set();
    } else {
      blackWhite.reset();
    }
  }
}
