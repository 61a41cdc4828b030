/*
 * Offers a fixed trade of value premium coins for 10000 Money. trade goes through only when the
 * coins can be removed and the money can be added, and then logs a Trade analytics event;
 * otherwise it plays the fail sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TradeItem : MonoBehaviour {

    public int value;

    public Text coinsText;
    public Text moneyText;

    // Use this for initialization
    void Start () {
		 
	}

    private void OnEnable()
    {
        coinsText.text = Money.getFormated(value);
        moneyText.text = Money.getFormated(10000);
    }

    public void trade()
    {
        if (PremiumMoney.canRemove(value) && Money.canAdd(10000))
        {
            Analytics.LogEvent("Trade");

            Money.add(10000);
            PremiumMoney.remove(value, "Trade");
            Sounds.PlayBuySellSucess();
        }
        else
        {
            Sounds.PlayBuySellFailed();
        }
    }
}
