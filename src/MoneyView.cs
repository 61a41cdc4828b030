/*
 * Shows and charges a price in one of three currencies. When buying, type 0 is Money, 1 is
 * PremiumMoney and any other value is PVPMoney, and type 2 is shown with the PVP icon. Build and
 * buy apply the same discount, so the shown price is the amount charged. getValueOrder turns a
 * price into a sort key.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyView : MonoBehaviour
{
    public Image normalImage;
    public Image specialImage;
    public Image pvpImage;
    public Text text;
    public GameObject offView;
    public Text offText;

    // Use this for initialization
    void Start()
    {

    }

    static void preProcess(ref int type, ref int value)
    {
        
    }

    public void Build(int type = 0, int value = 0, float off = 0.0f)
    {
        preProcess(ref type, ref value);

        if (normalImage != null)
        {
            normalImage.gameObject.SetActive(type == 0);
        }

        if (specialImage != null)
        {
            specialImage.gameObject.SetActive(type == 1);
        }

        if (pvpImage != null)
        {
            pvpImage.gameObject.SetActive(type == 2);
        }

        // Discounted price, never below 1. Example: 250 at off 0.2 gives 200; 1 at off 0.5 rounds
        // to 0 and is raised to 1.
        int off_value = Mathf.Max(1, Mathf.RoundToInt(((float)value) * (1.0f - off)));

        if (offView != null)
        {
            // The discount label shows only when it changes the price, as a percent such as 20%
            // Off for 0.2.
            offView.gameObject.SetActive(off > 0 && off_value != value);
            offText.text = Mathf.RoundToInt(off * 100) + "% Off";
        }

        text.text = Money.getFormated(off_value);
    }

    public static int getValueOrder(int type = 0, int value = 0, float off = 0.0f)
    {
        preProcess(ref type, ref value);

        // Example for value 500: discounted -999499, type 0 500, type 2 1000499, type 1
        // 1000000499. In ascending order, discounted prices come first, then normal, PVP and
        // special, as long as values stay under 999999. The undiscounted value is used here, and a
        // type outside 0 to 2 without discount gives 0.
        if (off > 0)
        {
            return (value - 999999);
        }
        else
        {
            if (type == 0)
            {
                return (value);
            }
            else if (type == 1)
            {
                return ((value + 999999999));
            }
            else if (type == 2)
            {
                return ((value + 999999));
            }
        }

        return 0;
    }

    public static bool buy(int type = 0, int value = 0, float off = 0.0f, Transform t = null, string name = "")
    {
        preProcess(ref type, ref value);

        int off_value = Mathf.Max(1, Mathf.RoundToInt(((float)value) * (1.0f - off)));

        // Returns true only after the charge is made; a shortage shows a message for that currency
        // and returns false.
        if (type == 0)
        {
            if (Money.canRemove(off_value))
            {
                Sounds.PlayBuySellSucess();
                Money.remove(off_value, null, name);
                return true;
            }
            else
            {
                MsgManager.show(TextLang.get("no_money"));
            }
        }
        else if (type == 1)
        {
            if (PremiumMoney.canRemove(off_value))
            {
                Sounds.PlayBuySellSucess();
                PremiumMoney.remove(off_value, name);
                return true;
            }
            else
            {
                MsgManager.show(TextLang.get("no_coins"));
            }
        }
        else
        {
            if (PVPMoney.canRemove(off_value))
            {
                Sounds.PlayBuySellSucess();
                PVPMoney.remove(off_value, name);
                return true;
            }
            else
            {
                MsgManager.show(TextLang.get("no_pvp_coins"));
            }
        }

        return false;
    }
}
