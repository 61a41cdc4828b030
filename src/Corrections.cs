/*
 * On start, shows the update news message once to players whose Tutorial flag is 1, then sets the
 * news key so later launches skip it.
 */
using UnityEngine;


public class Corrections : MonoBehaviour
{
    void Awake()
    {

    }

    void Start()
    {
        SecurePrefs.instance.disableUpload();

        if (!SecurePrefs.instance.hasKey("update_1.7_news") && SecurePrefs.instance.getInt("Tutorial", 0) == 1)   
            MsgManager.show(TextLang.get("update_1.7"), null, true);
        SecurePrefs.instance.set("update_1.7_news", 1);

        SecurePrefs.instance.enableUpload();
    }
}
