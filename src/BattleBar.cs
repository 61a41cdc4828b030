using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A life or mana bar; its value stays between 0 and maxValue.
/// </summary>
public class BattleBar : MonoBehaviour
{
    public Text text;
    public int maxValue;

    private int v;

    public int value
    {
        get { return v; }
        set
        {
            v = Mathf.Clamp(value, 0, maxValue);
            text.text = v + "/" + maxValue;
        }
    }
}
