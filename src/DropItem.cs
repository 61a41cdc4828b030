/*
 * Read-only entry for a dropped item: OnEnable sets the optional label and the sprite from
 * ItemsAttrs, Update rewrites the quantity text only when the count changes, and visible hides it
 * at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropItem : BaseItem {
  public Text nameText;
  public Image image;
  public Text quantityText;
  private int lastQuantity = -1;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    ItemAttrs item = ItemsAttrs.get(name);
    if(lastQuantity != item.count) {
      quantityText.text = item.count.ToString();
      lastQuantity = item.count;
    }
  }

  void OnEnable() {
    if(nameText != null) {
      nameText.text = TextLang.get(ItemsAttrs.get(name).showName);
    }
    image.sprite = ItemsAttrs.get(name).spriteUI;
  }

  public override bool visible() {
    ItemAttrs item = ItemsAttrs.get(name);
    return item.count > 0;
  }
}
