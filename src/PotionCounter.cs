/*
 * Countdown badge for an active bait: build fills BaitManager.useGroup's slot for the bait's group
 * and sets the end time, and Update shows minutes:seconds left until expiry clears that slot and
 * destroys the badge.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PotionCounter : MonoBehaviour {

  public Text timeText;
  public Image image;

  private BaitValues b;
  private DateTime endTime;

  void Update() {
    TimeSpan ts = endTime.Subtract(DateTime.Now);
    timeText.text = ts.Minutes + ":" + ts.Seconds;
    if(ts.TotalSeconds <= 0) {
      BaitManager.useGroup[b.group] = null;
      Destroy(gameObject);
    }
  }

  public void build(string name) {
    b = ItemsAttrs.get(name).o.GetComponent<BaitValues>();
    endTime = DateTime.Now.Add(TimeSpan.FromSeconds(b.duration));
    image.sprite = ItemsAttrs.get(name).spriteUI;
    BaitManager.useGroup[b.group] = b;
  }
}
