/*
 * Shop entry for a player skin keyed by name into Skins. Update shows the selected view for an
 * owned, selected skin, a select button for an owned, unselected one, and a buy button for an
 * unowned one unless MultiplayerSocial.isView() is true; it redraws only when ownership or
 * selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : BaseItem {
  public Image image;
  public GameObject availableView;
  public GameObject selectButton;
  public MoneyView moneyView;
  public GameObject buyButton;

  private bool lastAvail;
  private bool lastSlected;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    Skin skin = Skins.instance.get(name);
    bool selected = Skins.instance.isSelected(name);
    if(lastAvail != skin.available || lastSlected != selected) {
      availableView.SetActive(skin.available && selected);
      selectButton.SetActive(skin.available && !selected);
      buyButton.SetActive(!skin.available && !MultiplayerSocial.instance.isView());
      lastAvail = skin.available;
      lastSlected = selected;
    }
  }

  void OnEnable() {
    Skin skin = Skins.instance.get(name);
    image.sprite = skin.sprite;
    moneyView.Build(skin.moneyType, skin.getValue(), skin.getOff());
    // The opposite availability forces the Update call below to redraw.
    lastAvail = !skin.available;
    lastSlected = false;
    Update();
  }

  public void buy() {
    Skin skin = Skins.instance.get(name);
    if(MoneyView.buy(skin.moneyType, skin.getValue(), skin.getOff(), null, skin.name)) {
      // Logs the analytics name, or the skin name when that is empty.
      Analytics.LogEvent("Buy_Skin", string.IsNullOrEmpty(skin.analyticsName) ? skin.name : skin.analyticsName, 1);
      skin.available = true;
      // A bought skin is selected at once.
      select();
    }
  }

  public void select() {
    Skins.instance.select(name);
  }

  public override int getOrder() {
    // Skins sort by their id.
    return Skins.instance.get(name).id;
  }
}
