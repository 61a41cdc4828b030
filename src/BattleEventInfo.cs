/*
 * Holds a battle event's name, expiry, color, daily battles and rewards.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BattleEventInfo
{
    public int dayBattles;
    public string name;
    public DateTime expireDate;
    public Color color;
    public List<BattleEventReward> rewards;
}
