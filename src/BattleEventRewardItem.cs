/*
 * Fills one row of a battle-event reward ladder: obtained rows call BlackWhiteGroup.set and others
 * reset, the next row takes nextColor, and the status label shows only for obtained or next rows,
 * with obtained winning when both flags are set.
 */
using UnityEngine;
using UnityEngine.UI;
using MedievalLife;

public class BattleEventRewardItem : MonoBehaviour {
  public Text pointsText;
  public Text pointsStrText;
  public UnityEngine.UI.Text text;
  public Reward reward;
  public Color normalColor;
  public Color nextColor;

  public void build(BattleEventReward er, bool isObtained, bool isNext) {
    if(isObtained) {
      GetComponent<BlackWhiteGroup>().set();
    } else {
      GetComponent<BlackWhiteGroup>().reset();
    }
    Color c = isNext ? nextColor : normalColor;
    pointsStrText.color = c;
    pointsText.color = c;
    text.color = c;
    pointsText.text = er.points.ToString();
    text.gameObject.SetActive(isObtained || isNext);
    text.text = isObtained ? TextLang.get("obtained") : (isNext ? TextLang.get("next") : string.Empty);
    reward.build(er.reward);
  }
}
