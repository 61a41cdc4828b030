using System;

/// <summary>
/// One mission requirement; quantity is the amount for Monster and Item and the rarity for
/// AllRarity.
/// </summary>
[Serializable]
public class MissionRequireAttr
{
    public RequireType type;
    public string name;
    public int quantity;

    /// <summary>
    /// Amount still missing; types without an amount give 1 until valid, then 0.
    /// </summary>
    public int diff()
    {
        switch (type)
        {
            case RequireType.Monster:
                return quantity - MonsterAttrs.get(name).quantity;
            case RequireType.Item:
                return quantity - ItemsAttrs.get(name).count;
        }
        return valid() ? 0 : 1;
    }

    public bool valid()
    {
        switch (type)
        {
            case RequireType.MonsterSize:
                MonsterValues m = MonsterAttrs.get(name);
                return m.sizeRecord > m.minSize;
            case RequireType.Boss:
                return MonsterAttrs.get(name).know;
            case RequireType.AllRarity:
                return MonsterAttrs.allRarity(quantity);
            case RequireType.OneOfEach:
                return MonsterAttrs.oneOfEach();
            case RequireType.Weapon:
                return Globals.weapons.get(name).available;
        }
        return diff() <= 0;
    }
}
