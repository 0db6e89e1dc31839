// Stands in for Google's real-time room server: a plain relay on the loopback address of GAME_ROOM_SERVER (default
// 127.0.0.1:7780; port 0 picks a free one), printing "listening on ADDRESS:PORT" and running until killed.
// One line per command; names are URI-escaped, message bytes base64.
//   from a game: HELLO name | QUICK roomSize variant | INVITE | ACCEPT [invitationId] | DECLINE invitationId
//                | MSG participantId|* reliable(1/0) bytes | LEAVE
//   to a game:   ROOM yourId id name id name... | FAIL | INVITE invitationId inviterId inviterName
//                | MSG senderId reliable bytes | LEFT participantId
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

class Player
{
	public int Number;
	public string Id, Name, Quick; // Quick: "size variant" while waiting for a quick game
	public StreamWriter Out;
	public List<Player> Room; // the room it is in, or waits in as an inviter
}

class Invite
{
	public string Id;
	public Player From, To;
}

static class Program
{
	static readonly object gate = new object();
	static readonly List<Player> players = new List<Player>(); // signed in (said HELLO)
	static readonly List<Invite> invites = new List<Invite>();
	static int count;

	static void Main() {
		string[] address = (Environment.GetEnvironmentVariable("GAME_ROOM_SERVER") ?? "127.0.0.1:7780").Split(':');
		var listener = new TcpListener(IPAddress.Parse(address[0]), int.Parse(address[1]));
		listener.Start();
		Console.WriteLine("listening on " + listener.LocalEndpoint);
		for (;;) {
			TcpClient tcp = listener.AcceptTcpClient();
			new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient tcp) {
		Player p;
		lock (gate) {
			p = new Player { Number = ++count, Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
			p.Id = "p" + p.Number;
		}
		try {
			var reader = new StreamReader(tcp.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null)
				lock (gate)
					Handle(p, line.Split(' '));
		} catch (Exception) {
		}
		lock (gate) {
			DropInvites(p, null);
			Leave(p);
			players.Remove(p);
		}
		tcp.Dispose();
	}

	static void Handle(Player p, string[] w) {
		if (p.Name == null && w[0] != "HELLO")
			return;
		switch (w[0]) {
		case "HELLO":
			p.Name = w[1];
			if (!players.Contains(p))
				players.Add(p);
			break;
		case "QUICK":
			Leave(p);
			p.Quick = w[1] + " " + w[2];
			var group = players.FindAll(o => o.Quick == p.Quick);
			if (group.Count >= int.Parse(w[1]))
				Form(group.GetRange(0, int.Parse(w[1])));
			break;
		case "INVITE":
			Leave(p);
			Player to = players.Find(o => o != p && o.Room == null && o.Quick == null);
			if (to == null) {
				Say(p, "FAIL");
				break;
			}
			p.Room = new List<Player> { p };
			var invite = new Invite { Id = "i" + ++count, From = p, To = to };
			invites.Add(invite);
			Say(to, "INVITE " + invite.Id + " " + p.Id + " " + p.Name);
			break;
		case "ACCEPT":
			Leave(p);
			Invite accepted = invites.FindLast(i => i.To == p && (w.Length < 2 || i.Id == w[1]));
			if (accepted == null) {
				Say(p, "FAIL");
				break;
			}
			invites.Remove(accepted);
			Form(new List<Player> { accepted.From, p });
			break;
		case "DECLINE":
			DropInvites(p, w[1]);
			break;
		case "MSG":
			if (p.Room != null)
				foreach (Player o in p.Room)
					if (o != p && (w[1] == "*" || w[1] == o.Id))
						Say(o, "MSG " + p.Id + " " + w[2] + " " + w[3]);
			break;
		case "LEAVE":
			Leave(p);
			break;
		}
	}

	// Makes a room of the players, ordered by participant id, and tells each of them who is in it.
	static void Form(List<Player> room) {
		room.Sort((a, b) => a.Number - b.Number);
		string members = "";
		foreach (Player o in room) {
			o.Quick = null;
			o.Room = room;
			members += " " + o.Id + " " + o.Name;
		}
		foreach (Player o in room)
			Say(o, "ROOM " + o.Id + members);
	}

	// Takes the player out of the quick-game queue and out of its room (telling the others), and drops its invitations.
	static void Leave(Player p) {
		p.Quick = null;
		invites.RemoveAll(i => i.From == p);
		if (p.Room == null)
			return;
		p.Room.Remove(p);
		foreach (Player o in p.Room)
			Say(o, "LEFT " + p.Id);
		p.Room = null;
	}

	// Drops the invitations to the player (the one with that id, or all), telling each inviter that the player left.
	static void DropInvites(Player p, string id) {
		foreach (Invite i in invites.FindAll(i => i.To == p && (id == null || i.Id == id))) {
			invites.Remove(i);
			Say(i.From, "LEFT " + p.Id);
		}
	}

	static void Say(Player p, string line) {
		try {
			p.Out.WriteLine(line);
		} catch (Exception) {
		}
	}
}
