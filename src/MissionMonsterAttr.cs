using System;

/// <summary>
/// A mission's monster: how many of it the player must hold.
/// </summary>
[Serializable]
public class MissionMonsterAttr
{
    public string name;
    public int quantity;
}
