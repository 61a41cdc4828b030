using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rates a stopped attack bar: its type and how close to the best it came.
/// </summary>
public class BattleRate : MonoBehaviour
{
    public Text text;

    public void start()
    {
        gameObject.SetActive(false);
    }

    public void show(int type, float barDiff)
    {
        gameObject.SetActive(true);
        text.text = TextLang.get(BattleLog.types[type]) + " " + Mathf.RoundToInt(Mathf.Max(0, barDiff) * 100) + "%";
    }
}
