/*
 * Shows a yes/no prompt and reports the answer by SendMessage to a GameObject or through a
 * UnityEvent, whichever the last show call supplied. Both callbacks are cleared after an answer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AskManager : MonoBehaviour
{
    public GameObject screen;
    public Text text;
    GameObject o;
    UnityEvent e;
    static AskManager instance;

    private void Awake()
    {
        instance = this;
    }
    public static void show(string text, GameObject o)
    {
        instance.screen.SetActive(true);
        instance.text.text = text;
        // Each show drops the other overload's callback, so one left from an earlier show cannot
        // fire.
        instance.o = o;
        instance.e = null;
    }
    public static void show(string text, UnityEvent e)
    {
        instance.screen.SetActive(true);
        instance.text.text = text;
        instance.e = e;
        instance.o = null;
    }
    public void yes()
    {

        screen.SetActive(false);
        if (o != null)
            o.SendMessage("Yes", SendMessageOptions.DontRequireReceiver);
        o = null;
        if (e!=null)
        {
            e.Invoke();
        }
        e = null;

    }
    /// <summary>
    /// A No answer only messages the GameObject; a stored UnityEvent is discarded without being
    /// invoked.
    /// </summary>
    public void no()
    {
        screen.SetActive(false);
        if (o != null)
            o.SendMessage("No", SendMessageOptions.DontRequireReceiver);
        o = null;
        e = null;
    }
    /// <summary>
    /// Hides without answering, so the stored target and event remain until the next show replaces
    /// them.
    /// </summary>
    public static void forceHide()
    {
        instance.screen.SetActive(false);
    }
}
