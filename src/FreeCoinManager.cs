/*
 * Shows a free-coins button backed by a rewarded ad, on a timer. mode alternates between 1, hidden
 * for interval seconds, and 0, a showing window of showDuration seconds that starts by forcing an
 * ad reload. The button is visible only in mode 0, with canShow set, the tutorial finished and an
 * ad loaded. Each time visibility changes, the coin amount is chosen again, and Reward grants that
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinManager : MonoBehaviour
{
    public GameObject button;
    public float interval;
    public float showDuration;
    private static FreeCoinManager instance;

    int coins;
    private bool canShow;
    private int mode;
    private float t;
    private bool isSpecial;

    public Text valueText;

    void Awake()
    {
        instance = this;
        // Starting in mode 1 with t at 0 makes Update open a showing window as soon as unscaled
        // time passes 0.
        mode = 1;
    }

    void Update()
    {
        if (mode == 0)
        {
            if (Time.unscaledTime > t)
            {
                mode = 1;
                t = Time.unscaledTime + interval;
            }
        }
        else
        {
            if (Time.unscaledTime > t)
            {
                mode = 0;
                AdsManager.forceReload();
                t = Time.unscaledTime + showDuration;
            }
        }

        bool show = canShow && TutorialManager.isFinish() && AdsManager.adLoaded() && mode == 0;

        if (show != button.activeSelf)
        {
            // A nonzero remote rewarded_video_special value sets the amount until the special
            // reward has been claimed once. Otherwise rewarded_video is used, defaulting to 1.
            int reconf = RemoteConfig.instance.getInt("rewarded_video_special", 0);
            int conf = RemoteConfig.instance.getInt("rewarded_video", 1);

            if (SecurePrefs.instance.getInt("rewarded_video_special", 0) == 0 && reconf != 0)
            {
                coins = reconf;
                isSpecial = true;
            }
            else
            {
                coins = conf;
                isSpecial = false;
            }

            valueText.text = coins + " " + TextLang.get("free");

            button.SetActive(show);

            if (isSpecial)
            {
                button.GetComponent<Animator>().SetTrigger("Special");
            }
            else
            {
                button.GetComponent<Animator>().ResetTrigger("Special");
            }
        }
    }

    public static void show()
    {
        // While MultiplayerSocial is in view mode, canShow stays false and the button stays
        // hidden.
        instance.canShow = !MultiplayerSocial.instance.isView();
    }

    public static void hide()
    {
        instance.canShow = false;
    }

    public void press()
    {
        AdsManager.Show(gameObject);
    }

    /// <summary>
    /// Grants the amount chosen at the last visibility change. For the special amount, it also sets
    /// the flag that stops that amount from being offered again.
    /// </summary>
    void Reward()
    {
        MissionRewardAttr reward = new MissionRewardAttr();
        reward.coin = true;
        reward.value = coins;
        reward.process();

        RewardScreen.show(reward, TextLang.get("earned"), Color.black, Color.white, null);

        Analytics.LogEvent("Rewarded_Video");
        if (isSpecial)
        {
            SecurePrefs.instance.set("rewarded_video_special", 1);
        }
    }
}
