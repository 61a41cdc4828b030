using UnityEngine;

/// <summary>
/// An NPC on the map; a click opens its mission i.
/// </summary>
public class DialogButton : MonoBehaviour
{
    public int i;

    void OnClick()
    {
        MissionScreen.show(this);
    }
}
