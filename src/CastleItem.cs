/*
 * Shop entry for buying a castle, keyed by name into CastleAttrs. OnEnable fills labels, price and
 * stars, then forces Update to show either the owned view or the buy view; after that Update only
 * touches those views when availability changes. buy checks rank and payment first, and getOrder
 * sorts by discounted price.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleItem : BaseItem {
  public Text nameText;
  public Image image;
  public MoneyView moneyView;
  public StarsView starsView;
  public GameObject buyView;
  public GameObject avalibleView;
  public Text floorsText;
  public Text limitText;

  private bool lastAvail = false;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    CastleValues c = CastleAttrs.get(name);
    if(c.avalible != lastAvail) {
      avalibleView.SetActive(c.avalible);
      buyView.SetActive(!c.avalible);
      lastAvail = c.avalible;
    }
  }

  void OnEnable() {
    CastleValues c = CastleAttrs.get(name);
    image.sprite = c.sprite;
    nameText.text = TextLang.get(c.showName);
    moneyView.Build(c.moneyType, c.getValue(), c.getOff());
    starsView.Build(c.stars);
    floorsText.text = c.floors + " " + TextLang.get("floors");
    limitText.text = TextLang.get("limit") + ":" + c.capacity;
    // Starting from the opposite value makes the Update call below see a change and set both
    // views.
    lastAvail = !c.avalible;
    GetComponent<LockedView>().rank = c.minRank;
    Update();
  }

  public void buy() {
    CastleValues c = CastleAttrs.get(name);
    if(Stars.instance.rank < c.minRank) {
      MsgManager.show(TextLang.get("need_rank"));
      return;
    }
    // A false return skips every change below, so the castle stays unowned and no stars are added.
    if(MoneyView.buy(c.moneyType, c.getValue(), c.getOff(), null, c.name)) {
      Analytics.LogEvent("Buy_Castle", string.IsNullOrEmpty(c.analyticsName) ? c.name : c.analyticsName, c.value);
      c.avalible = true;
      Globals.castles.set(c.id);
      Stars.instance.addStars(c.stars, string.IsNullOrEmpty(c.analyticsName) ? c.name : c.analyticsName);
    }
  }

  public override int getOrder() {
    CastleValues c = CastleAttrs.get(name);
    return MoneyView.getValueOrder(c.moneyType, c.getValue(), c.getOff());
  }
}
