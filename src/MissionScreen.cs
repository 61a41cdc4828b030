using UnityEngine;

/// <summary>
/// Single mission dialog; show and hide go through the last instance to wake.
/// </summary>
public class MissionScreen : MonoBehaviour {

    public DialogNPC dialog;

    public GameObject screen;

    static MissionScreen m;

    // Use this for initialization
    void Awake ()
    {
        m = this;
    }

    public static void show(DialogButton b)
    {
        m.screen.SetActive(true);
        // active marks that the dialog was opened so camera unlock happens once after close.
        m.active = true;
        m.dialog.gameObject.SetActive(true);
        m.dialog.build(Globals.npcs.getMission(b.i), b.i);
        m.dialog.show();

        Vector3 pos = b.transform.position;

        MainCamera.moveToPos(pos);
    }

    public static void hide()
    {
        m.screen.SetActive(false);
    }

    private void Start()
    {
        screen.SetActive(false);
    }

    bool active = false;

    // Update is called once per frame
    void Update ()
    {
        // Closing the screen from anywhere unlocks the camera on the next frame.
        if(!screen.activeSelf && active)
        {
            active = false;

            MainCamera.unlockMove();
        }
	}
}
