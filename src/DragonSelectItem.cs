/*
 * Entry for placing dragons, keyed by name into ItemsAttrs, into the current castle's dragonport.
 * The item count drives Update: on each count change it rewrites the quantity, shows the add
 * button only while count is above zero, and shows remove only when the dragonport already holds
 * this dragon. add and remove do nothing without a dragonport, and visible keeps the entry listed
 * while the count is above zero or a dragon is placed.
 */
using UnityEngine;
using UnityEngine.UI;
using MedievalLife;

public class DragonSelectItem : BaseItem {
  public Text nameText;
  public Image image;
  public GameObject selectedView;
  public Text quantityText;
  public GameObject quantityView;
  public GameObject addButton;
  public GameObject removeButton;
  public Color selectColor;

  private Material m;
  private string lastName = string.Empty;
  private int lastID = -1;
  private int lastQuantity = -1;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    ItemAttrs item = ItemsAttrs.get(name);
    if(lastQuantity != item.count) {
      quantityText.text = item.count.ToString();
      quantityView.SetActive(item.count > 0);
      addButton.SetActive(item.count > 0);
      removeButton.SetActive(Globals.castles.get().dragonport != null && Globals.castles.get().dragonport.hasDragon(name));
      lastQuantity = item.count;
    }
  }

  public void remove() {
    if(Globals.castles.get().dragonport != null) {
      Globals.castles.get().dragonport.remove(name);
    }
  }

  public void add() {
    if(Globals.castles.get().dragonport != null) {
      // A full dragonport shows the limit message instead of adding.
      if(Globals.castles.get().dragonport.canAdd()) {
        Globals.castles.get().dragonport.add(name);
      }else {
        MsgManager.show(TextLang.get("pets_limit"));
      }
    }
  }

  public override bool visible() {
    int count = ItemsAttrs.get(name).count;
    bool b = false;
    if(Globals.castles.get().dragonport != null) {
      b = Globals.castles.get().dragonport.hasDragon(name);
    }
    return (count > 0 || b);
  }

  public override int getOrder() {
    ItemAttrs i = ItemsAttrs.get(name);
    // orderOffset shifts this entry against others with the same price order.
    return MoneyView.getValueOrder(i.moneyType, i.getValue(), 0) + i.orderOffset;
  }

  void OnEnable() {
    ItemAttrs item = ItemsAttrs.get(name);
    nameText.text = TextLang.get(item.showName);
    image.sprite = item.spriteUI;
    lastName = string.Empty;
    lastID = -1;
    lastQuantity = -1;
    Update();
  }
}
