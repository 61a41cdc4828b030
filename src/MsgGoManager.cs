using UnityEngine;
using UnityEngine.UI;

public class MsgGoManager : MonoBehaviour {

    public GameObject screen;
    public Text text;

    private static MsgGoManager instance;

    private int menu, submenu;
    private float pos;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    public void Start() {
    }

    /// <summary>
    /// Stores the target menu for go(); needs an instance whose Awake has already run, otherwise instance
    /// is null.
    /// </summary>
    public static void show(string text, int menu, int submenu, float pos = 1) {
        instance.menu = menu;
        instance.submenu = submenu;
        instance.pos = pos;
        instance.screen.SetActive(true);
        instance.text.text = text;
    }

    public void go() {
        // The target is passed as one comma-joined string, e.g. menu 3, submenu 2, pos 0.71 gives
        // "3,2,0.71".
        MenuManager.instance.goDirect(menu + "," + submenu + "," + pos.ToString(System.Globalization.CultureInfo.InvariantCulture));
        screen.SetActive(false);
    }

    public void hide() {
        screen.SetActive(false);
    }

}
