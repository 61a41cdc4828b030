/*
 * Shop entry for a regular item keyed by name into ItemsAttrs. OnEnable fills the static parts,
 * reads which subscription gates the item and forces one Update; Update then redraws quantity, buy
 * and subscribe buttons and the rank lock only when the count or the gating state changes. add
 * buys one unit after rank, limit and payment checks, remove takes one back, and getOrder sorts by
 * price plus orderOffset.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : BaseItem {
  public Text nameText;
  public Text descText;
  public Image image;
  public Text quantityText;
  public GameObject quantityView;
  public MoneyView moneyView;
  public StarsView starsView;
  public GameObject buyButton;
  public GameObject[] subButton;
  private bool lastSubscribe = false;
  private int subscribeID = 0;

  private int lastQuantity = -1;
  public bool resize = true;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    ItemAttrs item = ItemsAttrs.get(name);
    // True when the item belongs to a subscription the player lacks; e.g. subscribeID 1 not held
    // hides the buy button, shows subButton[1] only and sets the rank lock to 0.
    bool subscribe = (subscribeID != -1) && !SubscribeManager.instance.isSubscribe(subscribeID);
    if(lastQuantity != item.count || lastSubscribe != subscribe) {
      quantityText.text = item.count.ToString();
      if(item.count > 0) {
        quantityView.SetActive(true);
      } else {
        quantityView.SetActive(false);
      }
      // Both kinds of button stay hidden while MultiplayerSocial.isView() is true.
      buyButton.SetActive(!MultiplayerSocial.instance.isView() && !subscribe);
      for(int s = 0; s < subButton.Length; s++) {
        subButton[s].SetActive(!MultiplayerSocial.instance.isView() && subscribe && subscribeID == s);
      }
      GetComponent<LockedView>().rank = subscribe ? 0 : item.minRank;
      lastQuantity = item.count;
      lastSubscribe = subscribe;
    }
  }

  public void add() {
    ItemAttrs item = ItemsAttrs.get(name);
    if(Stars.instance.rank < item.minRank) {
      MsgManager.show(TextLang.get("need_rank"));
      return;
    }
    if(!item.canAdd(1)) {
      // Items with a rankLimit explain the refusal; others just play the failure sound.
      if(item.rankLimit != null && item.rankLimit.Length > 0) {
        MsgManager.show(TextLang.get("item_limit_reached"));
      } else {
        Sounds.PlayBuySellFailed();
      }
      return;
    }
    if(MoneyView.buy(item.moneyType, item.getValue(), item.getOff(), null, item.name)) {
      item.add(1, true);
      // moneyType 1 logs as a gems purchase, any other type as coins.
      if(item.moneyType == 1) {
        Analytics.LogEvent("Buy_Gems_Item", item.type.ToString(), string.IsNullOrEmpty(item.analyticsName) ? item.name : item.analyticsName, item.value);
      } else {
        Analytics.LogEvent("Buy_Coins_Item", item.type.ToString(), string.IsNullOrEmpty(item.analyticsName) ? item.name : item.analyticsName, item.value);
      }
    }
  }

  public void subscribe() {
    SubscribeManager.instance.subscribe(subscribeID);
  }

  public bool remove() {
    ItemAttrs item = ItemsAttrs.get(name);
    if(!item.canAdd(-1)) {
      return false;
    }
    item.add(-1, true);
    return true;
  }

  public override int getOrder() {
    ItemAttrs item = ItemsAttrs.get(name);
    return MoneyView.getValueOrder(item.moneyType, item.getValue(), item.getOff()) + item.orderOffset;
  }

  void OnEnable() {
    ItemAttrs item = ItemsAttrs.get(name);
    image.sprite = item.spriteUI;
    if(resize) {
      // Sizes the image to the sprite's pixel rect.
      image.rectTransform.sizeDelta = new Vector2(item.spriteUI.rect.width, item.spriteUI.rect.height);
    }
    if(nameText != null) {
      nameText.text = TextLang.get("Items", ',', item.showName);
    }
    if(descText != null) {
      descText.text = TextLang.get(item.desc);
    }
    if(moneyView != null) {
      moneyView.Build(item.moneyType, item.getValue(), item.getOff());
    }
    if(starsView != null) {
      starsView.Build(item.stars);
    }
    subscribeID = SubscribeManager.instance.subscribeID(name);
    // Forces the Update call below to redraw whatever the current count is.
    lastQuantity = -1;
    Update();
  }
}
