// Stands in for the Google Play Games plugin's real-time multiplayer (participants, invitations, the room listener and
// PlayGamesPlatform.Instance.RealTime): rooms met through stubs/PlayGamesRoomServer on GAME_ROOM_SERVER (default
// 127.0.0.1:7780), one line per command (names URI-escaped, message bytes in base64; the server's file lists the lines).
// Replies and messages are handled on the game's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant
	{
		public Participant(string participantId, string displayName) { ParticipantId = participantId; DisplayName = displayName; }
		public string ParticipantId { get; }
		public string DisplayName { get; }
		public override bool Equals(object other) { var p = other as Participant; return p != null && p.ParticipantId == ParticipantId; }
		public override int GetHashCode() { return ParticipantId.GetHashCode(); }
	}

	public class Invitation
	{
		public Invitation(string invitationId, Participant inviter) { InvitationId = invitationId; Inviter = inviter; }
		public string InvitationId { get; }
		public Participant Inviter { get; }
	}

	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class RealTimeMultiplayerClient
	{
		readonly PlayGamesPlatform platform;
		TcpClient conn;
		StreamWriter writer;
		RealTimeMultiplayerListener listener; // set from a create or accept until the room is left
		List<Participant> room; // the members, by participant id, once the room is connected
		string selfId;

		internal RealTimeMultiplayerClient(PlayGamesPlatform platform) { this.platform = platform; }

		/// <summary>
		/// Only minOpponents + 1 and variant reach the server, and maxOpponents is ignored. The
		/// plugin, by contrast, can fill the room up to maxOpponents.
		/// </summary>
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Begin("QUICK " + (minOpponents + 1) + " " + variant, l, true); }

		/// <summary>
		/// The counts and variant are ignored and no invitation screen is shown, unlike the plugin,
		/// which opens its player-selection UI.
		/// </summary>
		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Begin("INVITE", l, true); }

		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener l) { Begin("ACCEPT " + invitationId, l, false); }

		/// <summary>
		/// No inbox UI is shown here, unlike the plugin, which lets the player pick an invitation.
		/// </summary>
		public void AcceptFromInbox(RealTimeMultiplayerListener l) { Begin("ACCEPT", l, false); }

		public void DeclineInvitation(string invitationId) { Send("DECLINE " + invitationId); }

		public void SendMessageToAll(bool reliable, byte[] data) { SendMessage(reliable, "*", data); }

		public void SendMessage(bool reliable, string participantId, byte[] data) {
			if (room != null)
				Send("MSG " + participantId + " " + (reliable ? 1 : 0) + " " + Convert.ToBase64String(data));
		}

		public Participant GetSelf() { return room == null ? null : room.Find(p => p.ParticipantId == selfId); }

		public List<Participant> GetConnectedParticipants() { return room == null ? new List<Participant>() : new List<Participant>(room); }

		public bool IsRoomConnected() { return room != null; }

		public void LeaveRoom() {
			var l = listener;
			if (l == null)
				return;
			listener = null;
			room = null;
			Send("LEAVE");
			PlayGamesPlatform.Post(l.OnLeftRoom);
		}

		void Begin(string command, RealTimeMultiplayerListener l, bool progress) {
			listener = l;
			room = null;
			if (!Send(command)) {
				listener = null;
				PlayGamesPlatform.Post(() => l.OnRoomConnected(false));
			} else if (progress)
				PlayGamesPlatform.Post(() => l.OnRoomSetupProgress(20f));
		}

		bool Send(string line) {
			if (!Connect())
				return false;
			try {
				writer.WriteLine(line);
				return true;
			} catch (Exception) {
				Close();
				return false;
			}
		}

		// Signs in to the room server (after the player's sign-in, so that invitations reach this player).
		internal bool Connect() {
			if (conn != null)
				return true;
			if (!platform.IsAuthenticated())
				return false;
			string[] address = (Environment.GetEnvironmentVariable("GAME_ROOM_SERVER") ?? "127.0.0.1:7780").Split(':');
			var c = new TcpClient();
			try {
				c.Connect(address[0], int.Parse(address[1]));
			} catch (SocketException) {
				c.Dispose();
				return false;
			}
			conn = c;
			writer = new StreamWriter(c.GetStream()) { AutoFlush = true };
			var reader = new StreamReader(c.GetStream());
			new Thread(() => {
				try {
					string line;
					while ((line = reader.ReadLine()) != null) {
						string[] words = line.Split(' ');
						PlayGamesPlatform.Post(() => { if (conn == c) Handle(words); });
					}
				} catch (Exception) {
				}
				PlayGamesPlatform.Post(() => { if (conn == c) Dropped(); });
			}) { IsBackground = true }.Start();
			return Send("HELLO " + Uri.EscapeDataString(platform.PlayerName));
		}

		internal void Close() {
			if (conn != null)
				conn.Dispose();
			conn = null;
			writer = null;
			listener = null;
			room = null;
		}

		void Dropped() {
			var l = listener;
			bool inRoom = room != null;
			Close();
			if (l == null)
				return;
			if (inRoom)
				l.OnLeftRoom();
			else
				l.OnRoomConnected(false);
		}

		void Handle(string[] w) {
			if (w[0] == "INVITE" && platform.InvitationDelegate != null)
				platform.InvitationDelegate(new Invitation(w[1], new Participant(w[2], Uri.UnescapeDataString(w[3]))), false);
			var l = listener;
			if (l == null)
				return;
			switch (w[0]) {
			case "ROOM":
				selfId = w[1];
				room = new List<Participant>();
				for (int i = 2; i + 1 < w.Length; i += 2)
					room.Add(new Participant(w[i], Uri.UnescapeDataString(w[i + 1])));
				l.OnRoomConnected(true);
				break;
			case "FAIL":
				listener = null;
				l.OnRoomConnected(false);
				break;
			case "LEFT":
				if (room != null)
					room.RemoveAll(p => p.ParticipantId == w[1]);
				l.OnPeersDisconnected(new[] { w[1] });
				break;
			case "MSG":
				l.OnRealTimeMessageReceived(w[2] == "1", w[1], Convert.FromBase64String(w[3]));
				break;
			}
		}
	}
}
