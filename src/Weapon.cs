/*
 * A weapon's shop data and battle stats. Its price and discount come from RemoteConfig as
 * "weapon_<name>_value" and "_off", keyed by analyticsName when that is set, with value and off as
 * defaults. The discount is 0 until the tutorial is finished.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon
{
    public string name;
    public string analyticsName;
    /// <summary>
    /// Its index in Weapons.weapons.
    /// </summary>
    public int id;
    public Sprite sprite;
    public int moneyType;
    public int value;
    public float off;
    public int minRank;
    // Damage by time of day
    public int dayMin;
    public int dayMax;
    public int nightMin;
    public int nightMax;
    public WeaponSkill primary;
    public WeaponSkill secondary;
    public StrokeAnimType strokeAnim;

    [NonSerialized]
    public bool available;

    public int getValue()
    {
        string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
        return RemoteConfig.instance.getInt("weapon_" + an + "_value", value);
    }

    public float getOff()
    {
        if (!TutorialManager.isFinish())
        {
            return 0;
        }
        string an = string.IsNullOrEmpty(analyticsName) ? name : analyticsName;
        return RemoteConfig.instance.getFloat("weapon_" + an + "_off", off);
    }
}
