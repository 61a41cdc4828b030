using UnityEngine;
using MedievalLife;

public class FreeItem : MonoBehaviour {

  public void press() {
    AdsManager.Show(gameObject);
  }

  /// <summary>
  /// Grants 2 coins and shows the reward screen; it has no callers in these files.
  /// </summary>
  private void Reward() {
    MissionRewardAttr r = new MissionRewardAttr();
    r.coin = true;
    r.value = 2;
    r.process();
    RewardScreen.show(r, TextLang.get("earned"), Color.black, Color.white, null);
  }
}
