// Stand-in for the Google Play Games plugin with real-time multiplayer (GooglePlayGames, GooglePlayGames.BasicApi.Multiplayer): not the real game server; sign-in succeeds, scores are kept, and the opponent is played through TestPeer.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        static PlayGamesPlatform() { Engine.OnReset += () => instance = null; }
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        /// <summary>
        /// Activate here only returns the shared instance, while the plugin's Activate also makes
        /// it Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() => Instance;

        bool authenticated;
        public RealTimeMultiplayerClient RealTime { get; } = new RealTimeMultiplayerClient();
        public bool IsAuthenticated() => authenticated;
        /// <summary>
        /// No sign-in UI appears here, and the callback gets true on a later frame, while the
        /// plugin's sign-in can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = true; Engine.Post(() => callback(true)); }
        public void ReportScore(long score, string board, Action<bool> callback) { TestPeer.scores.Add(new KeyValuePair<string, long>(board, score)); Engine.Post(() => callback(true)); }
    }

    // Stand-in only: the other side of the game server, for the example and tests.
    public static class TestPeer
    {
        internal class Room { internal RealTimeMultiplayerListener l; internal Participant opponent; internal bool connected; }
        internal static Room room;
        internal static List<Invitation> invitations = new List<Invitation>();
        internal static readonly Participant self = new Participant("Player", "p_1");
        static int invited;

        // The opponent's name in a room that a quick game or the invitation screen opens.
        public static string name = "Opponent";
        // What the game sent to the opponent, oldest first.
        public static readonly List<byte[]> outbox = new List<byte[]>();
        // Variant of the last quick game or invitation screen.
        public static uint variant;
        // Every score reported, as (leaderboard, score).
        public static readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();

        static TestPeer() { Engine.OnReset += () => { room = null; invitations.Clear(); invited = 0; name = "Opponent"; outbox.Clear(); variant = 0; scores.Clear(); }; }

        // An invitation from inviterName, pending until the game accepts or declines it.
        public static void Invite(string inviterName) { invited++; invitations.Add(new Invitation(new Participant(inviterName, "p_2"), "invitation_" + invited)); }

        // The opponent sends data; the game receives it on a later frame.
        public static void Receive(byte[] data)
        {
            var r = room;
            if (r != null && r.connected && r.opponent != null) Engine.Post(() => { if (room == r) r.l.OnRealTimeMessageReceived(true, r.opponent.ParticipantId, data); });
        }

        // The opponent leaves the room; the game is told on a later frame.
        public static void Leave()
        {
            var r = room;
            if (r?.opponent == null) return;
            var p = r.opponent;
            r.opponent = null;
            Engine.Post(() => { if (r.connected) r.l.OnPeersDisconnected(new[] { p.ParticipantId }); else r.l.OnParticipantLeft(p); });
        }

        internal static void Open(string opponentName, RealTimeMultiplayerListener l)
        {
            var r = room = new Room { l = l, opponent = new Participant(opponentName, "p_2") };
            Engine.Post(() =>
            {
                if (room != r) return;
                l.OnRoomSetupProgress(50);
                Engine.Post(() =>
                {
                    if (room != r) return;
                    r.connected = r.opponent != null;
                    if (!r.connected) room = null;
                    l.OnRoomConnected(r.connected);
                });
            });
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        internal Participant(string name, string id) { DisplayName = name; ParticipantId = id; }
        public string DisplayName { get; }
        public string ParticipantId { get; }
    }

    public class Invitation
    {
        internal Invitation(Participant inviter, string id) { Inviter = inviter; InvitationId = id; }
        public Participant Inviter { get; }
        public string InvitationId { get; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    // A room holds the player and one opponent.
    public class RealTimeMultiplayerClient
    {
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) =>
            CreateQuickGame(minOpponents, maxOpponents, variant, 0, listener);

        /// <summary>
        /// minOpponents, maxOpponents and exclusiveBitmask are ignored in this stub, while the
        /// plugin matches players by them.
        /// </summary>
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitmask, RealTimeMultiplayerListener listener)
        {
            TestPeer.variant = variant;
            TestPeer.Open(TestPeer.name, listener);
        }

        /// <summary>
        /// No invitation screen is shown here: the stub opens a room with TestPeer.name as a quick
        /// game does, while the plugin lets the player choose whom to invite.
        /// </summary>
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) =>
            CreateQuickGame(minOpponents, maxOpponents, variant, 0, listener);

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            var i = TestPeer.invitations.Find(x => x.InvitationId == invitationId);
            if (i == null) { Engine.Post(() => listener.OnRoomConnected(false)); return; }
            TestPeer.invitations.Remove(i);
            TestPeer.Open(i.Inviter.DisplayName, listener);
        }

        public void DeclineInvitation(string invitationId) => TestPeer.invitations.RemoveAll(x => x.InvitationId == invitationId);

        public void GetAllInvitations(Action<Invitation[]> callback) { var a = TestPeer.invitations.ToArray(); Engine.Post(() => callback(a)); }

        public List<Participant> GetConnectedParticipants()
        {
            var r = TestPeer.room;
            var list = new List<Participant>();
            if (r != null && r.connected) { list.Add(TestPeer.self); if (r.opponent != null) list.Add(r.opponent); }
            return list;
        }

        public Participant GetSelf() => TestPeer.room != null ? TestPeer.self : null;

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            var r = TestPeer.room;
            if (r != null && r.connected && r.opponent?.ParticipantId == participantId) TestPeer.outbox.Add(data);
        }

        public void LeaveRoom()
        {
            var r = TestPeer.room;
            if (r == null) return;
            TestPeer.room = null;
            Engine.Post(() => r.l.OnLeftRoom());
        }
    }
}
