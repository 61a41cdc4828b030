using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Yes/no dialog; the caller gets either SendMessage "Yes"/"No" on a GameObject or a UnityEvent run
/// on yes only.
/// </summary>
public class AskManager : MonoBehaviour
{
    public GameObject screen;
    public Text text;
    GameObject o;
    UnityEvent e;
    static AskManager a;

    private void Awake()
    {
        a = this;
    }
    public static void show(string text, GameObject o)
    {
        a.screen.SetActive(true);
        a.text.text = text;
        // Each show drops the other overload's callback, so one left from an earlier show cannot
        // fire.
        a.o = o;
        a.e = null;
    }
    public static void show(string text, UnityEvent e)
    {
        a.screen.SetActive(true);
        a.text.text = text;
        a.e = e;
        a.o = null;
    }
    public void yes()
    {

        screen.SetActive(false);
        if (o != null)
            o.SendMessage("Yes", SendMessageOptions.DontRequireReceiver);
        o = null;
        // The UnityEvent fires after the screen closes and the GameObject callback has been sent.
        if (e!=null)
        {
            e.Invoke();
        }
        e = null;

    }
    public void no()
    {
        screen.SetActive(false);
        if (o != null)
            o.SendMessage("No", SendMessageOptions.DontRequireReceiver);
        o = null;
        // "No" never runs the UnityEvent; it is just cleared.
        e = null;
    }
    public static void forceHide()
    {
        a.screen.SetActive(false);
    }
}
