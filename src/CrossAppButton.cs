/*
 * Opens the configured link with the platform's URL handler when pressed.
 */
using UnityEngine;

public class CrossAppButton : MonoBehaviour {
    public string link;
	public void press () {
        Application.OpenURL(link);
	}
}
