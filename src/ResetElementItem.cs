/*
 * Paid reset of the player's element affinity, priced in money type 1; buy refuses when affinity
 * is already None, otherwise after payment sets None and calls AffinityManager.get.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetElementItem : MonoBehaviour {
  public int value;
  public MoneyView moneyView;

  // Use this for initialization
  void Start() {

  }

  void OnEnable() {
    moneyView.Build(1, value);
  }

  public void buy() {
    if(Player.instance.affinity == Element.None) {
      MsgManager.show(TextLang.get("already_reset"));
      return;
    }
    if(MoneyView.buy(1, value, 0, null, "ResetElement")) {
      Analytics.LogEvent("BuyResetElement");
      Player.instance.affinity = Element.None;
      AffinityManager.instance.get();
    }
  }
}
