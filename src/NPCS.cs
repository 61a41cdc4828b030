using System;
using UnityEngine;

/// <summary>
/// The NPCs' missions, by NPC, and the special monsters: stronger versions of a monster, met until
/// one is beaten (MonsterCatchManager then stores "SpecialMonsterColected: " + its name).
/// </summary>
public class NPCS : MonoBehaviour
{
    [Serializable]
    public class Mission
    {
        public string text;
        public MissionRequireAttr[] requires;
        public MissionMonsterAttr[] monsters;
    }

    [Serializable]
    public class SpecialMonster
    {
        public string monster;
        public string name;
        public float damage = 1;
        public float power = 1;
        public float life = 1;
    }

    public static NPCS instance;

    public Mission[] missions;
    public SpecialMonster[] specials;

    void Awake()
    {
        instance = this;
    }

    public Mission getMission(int i)
    {
        return missions[i];
    }

    /// <summary>
    /// False, with factors 1, when the monster has no special left to meet.
    /// </summary>
    public bool getSpecialMonster(string monsterName, out string specialName, out float damage, out float power, out float life)
    {
        foreach (SpecialMonster s in specials)
        {
            if (s.monster == monsterName && SecurePrefs.instance.getInt("SpecialMonsterColected: " + s.name, 0) == 0)
            {
                specialName = s.name;
                damage = s.damage;
                power = s.power;
                life = s.life;
                return true;
            }
        }
        specialName = string.Empty;
        damage = 1;
        power = 1;
        life = 1;
        return false;
    }
}
