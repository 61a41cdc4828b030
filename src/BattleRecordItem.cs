/*
 * Fills one battle-record row from a stored replay and, when pressed, hides the records list and
 * replays that battle. build must run before press, because press reads the info that build
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRecordItem : MonoBehaviour
{

    public Text player_A, player_B, durationText, dateText;
    public Color winColor;



    RecordInfo info;
    public void build(RecordInfo info)
    {
        this.info = info;
        BattleReplay replay = BattleReplay.deserialize(info.data);
        player_A.text = replay.player.playerName + " lv" + replay.player.level;
        if (replay.monster.isMonster)
        {
            var monsterData = MonsterAttrs.get(replay.monster.monsterName);
            player_B.text = TextLang.get("Monsters", ',', monsterData.showName);
        }
        else
        {
            player_B.text = replay.monster.playerName + " lv" + replay.monster.level;
        }
        // Winner 1 highlights the player side and 2 the opponent side; any other value colors
        // neither name.
        if (replay.winner == 1)
            player_A.color = winColor;
        if (replay.winner == 2)
            player_B.color = winColor;

        float duration = replay.getDuration();
        // Seconds are not zero-padded: 125 seconds gives 2 and Repeat 5, shown as "2:5".
        durationText.text = Mathf.FloorToInt(duration / 60) + ":" + Mathf.FloorToInt(Mathf.Repeat(duration, 60));
        dateText.text = info.date.ToShortDateString() + " " + info.date.ToShortTimeString();
    }

    public void press()
    {
        BattleReplay replay = BattleReplay.deserialize(info.data);
        BattleRecordsManager.instance.hide();
        MonsterCatchManager.replayHunt(replay);
    }
}
