using UnityEngine;
using MedievalLife;

public class FreeItem : MonoBehaviour {

  public void press() {
    AdsManager.Show(gameObject);
  }

  /// <summary>
  /// Called by message from the ad manager after the ad is watched; grants 2 coins and shows the
  /// reward screen.
  /// </summary>
  private void Reward() {
    MissionRewardAttr r = new MissionRewardAttr();
    r.coin = true;
    r.value = 2;
    r.process();
    RewardScreen.show(r, TextLang.get("earned"), Color.black, Color.white, null);
  }
}
