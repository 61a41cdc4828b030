/*
 * Decides whether a bait or potion item may be used and applies it. canUse and use both read the
 * item's BaitValues through ItemsAttrs. use adds a countdown display under view for timed items,
 * logs a Use_Potion event labelled by type, and switches to day or night for the time potions.
 */
using System;
using UnityEngine;

public class BaitManager:MonoBehaviour
{
    public PotionCounter counterBase;
    public GameObject view;
    /// <summary>
    /// One slot per bait group, so group values must lie between 0 and 9. A non-null slot makes
    /// canUse refuse any other item of that group, and use does not write these slots itself.
    /// </summary>
    static public BaitValues[] useGroup = new BaitValues[10];
    static BaitManager instance;
    DateTime t0;
    private void Awake()
    {
        instance = this;
    }
    public static bool canUse(string name)
    {
        BaitValues v = ItemsAttrs.get(name).o.GetComponent<BaitValues>();
        // Type 100 sets day and is allowed only at night, while type 101 sets night and is allowed
        // only by day, so neither can be used when it would change nothing.
        if(v.type==100&&!TimeSystem.isNight())
        {
            return false;
        }
        if(v.type==101&&TimeSystem.isNight())
        {
            return false;
        }
        return (useGroup[v.group])==null;
    }
    public static void use(string name)
    {
        BaitValues v = ItemsAttrs.get(name).o.GetComponent<BaitValues>();
        if (v.duration > 0)
        {
            // Items with zero or negative duration get no counter and only take effect through the
            // switch below.
            GameObject g=Instantiate(instance.counterBase.gameObject);
            g.transform.SetParent(instance.view.transform, false);
            g.transform.localScale = Vector3.one;
            g.transform.localRotation = Quaternion.identity;
            PotionCounter p = g.GetComponent<PotionCounter>();
            p.build(name);
            g.SetActive(true);
        }
        switch (v.type)
        {
            case 0:
                Analytics.LogEvent("Use_Potion", "Uncommon", 1);
                break;
            case 1:
                Analytics.LogEvent("Use_Potion", "Rare", 1);
                break;
            case 2:
                Analytics.LogEvent("Use_Potion", "Myth", 1);
                break;
            case 3:
                Analytics.LogEvent("Use_Potion", "Epic", 1);
                break;
            case 4:
                Analytics.LogEvent("Use_Potion", "Lend", 1);
                break;
            case 100:
                Analytics.LogEvent("Use_Potion", "Day", 1);
                TimeSystem.setToDay();
                break;
            case 101:
                Analytics.LogEvent("Use_Potion", "Night", 1);
                TimeSystem.setToNight();
                break;
            case 102:
                Analytics.LogEvent("Use_Potion", "Lucky", 1);
                break;
            default:
                break;
        }
    }
    public static BaitValues inUse(int group)
    {
        return useGroup[group];
    }
}
