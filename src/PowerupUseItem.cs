/*
 * Button for a catch powerup: enabled while stock remains and not used; use spends one only if
 * MonsterCatchManager accepts it, and a oneUse powerup stays disabled until build clears used.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupUseItem : MonoBehaviour {
  public string name;
  public GameObject view;
  public Text countText;
  private bool used;

  public void build() {
    used = false;
  }

  void OnEnable() {
    update();
  }

  private void update() {
    countText.text = ItemsAttrs.get(name).count.ToString();
    view.GetComponentInChildren<Button>().interactable = ItemsAttrs.get(name).count > 0 && !used;
  }

  public void use() {
    if(ItemsAttrs.get(name).canAdd(-1) && MonsterCatchManager.usePowerup(name)) {
      ItemsAttrs.get(name).count--;
      used = ItemsAttrs.get(name).o.GetComponent<PowerupValues>().oneUse;
      update();
    }
  }
}
