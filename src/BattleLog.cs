using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The line telling the last move, e.g. "Goblin (Fire): critical 12".
/// </summary>
public class BattleLog : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// Texts of the action types: 0 hit, 1 critical, 2 miss, 3 fatal, 4 super effective.
    /// </summary>
    public static string[] types = { "hit", "critical", "miss", "fatal", "super_effective" };

    public void show(string selfName, string effectName, int type, int amount)
    {
        gameObject.SetActive(true);
        text.text = selfName + (string.IsNullOrEmpty(effectName) ? "" : " (" + effectName + ")") + ": " + TextLang.get(types[type]) + (amount > 0 ? " " + amount : "");
    }
}
