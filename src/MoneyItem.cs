/*
 * Store entry for a real-money pack; the product ID joins both parts, e.g. gems 100 and coins 0
 * give "100_gems", gems 100 and coins 500 give "100_gems500_money". buy only starts the purchase
 * when both currencies can take their amounts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyItem : MonoBehaviour {

  public TextLang name;
  public int gems;
  public int coins;
  public Sprite sprite;

  public Text nameText;
  public Image image;
  public Text valueText;

  void OnEnable() {
    nameText.text = name.get();
    string productID = (gems > 0 ? gems + "_gems" : string.Empty)+(coins > 0  ? coins + "_money" : string.Empty);
    valueText.text = ShopController.instance.getPrice(productID);
  }

  public void buy() {
    string productID = (gems > 0 ? gems + "_gems" : string.Empty) + (coins > 0 ? coins + "_money" : string.Empty);
    if(PremiumMoney.canAdd(gems) && Money.canAdd(coins)) {
      ShopController.instance.BuyProductID(productID);
    } else {
      Sounds.PlayBuySellFailed();
    }
  }
}
