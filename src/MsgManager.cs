/*
 * Shows text messages one at a time from a queue. The static show adds a message and displays it
 * at once only if nothing else is waiting or on screen. hide runs the current message's callback
 * and then displays the next queued one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MsgManager : MonoBehaviour {

    public GameObject screen;
    public Text text;
    public AudioSource sound;

    private static MsgManager instance;

    private MsgShowInfo actual;
    private Queue<MsgShowInfo> msgs = new Queue<MsgShowInfo>();

    // Use this for initialization
    void Awake() {
        instance = this;
    }

    public static void show(string text, System.Action action = null, bool playSound = true) {
        instance.msgs.Enqueue(new MsgShowInfo() { str = text, action = action, playSound = playSound });
        // With a message already on screen, new messages only wait in the queue until hide
        // dequeues them.
        if (instance.msgs.Count == 1 && !instance.screen.activeSelf) {
            instance.actual = instance.msgs.Dequeue();
            instance.show(instance.actual);
        }
    }

    public void show(MsgShowInfo msg) {
        screen.SetActive(true);
        text.text = msg.str;
        // The AudioSource component is switched off for silent messages.
        sound.enabled = msg.playSound;
    }

    public void hide() {
        screen.SetActive(false);
        if (actual.action != null) {
            actual.action();
        }
        // The callback runs before the next message is shown, so it can enqueue further messages
        // of its own.
        if (instance.msgs.Count > 0) {
            actual = instance.msgs.Dequeue();
            show(actual);
        }
    }

    /// <summary>
    /// This closes the screen without running the callback or advancing the queue.
    /// </summary>
    public static void forceHide() {
        instance.screen.SetActive(false);
    }

}
