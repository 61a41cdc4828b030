/*
 * Shows a rating prompt when this object is enabled, only outside view mode, when
 * CastleAttrs.countAvailables() exceeds 1 and while the stored Review flag is 0.
 */
using UnityEngine;


public class ReviewManager : MonoBehaviour
{


    


    void OnEnable()
    {

        // Uploads are paused around the read so checking the flag does not send it to
        // MultiplayerSocial.
        SecurePrefs.instance.disableUpload();

        if (!MultiplayerSocial.instance.isView() && CastleAttrs.countAvailables() > 1 && SecurePrefs.instance.getInt("Review", 0)==0)
        {
            
            AskManager.show(TextLang.get("rate"), gameObject);






        }

        SecurePrefs.instance.enableUpload();

    }

    void Yes()
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=com.solrilia.medievallife");
        SecurePrefs.instance.disableUpload();
        // Yes and No both store Review as 1, which keeps OnEnable from asking again.
        SecurePrefs.instance.set("Review", 1);
        SecurePrefs.instance.enableUpload();
    }

    void No()
    {
        SecurePrefs.instance.disableUpload();
        SecurePrefs.instance.set("Review", 1);
        SecurePrefs.instance.enableUpload();
    }

   

   
}
