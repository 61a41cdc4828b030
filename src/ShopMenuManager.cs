/*
 * Shows a one-time buy hint when enabled outside view mode, once Stars rank is at least 2, with a
 * 2 in 10 chance per enable, then stores ShopMenuHint as 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuManager : MonoBehaviour {

	void OnEnable()
    {

        if (!MultiplayerSocial.instance.isView())
        {
            SecurePrefs.instance.disableUpload();
            // Random.Range(0, 10) yields 0 to 9, so only 8 or 9 pass.
            if (Random.Range(0, 10) > 7 && Stars.instance.rank >= 2 && SecurePrefs.instance.getInt("ShopMenuHint") == 0)
            {
                SecurePrefs.instance.set("ShopMenuHint", 1);
                MsgGoManager.show(TextLang.get("shop_buy_hint"), 2, 7, 1);
            }

            SecurePrefs.instance.enableUpload();
        }
    }

    

}
