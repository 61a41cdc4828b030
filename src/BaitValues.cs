using UnityEngine;

/// <summary>
/// On bait and potion prefabs. type: 0–4 rarity baits, 100 day, 101 night, 102 lucky; group: the
/// slot (0–9) it blocks while active; duration in seconds (0: not timed).
/// </summary>
public class BaitValues : MonoBehaviour
{
    public int type;
    public int group;
    public float duration;
    public float boost = 1;
}
