using UnityEngine;

public class CharapterScreen : MonoBehaviour {
    /// <summary>
    /// The shown code never assigns this.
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
