using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Nickname label, visible only while show() is in effect and the text is non-empty.
/// </summary>
public class NickNameManager : MonoBehaviour {
    public static NickNameManager instance;
    public Text name;
    public GameObject view;
    bool active;

    void Awake()
    {
        instance = this;
    }

    public void set(String s)
    {
        name.text = s;
    }

    public String get()
    {
        return name.text;
    }

    public void show()
    {
        active = true;
    }

    public void hide()
    {
        active = false;
    }

    void Update ()
    {
        if(!view.activeSelf && active && !String.IsNullOrEmpty(name.text))
        {
            view.SetActive(true);
        }
        if (view.activeSelf)
        {
            if (!active || String.IsNullOrEmpty(name.text))
            {
                view.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        // Applies visibility at once rather than on the next frame.
        Update();
    } 
}
