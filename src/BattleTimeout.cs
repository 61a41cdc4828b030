/*
 * Counts a turn down in real seconds. start records the start time and shows the timer; timeout
 * reports true once, after more than duration has passed, and stops it; Update shows the whole
 * seconds left.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's turn timer in PvP, in real seconds; it fires once per start.
/// </summary>
public class BattleTimeout : MonoBehaviour
{
    public Text text;
    public float duration = 30;

    private bool running;
    private float t0;

    public void build()
    {
        stop();
    }

    public void start()
    {
        t0 = Time.realtimeSinceStartup;
        running = true;
        gameObject.SetActive(true);
    }

    public void stop()
    {
        running = false;
        gameObject.SetActive(false);
    }

    public bool timeout()
    {
        if (running && Time.realtimeSinceStartup - t0 > duration)
        {
            stop();
            return true;
        }
        return false;
    }

    void Update()
    {
        // Rounded up and floored at 0, e.g. 29.2 seconds left shows 30.
        text.text = Mathf.CeilToInt(Mathf.Max(0, duration - (Time.realtimeSinceStartup - t0))).ToString();
    }
}
