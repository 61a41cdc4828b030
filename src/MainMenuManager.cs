using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using SmartLocalization;
using UnityEngine.SceneManagement;

using Firebase.Analytics;
using UnityEngine.Purchasing;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class MainMenuManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {

    }
}
