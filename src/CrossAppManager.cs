/*
 * Rotates promotional buttons. The current button appears after interval minutes hidden, stays up
 * for showDuration seconds, then the next eligible button takes over. Pressing a button stores a
 * permanent "CrossApp"+index flag, removes it from the rotation and opens an AskManager prompt
 * whose Yes opens the matching link.
 */
using UnityEngine;

public class CrossAppManager : MonoBehaviour
{
    private static CrossAppManager instance;

    public float interval;
    public float showDuration;

    public string[] links;

    public GameObject[] buttons;

    int actual;
    /// <summary>
    /// Index of the last button pressed. Yes uses it because press has already advanced actual.
    /// </summary>
    int asked;

    bool[] eligible;

    float hideTime, showTime;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        eligible = new bool[buttons.Length];

        SecurePrefs.instance.disableUpload();

        for (int i = 0; i < eligible.Length; i++)
        {
            eligible[i] = SecurePrefs.instance.getInt("CrossApp" + i, 0) == 0;
        }

        SecurePrefs.instance.enableUpload();

        foreach (var b in buttons)
        {
            b.SetActive(false);
        }
        actual = -1;
        next();
    }

    void Update()
    {
        GameObject b = buttons[actual];
        bool show = eligible[actual] && TutorialManager.isFinish() && !SubscribeManager.instance.isShow();

        // interval is in minutes and showDuration in seconds.
        if (show && !b.activeSelf && Time.unscaledTime - hideTime > interval * 60)
        {
            b.SetActive(true);
            showTime = Time.unscaledTime;
        }

        // Hides the button while the tutorial is unfinished, the subscribe screen is up, or its
        // entry is no longer eligible.
        if (!show && b.activeSelf)
        {
            b.SetActive(false);
        }

        if (b.activeSelf && Time.unscaledTime - showTime > showDuration)
        {
            hideTime = Time.unscaledTime;
            b.SetActive(false);
            next();
        }
    }

    /// <summary>
    /// Advances round-robin to the next eligible index. If none is eligible, it stops after one
    /// full cycle, and Update keeps that button hidden.
    /// </summary>
    void next()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            actual = (actual + 1) % buttons.Length;
            if (eligible[actual])
                return;
        }
    }

    public void Yes()
    {
        Application.OpenURL(links[asked]);
    }

    public void No()
    {

    }

    public void press()
    {
        hideTime = Time.unscaledTime;
        buttons[actual].SetActive(false);
        eligible[actual] = false;
        asked = actual;

        SecurePrefs.instance.disableUpload();
        SecurePrefs.instance.set("CrossApp" + actual, 1);
        SecurePrefs.instance.enableUpload();

        AskManager.show(TextLang.get("cross_app_" + actual), gameObject);

        next();
    }
}
