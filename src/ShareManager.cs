/*
 * Unity component exposing an input field; SystemLoaded always returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour
{

    public InputField text;




    static ShareManager instance;

    public static bool SystemLoaded()
    {
        return true;
    }
}
