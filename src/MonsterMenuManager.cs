/*
 * On enable, and only when not in view mode, it may show one of two menu hints, each at most once,
 * through a pop-up that jumps to a menu.
 */
using UnityEngine;

public class MonsterMenuManager : MonoBehaviour {

    void OnEnable() {
        if (!MultiplayerSocial.instance.isView()) {
            SecurePrefs.instance.disableUpload();
            // Random.Range with integers excludes the upper bound, so n is 0–9, and "> 7" passes
            // for 8 or 9, a 20% chance. The second hint makes its own roll and needs rank 5.
            int n = Random.Range(0, 10);
            if (n > 7 && Stars.instance.rank >= 3 && SecurePrefs.instance.getInt("MonstersMenuHint") == 0) {
                // The flag is set before the hint is shown, so the hint does not appear again
                // while the pref is kept.
                SecurePrefs.instance.set("MonstersMenuHint", 1);
                MsgGoManager.show(TextLang.get("monster_menu_hint"), 3, 2, 0.71f);
            } else if (Random.Range(0, 10) > 7 && Stars.instance.rank >= 5 && SecurePrefs.instance.getInt("MonstersMenuHint2") == 0) {
                SecurePrefs.instance.set("MonstersMenuHint2", 1);
                MsgGoManager.show(TextLang.get("monster_menu_hint2"), 3, 2, 1f);
            }
            SecurePrefs.instance.enableUpload();
        }
    }

}
