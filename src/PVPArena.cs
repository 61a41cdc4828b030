/*
 * Places skull markers on the arena tile map when a player dies, choosing a random free tile that
 * the camera can see and whose event-layer coverage matches the kind of death. getActual shows
 * gold tiles where the event layer has an object and red tiles elsewhere. Skulls add and remove
 * themselves through addSkull and removeSkull, and that count caps new placements at maxSkulls.
 * The static instance is set in Awake and OnEnable and cleared in OnDisable.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

public class PVPArena : MonsterJumpGenerator {
    public static PVPArena instance;
    public TileObject pvpRed;
    public TileObject pvpGold;
    public TileObject skull;
    public SimpleMapLayer battleEventMap;

    /// <summary>
    /// Filled and emptied only by PVPSkull's Start and OnDestroy, not by playerDeath.
    /// </summary>
    List<PVPSkull> skulls = new List<PVPSkull>();

    public int maxSkulls = 24;

    void Awake() {
        instance = this;
    }

    private void OnEnable() {
        instance = this;
        // Drops skull references kept from an earlier activation.
        skulls.Clear();
    }

    public void test() {
        // Random trial death: an event flag, a name such as "Event4" (the integer Range upper
        // bound is exclusive, so the digit is 1 to 9) and no replay.
        bool isEvent = UnityEngine.Random.value > 0.5f;
        string name = isEvent ? "Event" : "Normal";
        name += UnityEngine.Random.Range(1, 10);
        playerDeath(isEvent, name, null);
    }

    void OnDisable() {
        instance = null;
    }

    public override TileObject getActual(int i, int j, out bool special, out string name) {
        special = battleEventMap != null && battleEventMap.getObject(i, j) != null;
        name = special ? "PVP-Event" : "PVP";
        return special ? pvpGold : pvpRed;
    }

    public void playerDeath(bool isEvent, string name, BattleReplay replay) {
        if (skulls.Count >= maxSkulls)
            return;

        List<Vector2Int> validCoords = new List<Vector2Int>();

        for (int i = 0; i < objects.tileMap.lines; i++) {
            for (int j = 0; j < objects.tileMap.cols; j++) {
                if (objects.validObject(skull, i, j, 0) && MainCamera.insideCamera(objects.tileMap.tileToPoint(i, j))) {
                    // && binds before ||, so event deaths go only on tiles the event layer covers,
                    // and normal deaths go on uncovered tiles, or on any tile if there is no event
                    // layer.
                    if (isEvent && battleEventMap != null && battleEventMap.getObject(i, j) != null || !isEvent && (battleEventMap == null || battleEventMap.getObject(i, j) == null)) {
                        validCoords.Add(new Vector2Int(i, j));
                    }
                }
            }
        }

        // With 5 valid tiles this yields 0 to 4; with none it yields 0, and the check below stops
        // the index from being used.
        int coordId = UnityEngine.Random.Range(0, validCoords.Count);

        if (validCoords.Count > 0) {
            Vector2Int skullCoords = validCoords[coordId];

            GameObject go = GameObject.Instantiate(skull.gameObject);
            TileObject skullObject = go.GetComponent<TileObject>();
            PVPSkull pvpSkull = skullObject.GetComponent<PVPSkull>();
            pvpSkull.playerName = name;
            pvpSkull.replay = replay;

            objects.placeObject(skullObject, skullCoords.x, skullCoords.y, 0);
        }
    }

    public void addSkull(PVPSkull skull) {
        skulls.Add(skull);
    }

    public void removeSkull(PVPSkull skull) {
        skulls.Remove(skull);
    }
}
