/*
 * Shows a weapon's sprite; Build replaces whatever image was shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponView : MonoBehaviour
{
    public Image image;

    public void Build(Weapon weapon)
    {
        image.sprite = weapon.sprite;
    }
}
