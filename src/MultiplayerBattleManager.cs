/*
 * Runs a two-player real-time battle over Google Play Games. A start call passes through version,
 * login, social and affinity checks, then opens a room. OnRoomConnected calls Prepare, which swaps
 * player info, and Update starts the hunt once both sides have that info or reports an error on
 * timeout. After that, each message carries one type byte and a serialized payload, and finish
 * leaves the room and resets the stage so that new battles and invitations can be accepted.
 */
using System.Collections.Generic;
using System;
using System.IO;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// As the room listener, this class receives the platform callbacks below, which drive the stage
/// changes.
/// </summary>
public class MultiplayerBattleManager : UnityEngine.MonoBehaviour, RealTimeMultiplayerListener {

    public static MultiplayerBattleManager instance;

    public MultiplayerWaitRoomScreen waitRoomScreen;
    [NonSerialized]
    public bool active;

    /// <summary>
    /// This is the number of seconds to wait for the info exchange, measured against unscaled time,
    /// so a paused time scale does not stop the timeout.
    /// </summary>
    public float timeout = 20;

    public int maxTime = 120;

    /// <summary>
    /// points is the event reward for a win in mode 2, and pvp_coins is the largest coin reward in
    /// mode 1.
    /// </summary>
    public int points = 100, pvp_coins = 3;

    [NonSerialized]
    public string youName;
    [NonSerialized]
    public string opponentName;

    /// <summary>
    /// This is the first byte of every outgoing message; receivers dispatch on it.
    /// </summary>
    const byte START_MSG = 0, END_MSG = 1, ACTION_MSG = 2;

    const byte FINDING_STAGE = 1, PREPARE_STAGE = 2, GAME_STAGE = 5, END_STAGE = 6;

    private string opponentID;
    private float t0;
    private bool isEnd;

    private bool isStart;

    private float timeoutTime;

    /// <summary>
    /// Stage 0 means idle; both new battles and the handling of an invitation require it.
    /// </summary>
    private int stage;

    private bool infoDataUploaded, infoDataDownloaded;
    private BattleEntityInfo youInfo, opponentInfo;

    private bool isInvitation;
    [NonSerialized]
    public int battleMode;

    Invitation invitation;

    void Awake() {
        instance = this;
        // This starts the invitation polling loop, which is then rescheduled by _getInvitations,
        // Yes and No.
        Invoke("getInvitations", 1);
    }

    void Update() {
        if (isInvitation && stage == 0) {
            print("Invitation :" + invitation.Inviter.DisplayName);
            AskManager.show(invitation.Inviter.DisplayName + " " + TextLang.get("player_invite"), gameObject);
            isInvitation = false;
        } else if (active) {
            if (stage == FINDING_STAGE) {
            } else if (stage == PREPARE_STAGE) {
                if (!infoDataUploaded) {
                    sendInfoData();
                }
                // The hunt starts only after our info has been sent and the opponent's info has
                // arrived. Until then, unscaled time is added up toward the timeout.
                if (infoDataUploaded && infoDataDownloaded) {
                    waitRoomScreen.gameObject.SetActive(false);
                    MonsterCatchManager.startHunt(youInfo, opponentInfo, gameObject);
                    if (battleMode == 2) {
                        BattleEventManager.instance.startBattleEvent();
                    }
                    // isStart switches every later exit from finish() to
                    // MonsterCatchManager.endHunt.
                    stage = GAME_STAGE;
                    isStart = true;
                } else {
                    timeoutTime += UnityEngine.Time.unscaledDeltaTime;
                    if (timeoutTime > timeout) {
                        error();
                    }
                }
            } else if (stage == GAME_STAGE) {
                List<Participant> list = GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
                // An empty connected list during the game is treated as our own exit.
                if (list.Count == 0) {
                    youWannaFinish();
                }
            }
        }
    }

    /// <summary>
    /// Before the hunt starts, this only tears down the room. After the start, it ends the hunt
    /// with false, while opponent exits and errors pass true.
    /// </summary>
    void youWannaFinish() {
        if (isStart) {
            MonsterCatchManager.endHunt(false);
        } else {
            finish();
        }
    }

    void opponentWannaFinish() {
        if (isStart) {
            MonsterCatchManager.endHunt(true);
        } else {
            finish();
        }
    }

    void error() {
        MsgManager.show(TextLang.get("multiplayer_failed"));
        if (isStart) {
            MonsterCatchManager.endHunt(true);
        } else {
            finish();
        }
    }

    public void _getInvitations(Invitation[] invitations) {
        // The first pending invitation is stored for Update to show. If there are none, or a
        // battle is in progress, polling repeats after 3 seconds. Once an invitation is stored,
        // polling stops until Yes or No restarts it.
        if (stage == 0 && invitations.Length > 0) {
            invitation = invitations[0];
            isInvitation = true;
        } else {
            Invoke("getInvitations", 3);
        }
    }

    void Yes() {
        // Accepting uses battle mode 0, the same as friend battles, with the wait room in waiting
        // mode. The invitation is accepted only if all checks pass, and it is declined otherwise.
        _startBattle((bool success) => {
            if (success) {
                GooglePlayGames.PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, this);
                Invoke("getInvitations", 1);
            } else {
                GooglePlayGames.PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitation.InvitationId);
                Invoke("getInvitations", 1);
            }
        }, 0, true);
    }

    public void No() {
        GooglePlayGames.PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitation.InvitationId);
        Invoke("getInvitations", 1);
    }

    public void getInvitations() {
        if (GooglePlayGames.PlayGamesPlatform.Instance != null && GooglePlayGames.PlayGamesPlatform.Instance.RealTime != null) {
            GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetAllInvitations(_getInvitations);
        }
    }

    public void StartFriendBattle() {
        StartBattle(false, 2);
    }

    public void StartBattle(bool eventMode = false, int playerType = 0) {
        if (stage == 0) {
            if (eventMode) {
                // Event battles first fetch the event and start only if it still has battles left.
                // If the fetch fails, nothing is shown.
                BattleEventManager.instance.getEvent((bool success) => {
                    if (success) {
                        if (BattleEventManager.instance.hasBattles()) {
                            _startBattle(eventMode, playerType);
                        } else {
                            MsgManager.show(TextLang.get("no_battles_left"));
                        }
                    }
                });
            } else {
                _startBattle(eventMode, playerType);
            }
        }
    }

    void _startBattle(bool eventMode = false, int playerType = 0) {
        _startBattle((bool success) => {
            if (success) {
                if (playerType == 0) {
                    // The quick-match variant groups players by rank band. For example, a rank of
                    // 7 and a pvpFilter of 5 give 1 + 1 = 2, so only players in the same band are
                    // matched.
                    GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)(1 + Stars.instance.rank / MultiplayerSocial.instance.config.pvpFilter), this);
                } else if (playerType == 1) {
                    int maxWeapon = Globals.weapons.getMax();
                    // The variant holds a single bit for the highest weapon, so only players with
                    // the same highest weapon are matched, e.g. maxWeapon 4 gives 16.
                    GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)(1 << maxWeapon), this);
                } else {
                    GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(1, 1, 0, this);
                }
                print("Multiplayer: Finding Players");
            }   
        },(playerType == 2? 0 : (eventMode?2:1)));
    }

    void _startBattle(Action<bool> action, int battleMode, bool waiting = false) {
        // The steps are chained: version check, Play Games login, social load and affinity fetch.
        // Every failure reports false to the callback, so a caller such as Yes can decline.
        if (MultiplayerSocial.instance.isMaxVersion()) {
            MultiplayerSocial.instance.login((bool success) => {
                if (success) {
                    SocialController.instance.LoadSocial((bool success2) => {
                        if (success2) {
                            AffinityManager.instance.get((Element e) => {
                                this.battleMode = battleMode;
                                // Resetting here clears flags left from a previous battle before
                                // the new room can deliver messages.
                                resetVars();
                                waitRoomScreen.gameObject.SetActive(true);
                                if (waiting) {
                                    waitRoomScreen.Waiting();
                                } else {
                                    waitRoomScreen.Find();
                                }
                                stage = FINDING_STAGE;
                                timeoutTime = 0;
                                if (action != null) {
                                    action(true);
                                }
                            });
                        } else {
                            MsgManager.show("Multiplayer Error: Failed login Play Games");
                            if (action != null) {
                                action(false);
                            }
                        }
                    });
                } else {
                    MsgManager.show("Multiplayer Error: Failed login social");
                    if (action != null) {
                        action(false);
                    }
                }
            }, true);
        } else {
            MsgManager.show(TextLang.get("update_app"));
            if (action != null) {
                action(false);
            }
        }
    }

    void resetVars() {
        active = true;
        isEnd = false;
        isStart = false;
        timeoutTime = 0;
        infoDataUploaded = false;
        infoDataDownloaded = false;
    }

    void Prepare() {
        // The screen is kept awake during the battle; finish restores the system setting.
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        // Any participant other than self is taken as the opponent, and its ID is the target of
        // every later SendMessage.
        List<Participant> list = GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
        foreach (Participant p in list) {
            print("Multiplayer: Player ID: " + p.ParticipantId + ", name: " + p.DisplayName);
            if (!p.ParticipantId.Equals(GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)) {
                opponentName = p.DisplayName;
                opponentID = p.ParticipantId;
            } else {
                youName = p.DisplayName;
            }
        }
        stage = PREPARE_STAGE;
        timeoutTime = 0;
        waitRoomScreen.Prepare();
        sendInfoData();
    }

    void sendInfoData() {
        MemoryStream stream = new MemoryStream();
        // A fresh default info is built on each send and kept in youInfo, which Win later compares
        // with the opponent's info.
        youInfo = BattleEntityInfo.getDefault();
        stream.WriteByte(START_MSG);
        byte[] msg = youInfo.serialize();
        stream.Write(msg, 0, msg.Length);
        GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, stream.ToArray());
        infoDataUploaded = true;
        print("Multiplayer: Start msg send");
    }

    public void sendActionData(BattleAction action) {
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(ACTION_MSG);
        byte[] msg = action.serialize();
        stream.Write(msg, 0, msg.Length);
        GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, stream.ToArray());
        print("Multiplayer: Action msg send");
    }

    public void OnRoomSetupProgress(float percent) {
        print("Multiplayer: room setup progress, " + percent + "%");
    }

    public void OnRoomConnected(bool success) {
        if (!success) {
            error();
            print("Multiplayer: room connected failed");
        } else {
            Prepare();
            print("Multiplayer: room connected success");
        }
    }

    public void OnLeftRoom() {
        print("Multiplayer: I left the room");
        youWannaFinish();
    }

    public void OnParticipantLeft(Participant participant) {
        print("Multiplayer: Opponent left the room, " + participant.ParticipantId);
        opponentWannaFinish();
    }

    public void OnPeersConnected(string[] participantIds) {
        print("Multiplayer: On Peers Connected, " + String.Join(", ", participantIds));
    }

    public void OnPeersDisconnected(string[] participantIds) {
        print("Multiplayer: On Peers Disconnected, " + String.Join(", ", participantIds));
        opponentWannaFinish();
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
        // Messages that arrive outside a battle, or that have no type byte, are dropped.
        if (!active) {
            return;
        }
        if (data == null || data.Length < 1) {
            return;
        }
        MemoryStream stream = new MemoryStream(data);
        // The payload is everything after the type byte; for example, 5 bytes of data give a type
        // and a 4-byte payload. Unknown types are ignored.
        byte[] msg = new byte[data.Length - 1];
        byte type = (byte)stream.ReadByte();
        stream.Read(msg, 0, msg.Length);
        switch (type) {
            case START_MSG:
                opponentInfo = BattleEntityInfo.deserialize(msg);
                infoDataDownloaded = true;
                print("Multiplayer: Start msg received");
                break;
            case ACTION_MSG:
                BattleAction action = BattleAction.deserialize(msg);
                MonsterCatchManager.doAction(action);
                print("Multiplayer: Action msg received");
                break;
        }
    }

    public void finish() {
        // The active guard makes repeat calls harmless, since several exit paths can reach this
        // method for one battle.
        if (!active) {
            return;
        }
        print("Finish battle");
        GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        waitRoomScreen.gameObject.SetActive(false);
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
        active = false;
        // Resetting to stage 0 lets Update show invitations again and allows StartBattle.
        stage = 0;
    }

    public void cancel() {
        youWannaFinish();
    }



    public void Win() {
        // Friend and invitation battles (mode 0) give no reward.
        if (battleMode == 0) {
            return;
        }
        MissionRewardAttr reward = new MissionRewardAttr();
        if (battleMode == 1) {
            reward.pvpCoin = true;
            // The coins scale with the opponent's max HP relative to ours. For example, with ours
            // at 300 and 3 coins, n is 100; an opponent with 240 gives 2, and one with 600 is
            // clamped to 3.
            float n = youInfo.maxHP / (float)pvp_coins;
            reward.value = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.RoundToInt(opponentInfo.maxHP / n),1, pvp_coins);
        } else if (battleMode == 2) {
            reward.eventPt = true;
            reward.value = points;
        }
        RewardScreen.show(reward);

        reward.process();//Dar recompensa
    }

    public void Lose() {
    }

    byte[] buildMsg(byte[] msg, int value, int i) {
        // The int is written little-endian into four bytes starting at i; 0x01020304 is stored as
        // 04 03 02 01.
        msg[i] = (byte)((value >> 0) & 0xFF);
        msg[i + 1] = (byte)((value >> 8) & 0xFF);
        msg[i + 2] = (byte)((value >> 16) & 0xFF);
        msg[i + 3] = (byte)((value >> 24) & 0xFF);
        return msg;
    }

    int msgToInt(byte[] msg, int i) {
        // This reads back the four little-endian bytes that buildMsg wrote at the same offset.
        return (int)msg[i] | ((int)msg[i + 1] << 8) | ((int)msg[i + 2] << 16) | ((int)msg[i + 3] << 24);
    }
}
