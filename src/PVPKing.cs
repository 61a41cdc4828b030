/*
 * Opens the battle event screen on click; the first time, three intro messages are shown and a
 * prefs flag is set, and the screen opens only after the last message.
 */
using System; 
using UnityEngine; 
using UnityEngine.UI;
 
public class PVPKing : MonoBehaviour { 

	static Action rl;

	void OnClick () {
		if (SecurePrefs.instance.getInt("PVPkingDialog") == 0) {
			SecurePrefs.instance.set("PVPkingDialog", 1);
			MsgManager.show(TextLang.get("pvp_king_dialog_0"));
			MsgManager.show(TextLang.get("pvp_king_dialog_1"));
			MsgManager.show(TextLang.get("pvp_king_dialog_2"), delegate() {
                BattleEventManager.instance.show();
            });
			return;
        }
        BattleEventManager.instance.show();
    }
}
