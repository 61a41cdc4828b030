/*
 * Shows a localized coming-soon message when pressed.
 */
using UnityEngine;

public class ComingSoon : MonoBehaviour {
    public void Press() {
        MsgManager.show(TextLang.get("coming_soon"), null, true);
    }
}
