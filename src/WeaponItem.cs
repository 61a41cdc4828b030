/*
 * Shop entry for the weapon at index weapon in Globals.weapons. OnEnable builds the view, the
 * price and the rank lock, and Update shows the owned mark or the buy button when availability
 * changes. buy checks rank first, then pays through MoneyView.buy, and on success logs the
 * purchase, marks the weapon available and makes it the current weapon.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour
{
    public int weapon;

    public GameObject availableView;
    public WeaponView weaponView;
    public MoneyView moneyView;
    public GameObject buyButton;
    

    bool lastAvail;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        Weapon weapon = Globals.weapons.weapons[this.weapon];

        if (lastAvail != weapon.available)
        {
            availableView.SetActive(weapon.available);
            // The buy button stays hidden for owned weapons and in the multiplayer view.
            buyButton.SetActive(!weapon.available && !MultiplayerSocial.instance.isView());
            lastAvail = weapon.available;
        }
    }

    private void OnEnable()
    {
        Weapon weapon = Globals.weapons.weapons[this.weapon];

        weaponView.Build(weapon);
        moneyView.Build(weapon.moneyType, weapon.getValue(), weapon.getOff());

        // Set to the opposite of the current value so the Update call below redraws.
        lastAvail = !weapon.available;

        GetComponent<LockedView>().rank = weapon.minRank;

        Update();
    }

    public void buy()
    {
        Weapon weapon = Globals.weapons.weapons[this.weapon];

        if (Stars.instance.rank < weapon.minRank)
        {
            MsgManager.show(TextLang.get("need_rank"));
            return;
        }

        if (MoneyView.buy(weapon.moneyType, weapon.getValue(), weapon.getOff(), null, weapon.name))
        {
            Analytics.LogEvent("Buy_Weapon", string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName);
            weapon.available = true;
            Globals.weapons.actual = this.weapon;
        }
    }

    public void showInfo()
    {
        WeaponInfoScreen.instance.show(Globals.weapons.weapons[this.weapon]);
    }
}
