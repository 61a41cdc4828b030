/*
 * Opens a mission dialog for the NPC button that was pressed and moves the camera to that button;
 * the static show and hide use the instance set in Awake. Update watches for the screen being
 * turned off by any means and then unlocks the camera, and the active flag makes that happen once
 * per opening.
 */
using UnityEngine;

public class MissionScreen : MonoBehaviour {

    public DialogNPC dialog;

    public GameObject screen;

    static MissionScreen instance;

    // Use this for initialization
    void Awake ()
    {
        instance = this;
    }

    public static void show(DialogButton b)
    {
        instance.screen.SetActive(true);
        instance.active = true;
        instance.dialog.gameObject.SetActive(true);
        instance.dialog.build(Globals.npcs.getMission(b.i), b.i);
        instance.dialog.show();

        Vector3 pos = b.transform.position;

        MainCamera.moveToPos(pos);
    }

    public static void hide()
    {
        instance.screen.SetActive(false);
    }

    private void Start()
    {
        screen.SetActive(false);
    }

    bool active = false;

    // Update is called once per frame
    void Update ()
    {
        if(!screen.activeSelf && active)
        {
            active = false;

            MainCamera.unlockMove();
        }
	}
}
