/*
 * Shows the detail popup for one castle and handles buying it. show stores the castle name and
 * fills the view from CastleAttrs. buy looks the castle up again by that name, checks the player's
 * rank, charges through MoneyView and, on success, marks the castle owned, records it in
 * Globals.castles and awards its stars.
 */
using UnityEngine;

public class CastleViewManager : MonoBehaviour
{
    public static CastleViewManager instance;

    public GameObject screen;

    public UnityEngine.UI.Image image;
    public UnityEngine.UI.Text nameText;
    public UnityEngine.UI.Text descriptionText;
    public UnityEngine.UI.Text floorsText;
    public UnityEngine.UI.Text capacityText;

    public MoneyView moneyView;
    public MoneyView coinsView;
    public StarsView starsView;

    public GameObject buyView;
    public GameObject buyMoneyView;
    public GameObject buyCoinsView;
    public GameObject orView;

    public GameObject availView;

    private string castleName;

    private void Awake()
    {
        instance = this;
    }

    public void show(string name)
    {
        castleName = name;

        CastleValues v = CastleAttrs.get(name);

        screen.SetActive(true);

        image.sprite = v.sprite;
        nameText.text = TextLang.get(v.showName);
        floorsText.text = TextLang.get("floors") + ": " + v.floors.ToString();
        capacityText.text = TextLang.get("fish_boat_limit") + ": " + v.capacity.ToString();

        moneyView.Build(v.moneyType, v.getValue(), v.getOff());
        starsView.Build(v.stars);

        // The buy panel appears only for castles not yet owned, and never while MultiplayerSocial
        // is in view mode.
        buyView.SetActive(!v.avalible && !MultiplayerSocial.instance.isView());

        availView.SetActive(v.avalible);
    }

    public void hide()
    {
        screen.SetActive(false);
    }

    /// <summary>
    /// coins selects currency 1, logged as gems, instead of 0 for MoneyView.buy. A rank below
    /// minRank stops with a message before any charge.
    /// </summary>
    public void buy(bool coins)
    {
        CastleValues v = CastleAttrs.get(castleName);

        if (Stars.instance.rank < v.minRank)
        {
            MsgManager.show(TextLang.get("need_rank"), null, true);
            return;
        }

        if (MoneyView.buy(coins ? 1 : 0, v.getValue(), v.getOff(), null, v.name))
        {
            if (coins)
            {
                Analytics.LogEvent("Buy_Gems_Castle", v.name, v.value);
            }
            else
            {
                Analytics.LogEvent("Buy_Castle", v.name, v.value);
            }

            // Marking the castle avalible also makes DataProcess.countStars include its stars.
            v.avalible = true;
            Globals.castles.set(v.id);
            Stars.instance.addStars(v.stars, v.name);
            hide();
        }
    }

    public void buyWithMoney()
    {
        buy(false);
    }

    public void buyWithCoins()
    {
        buy(true);
    }
}
