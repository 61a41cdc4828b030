using UnityEngine;

/// <summary>
/// The size of the monster met in battle, shown as its scale.
/// </summary>
public class BattleMonsterSize : MonoBehaviour
{
    public float size = 1;

    public void set(float size)
    {
        this.size = size;
        transform.localScale = Vector3.one * size;
    }
}
