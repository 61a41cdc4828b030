/*
 * Shows or hides its own GameObject, reached through the static instance that Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager:MonoBehaviour
{
    public static BackgroundManager instance;
    private void Awake()
    {
        instance = this;
    }
    public void show()
    {
        gameObject.SetActive(true);
    }
    public void hide()
    {
        gameObject.SetActive(false);
    }
}
