/*
 * List entry for a bait item keyed by name into ItemsAttrs. OnEnable fills the optional label and
 * the sprite, Update rewrites the quantity text only when the count changes, and visible hides the
 * entry at zero count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaitUseItem : BaseItem {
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

  public void use() {
    // Both checks must pass before the count drops, so a refused bait costs nothing.
    if(ItemsAttrs.get(name).canAdd(-1) && BaitManager.canUse(name)) {
      ItemsAttrs.get(name).count--;
      BaitManager.use(name);
      MapScreen.selectNone();
    }
  }
}
