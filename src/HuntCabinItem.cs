/*
 * Shows a hunt cabin's hourly rate from its sibling Item's entry: huntSpeed × capacity × 60,
 * truncated, e.g. speed 0.5 and capacity 4 give 120.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuntCabinItem : MonoBehaviour {
  public Text speedText;

  // Use this for initialization
  void Start() {

  }

  void OnEnable() {
    Item i = GetComponent<Item>();
    HuntCabinObject hc = ItemsAttrs.get(i.name).o.GetComponent<HuntCabinObject>();
    speedText.text = (int)(hc.huntSpeed * hc.capacity * 60) + "/" + TextLang.get("hour");
  }
}
