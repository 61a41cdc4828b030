/*
 * Gets the player's Element affinity. get passes the current value to a callback, or opens the
 * selection screen when it is None, and set stores the pick on Player and calls the saved
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AffinityManager:MonoBehaviour
{
    public static AffinityManager instance;
    public GameObject screen;
    Action<Element>action;
    private void Awake()
    {
        instance = this;
    }
    public void show()
    {
        screen.SetActive(true);
    }
    public void hide()
    {
        screen.SetActive(false);
    }
    public void set(Element e)
    {
        hide();
        Player.instance.affinity = e;
        if (action != null)
        {
            action(Player.instance.affinity);
        }
    }
    public void get(Action<Element> action = null)
    {
        this.action = action;
        if (Player.instance.affinity == Element.None)
        {
            show();
        }
        else if(action!=null)
        {
            action(Player.instance.affinity);
        }
    }
}
