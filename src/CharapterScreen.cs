/*
 * Turns a screen object on and off through show and hide.
 */
using UnityEngine;

public class CharapterScreen : MonoBehaviour {
    /// <summary>
    /// Never assigned.
    /// </summary>
    public static CharapterScreen instance;
	public GameObject screen;
    public void show() {
        screen.SetActive(true);
    }
    public void hide() {
        screen.SetActive(false);
    }
}
