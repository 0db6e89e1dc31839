using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Msg = GooglePlayMultiplayerMessenger;

/// <summary>The room server (stubs/PlayGamesRoomServer) on a free loopback port, stopped on Dispose.</summary>
sealed class RoomServer : IDisposable
{
	readonly Process process;
	public readonly string Address;

	public RoomServer()
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PlayGamesRoomServer.dll")) { RedirectStandardOutput = true, UseShellExecute = false };
		start.Environment["GAME_ROOM_SERVER"] = "127.0.0.1:0";
		process = Process.Start(start);
		Address = process.StandardOutput.ReadLine().Substring("listening on ".Length);
	}

	public void Dispose()
	{
		process.Kill();
		process.Dispose();
	}
}

/// <summary>
/// Two players meet in a room of the room server and play each other.
/// </summary>
public class OnlineTests
{
	static GameProcess Player(string name, RoomServer server)
	{
		return new GameProcess(GameProcess.Prefs("UseGooglePlay\ti\t2"), "GAME_PLAYER_NAME=" + name, "GAME_ROOM_SERVER=" + server.Address);
	}

	/// <summary>The commands run on both devices at once; their screens, A's first.</summary>
	static string[] Both(GameProcess a, GameProcess b, params string[] commands)
	{
		Task<string> onA = Task.Run(() => a.Show(commands));
		string onB = b.Show(commands);
		return new[] { onA.Result, onB };
	}

	/// <summary>Both devices wait, a quarter second at a time, until each screen shows its text.</summary>
	static string[] Until(GameProcess a, GameProcess b, string onA, string onB)
	{
		string[] screens = null;
		for (int i = 0; i < 80; i++)
		{
			screens = Both(a, b, "wait 0.25");
			if (screens[0].Contains(onA) && screens[1].Contains(onB))
				return screens;
		}
		Assert.Fail("A never showed '" + onA + "' with B showing '" + onB + "':\n" + screens[0] + "\n" + screens[1] + a.Errors + b.Errors);
		return null;
	}

	[Fact]
	public void TwoPlayersAutoMatchPlayARoundAndCountDownAgainAfterARematch()
	{
		using (var server = new RoomServer())
		using (var b = Player("B", server))
		{
			// B signs in (1.5 s after its start) before A starts: B's device is first in the room and hosts it.
			b.Show("wait 2");
			using (var a = Player("A", server))
			{
				Both(a, b, "wait 3", "tap TopToSecondButton", "wait 1", "tap MultiplayerButton", "wait 0.5", "tap MessageLeftButton");
				string[] countdown = Until(a, b, "text PlayerTomato2Name: A", "text PlayerTomatoName: B");
				foreach (string screen in countdown)
				{
					Assert.Contains("level Survival", screen);
					Assert.Contains("text PlayerTomatoName: B", screen);
					Assert.Contains("text PlayerTomato2Name: A", screen);
					Assert.Equal(2, screen.Split('\n').Count(line => line.StartsWith("light SpotLight")));
				}

				// Tilted hard during the countdown, B's tomato leaves its light on the first frames of play.
				b.Show("tilt 30 -0.2");
				Until(a, b, "text ScoreLine3: You Win", "text ScoreLine3: You Lost");
				Both(a, b, "wait 1.2");

				Assert.Contains("Re-match request sent", a.Show("tap EncoreButton"));
				Until(a, b, "Re-match request sent", "text MessageText: Opponent request a re-match!");
				b.Show("wait 0.3", "tap MessageRightButton");
				// The camera comes back from the score board as the lights count down.
				string[] again = Until(a, b, "text PlayerTomato2Name: A", "text PlayerTomato2Name: A");
				Assert.All(again, screen => Assert.Matches("light SpotLight cookie Cookies/[123]", screen));
				Assert.DoesNotContain("Exception", a.Errors + b.Errors);
			}
		}
	}

	/// <summary>
	/// GooglePlayMultiplayerMessenger and GeneralNetworkManagerScript inside this process: the numbering, the ready
	/// checks, the bytes that the game writes into a room and reads back, and the host's win check.
	/// </summary>
	[Collection("InProcess")]
	public class Rules
	{
		static byte[] Uid(string id, int number)
		{
			return new byte[] { 0 }.Concat(BitConverter.GetBytes(id.Length)).Concat(Encoding.ASCII.GetBytes(id)).Append((byte)number).ToArray();
		}

		static string Hex(params float[] values)
		{
			return string.Join("-", values.Select(v => BitConverter.ToString(BitConverter.GetBytes(v))));
		}

		static byte[] Bytes(string hex)
		{
			return hex.Split('-').Select(h => Convert.ToByte(h, 16)).ToArray();
		}

		static int[] Numbers()
		{
			return GeneralNetworkManagerScript.INSTANCE.GetClients().Select(c => c.UID).ToArray();
		}

		/// <summary>In the menu, the game hosts a room that it alone has joined: its number is 0.</summary>
		static GeneralNetworkManagerScript HostAlone()
		{
			InProcess.Load("MainMenu");
			GeneralNetworkManagerScript net = GeneralNetworkManagerScript.INSTANCE;
			net.SetupServer();
			net.SetUpOwnClient("host");
			net.AddClient("host");
			return net;
		}

		[Fact]
		public void TheHostTakesZeroOthersTakeUniqueNumbersUpTo255NumbersForUnknownIdsAreDroppedAndReadinessIsCheckedAndReset()
		{
			GeneralNetworkManagerScript net = HostAlone();
			try
			{
				// On a worker, so that a numbering that cannot place all 255 others fails instead of spinning.
				Assert.True(Task.Run(() => { for (int i = 1; i <= 255; i++) net.AddClient("guest" + i); }).Wait(10000));
				Assert.Equal(Enumerable.Range(0, 256), Numbers());
				Assert.Equal("host", net.GetClientFromUID(0).UIDString);
				Assert.Equal(0, net.LocalUID);

				// Ready: header 1, the player's number.
				for (int uid = 0; uid < 255; uid++)
					Msg.RecieveMessage(new byte[] { 1, (byte)uid });
				Assert.False(net.CheckAllReady());
				Msg.RecieveMessage(new byte[] { 1, 255 });
				Assert.True(net.CheckAllReady());
				net.ResetAllReady();
				Assert.False(net.CheckAllReady());
				// A participant who leaves takes its number along: the room counts one fewer.
				Assert.True(net.RemoveClient("guest7"));
				Assert.Equal(255, Numbers().Length);

				// A client numbers nobody; the host's numbers reach it as header 0, the id's length, the id, the number.
				net.SetupClient();
				net.SetUpOwnClient("guest");
				net.AddClient("host");
				net.AddClient("guest");
				Assert.Empty(Numbers());
				Msg.RecieveMessage(Uid("guest", 42));
				Msg.RecieveMessage(Uid("host", 0));
				Msg.RecieveMessage(Uid("stranger", 7));
				Assert.Equal(new[] { 0, 42 }, Numbers());
				Assert.Equal(42, net.LocalUID);
			}
			finally
			{
				net.Disconnect();
			}
		}

		[Fact]
		public void AHostWhoseTomatoIsLostWithNoneStandingLosesTheRound()
		{
			GeneralNetworkManagerScript net = HostAlone();
			try
			{
				InProcess.Load("Survival");
				SceneManagerScript scene = SceneManagerScript.INSTANCE;
				FramesUntil(() => scene.State == SceneManagerScript.SceneStateE.Play);
				((CharacterScript)scene.Characters[0]).Trans.position = Vector3.zero;
				FramesUntil(() => scene.State != SceneManagerScript.SceneStateE.Play);
				Assert.Equal(SceneManagerScript.SceneStateE.LosingOnStage, scene.State);
				Assert.Equal("You Lost", scene.GetComponentInChildren<ScoreBoardScript>().Line3.text);
			}
			finally
			{
				net.Disconnect();
			}
		}

		/// <summary>A second player in the room, made of a bare connection: it keeps every message that the game sends.</summary>
		sealed class Peer : IDisposable
		{
			readonly TcpClient tcp = new TcpClient();
			readonly StreamReader reader;
			readonly List<string> got = new List<string>();
			public readonly string Id;

			public Peer(string address)
			{
				tcp.Connect("127.0.0.1", int.Parse(address.Split(':')[1]));
				tcp.ReceiveTimeout = 5000;
				reader = new StreamReader(tcp.GetStream());
				var writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
				writer.WriteLine("HELLO Peer");
				writer.WriteLine("QUICK 2 0");
				string[] room;
				while ((room = reader.ReadLine().Split(' '))[0] != "ROOM") { }
				Id = room[1];
			}

			/// <summary>The first message not yet taken whose bytes (hex, "03-01-...") start so; waits up to 5 s for it.</summary>
			public string Take(string start)
			{
				for (;;)
				{
					string found = got.Find(m => m.StartsWith(start));
					if (found != null)
					{
						got.Remove(found);
						return found;
					}
					string[] w = reader.ReadLine().Split(' ');
					if (w[0] == "MSG")
						got.Add(BitConverter.ToString(Convert.FromBase64String(w[3])));
				}
			}

			public void Dispose()
			{
				tcp.Dispose();
			}
		}

		static void FramesUntil(Func<bool> done)
		{
			for (int i = 0; i < 300 && !done(); i++)
				Engine.Frame();
			Assert.True(done());
		}

		[Fact]
		public void TheHostWritesEachMessageInItsLayoutReadsThemBackIgnoresShortOrMalformedOnesAndWinsWhenTheOtherTomatoIsLost()
		{
			using (var server = new RoomServer())
			{
				Environment.SetEnvironmentVariable("GAME_ROOM_SERVER", server.Address);
				PlayGamesPlatform play = PlayGamesPlatform.Instance;
				GeneralNetworkManagerScript net = GeneralNetworkManagerScript.INSTANCE;
				try
				{
					InProcess.Load("MainMenu");
					Vector2 still = GameManager.GetInstance().Offset;
					Input.acceleration = new Vector3(still.x, still.y, -1);
					play.SignOut();
					play.localUser.Authenticate(ok => { });
					InProcess.Frames(0.6f);
					play.RealTime.CreateQuickGame(1, 1, 0, GooglePlayServiceManagerScript.INSTANCE);
					using (var peer = new Peer(server.Address))
					{
						// The game came first into the room: it hosts, takes 0 and numbers the peer.
						FramesUntil(() => play.RealTime.IsRoomConnected());
						int n = net.GetClients()[1].UID;
						string numbered = BitConverter.ToString(Uid(peer.Id, n)), unnumbered = numbered.Substring(0, numbered.Length - 3);
						Assert.Equal(BitConverter.ToString(Uid(play.RealTime.GetSelf().ParticipantId, 0)), peer.Take("00"));
						Assert.Equal(numbered, peer.Take(unnumbered));

						// The peer's ready (header 1, its number) makes the host load Survival on both: header 2, the scene as int32.
						Msg.RecieveMessage(new byte[] { 1, (byte)n });
						FramesUntil(() => Application.loadedLevelName == "Survival");
						Assert.Equal("02-01-00-00-00", peer.Take("02"));
						Msg.RecieveMessage(new byte[] { 1, (byte)n });
						SceneManagerScript scene = SceneManagerScript.INSTANCE;
						FramesUntil(() => scene.State == SceneManagerScript.SceneStateE.Play);
						Engine.Frame();
						Assert.Equal("01-00", peer.Take("01"));
						Assert.Equal("03", peer.Take("03"));
						// Light: header 10, its index, the direction x and y, 0.
						Assert.Matches("^0A-0[01](-..){8}-00-00-00-00$", peer.Take("0A"));
						// Position: header 7, the number, x, z, scale; spawn: header 9, x, z, the type as int32.
						Assert.Equal("07-00-" + Hex(-18, 0, 1.5f), peer.Take("07"));
						byte[] spawn = Bytes(peer.Take("09"));
						Assert.Equal(13, spawn.Length);

						var other = (CharacterScript)scene.Characters[1];
						Assert.Equal(n, other.Owner.UID);
						Msg.RecieveMessage(Bytes("07-" + n.ToString("X2") + "-" + Hex(5, 3, 1.5f)));
						Assert.Equal(new Vector3(5, 0, 3), other.Trans.position);
						Msg.RecieveMessage(Bytes("0A-01-" + Hex(0, 1, 0)));
						Assert.Equal(new Vector2(0, 1), ((LightAreaScript)UnityEngine.Object.FindObjectsOfType(typeof(LightAreaScript))[1]).dir);
						Msg.RecieveMessage(spawn);
						Vector3 at = new Vector3(BitConverter.ToSingle(spawn, 1), 0, BitConverter.ToSingle(spawn, 5));
						Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(TObjectScript)).Cast<TObjectScript>(),
							t => (int)t.Type == BitConverter.ToInt32(spawn, 9) && t.State == TObjectScript.ObjectStatesE.Activating && t.Trans.position == at);

						string unknown = n == 1 ? "02" : "01";
						foreach (string bad in new[] { "00", "00-09-00-00-00-41", "00-FF-FF-FF-FF-41-00", unnumbered, "01", "02-01-00", "04", "06", "06-" + unknown,
							"07-" + unknown + "-" + Hex(1, 1, 1), "07-" + n.ToString("X2") + "-00-00-00-00", "09-00-00-80-3F", "0A-00-00-00", "C8" })
							Msg.RecieveMessage(Bytes(bad));
						Msg.RecieveMessage(new byte[0]);
						Assert.False(Application.isLoadingLevel);
						Assert.Equal(new[] { 0, n }, Numbers());
						Assert.Equal(new Vector3(5, 0, 3), other.Trans.position);
						Assert.Equal(SceneManagerScript.SceneStateE.Play, scene.State);

						// Death: header 6, the number. The host's tomato is the last standing: it wins, and says so (header 4, the winner).
						Msg.RecieveMessage(new byte[] { 6, (byte)n });
						Assert.True(other.Lost);
						Assert.Equal(SceneManagerScript.SceneStateE.LosingOnStage, scene.State);
						Assert.Equal("You Win", scene.GetComponentInChildren<ScoreBoardScript>().Line3.text);
						Assert.Equal("04-00", peer.Take("04"));
					}
				}
				finally
				{
					play.SignOut();
					net.Disconnect();
					Environment.SetEnvironmentVariable("GAME_ROOM_SERVER", null);
				}
			}
		}
	}
}
