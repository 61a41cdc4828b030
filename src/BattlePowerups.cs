using UnityEngine;

/// <summary>
/// The powerups the player owns, ready for a new battle.
/// </summary>
public class BattlePowerups : MonoBehaviour
{
    public void build()
    {
        foreach (PowerupUseItem item in GetComponentsInChildren<PowerupUseItem>(true))
        {
            item.build();
            item.gameObject.SetActive(ItemsAttrs.get(item.name).count > 0);
        }
    }
}
