/*
 * Plain data holders: a player with uid, name and version; a recording between two players with
 * its date, duration and raw bytes; and a keyed, dated list of players.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerInfo {
    public string uid, name;
    public int version;
}

public class RecordInfo {
    public string player_A, player_B;
    public DateTime date;
    public float duration;
    public byte[] data;
}

public class CacheItem {
    public string key;
    public List<PlayerInfo> data;
    public DateTime date;
}
