/*
 * Shows a discovery screen for one monster whose known flag has changed since the last check, and
 * logs an analytics event for it. Start takes a snapshot of every monster's flag, and Update
 * compares the live flags with that snapshot.
 */
using UnityEngine;

public class MonsterFoundManager : MonoBehaviour {

    public GameObject screen;
    public MonsterView monsterView;

    private bool[] lastKnow;
    static int delay = 5;
    int delayIteration;

    // Use this for initialization
    void Start() {
        lastKnow = new bool[MonsterAttrs.attrs.monstersAttrs.Length];
        for (int i = 0; i < lastKnow.Length; i++) {
            lastKnow[i] = MonsterAttrs.attrs.monstersAttrs[i].know;
        }
    }

    // Update is called once per frame
    void Update() {
        if (MultiplayerSocial.instance.isView()) {
            return;
        }

        // The counter is post-incremented, so the check runs on the 1st, 6th and 11th call, and so
        // on.
        if (delayIteration++ % delay != 0) {
            return;
        }

        if (!screen.activeSelf) {
            for (int i = 0; i < lastKnow.Length; i++) {
                if (lastKnow[i] != MonsterAttrs.attrs.monstersAttrs[i].know) {
                    lastKnow[i] = MonsterAttrs.attrs.monstersAttrs[i].know;
                    screen.SetActive(true);
                    monsterView.Build(MonsterAttrs.attrs.monstersAttrs[i].name);
                    Analytics.LogEvent("Monster_discovered", MonsterAttrs.attrs.monstersAttrs[i].section.ToString(), MonsterAttrs.attrs.monstersAttrs[i].name, 1);
                    // Only the first changed monster is shown and re-snapshotted; any others still
                    // differ and are shown on later checks, once the screen is closed.
                    break;
                }
            }
        }
    }

}
