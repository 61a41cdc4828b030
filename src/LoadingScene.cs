/*
 * Starts loading the Game scene in the background with activation held back. Once the loading
 * screen is shown, it lets the scene activate and prints progress as a whole percent, for example
 * 0.456 shown as Loading 45%.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    AsyncOperation o;

    public GameObject loadScreen;
    public Text loadText;

    // Use this for initialization
    void Start ()
    {
        o = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
        o.allowSceneActivation = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(loadScreen.activeSelf)
        {
            o.allowSceneActivation = true;

            loadText.text = "Loading " + Mathf.FloorToInt(o.progress * 100) + "%";
        }
    }
}
