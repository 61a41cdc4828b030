/*
 * Trades money type 1 for skill points: OnEnable shows price and points and sets lastPoints to -1
 * so Update redraws the player's spellPoints count, hidden at zero; later Update redraws only when
 * that count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPointsItem : MonoBehaviour {
  public int value;
  public int points;
  public Text pointsText;
  public MoneyView moneyView;
  public GameObject quantityView;
  public Text quantityText;
  private int lastPoints = 0;

  void Update() {
    if(lastPoints != Player.instance.spellPoints) {
      quantityView.SetActive(Player.instance.spellPoints>0);
      quantityText.text = Player.instance.spellPoints.ToString();
      lastPoints = Player.instance.spellPoints;
    }
  }

  void OnEnable() {
    moneyView.Build(1, value);
    pointsText.text = points.ToString();
    lastPoints = -1;
  }

  public void trade() {
    if(MoneyView.buy(1, value, 0, null, "SkillPoints")) {
      Analytics.LogEvent("BuySkillPoints");
      Player.instance.addSkillPoints(points);
    }
  }
}
