// Stands in for the Google Play Games plugin's PlayGamesPlatform and the Play Games service behind it: sign-in of the
// player named by GAME_PLAYER_NAME (default "Player") while the device is online, the achievements and each
// leaderboard's best score kept for the run, the service's overlay as text (Overlay, which the host prints and clears).
// Callbacks come on the game's frame loop: a hidden object's Update runs them; a sign-in takes half a second.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static string Overlay;
		static PlayGamesPlatform instance;
		static Runner runner;
		const float _signInTime = 0.5f;
		static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
		internal readonly string PlayerName = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME") ?? "Player";
		internal InvitationReceivedDelegate InvitationDelegate;
		readonly List<string> unlocked = new List<string>();
		readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>();
		bool signedIn;

		PlayGamesPlatform() { RealTime = new RealTimeMultiplayerClient(this); }

		public static PlayGamesPlatform Instance {
			get {
				if (runner == null)
					runner = new GameObject("PlayGamesService").AddComponent<Runner>();
				return instance ?? (instance = new PlayGamesPlatform());
			}
		}

		public static void Activate() { Social.Active = Instance; }

		public RealTimeMultiplayerClient RealTime { get; }

		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get { return signedIn; } }

		public bool IsAuthenticated() { return signedIn; }

		public void Authenticate(Action<bool> callback) { SignIn(Time.time + _signInTime, callback); }

		void SignIn(float due, Action<bool> callback) {
			Post(() => {
				if (Time.time < due) {
					SignIn(due, callback);
					return;
				}
				signedIn = Online;
				if (signedIn)
					RealTime.Connect();
				callback(signedIn);
			});
		}

		public void SignOut() {
			signedIn = false;
			RealTime.Close();
		}

		public void RegisterInvitationDelegate(InvitationReceivedDelegate deleg) { InvitationDelegate = deleg; }

		public void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = signedIn && Online;
			long old;
			if (ok && (!best.TryGetValue(board, out old) || score > old))
				best[board] = score;
			Post(() => callback(ok));
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback) {
			bool ok = signedIn && Online;
			if (ok && progress >= 100 && !unlocked.Contains(achievementId))
				unlocked.Add(achievementId);
			Post(() => callback(ok));
		}

		public void ShowAchievementsUI() {
			if (signedIn)
				Overlay = "Achievements of " + PlayerName + ": " + (unlocked.Count == 0 ? "none unlocked" : string.Join(", ", unlocked));
		}

		public void ShowLeaderboardUI() {
			if (!signedIn)
				return;
			var lines = new List<string>();
			foreach (var b in best)
				lines.Add(b.Key + ": " + PlayerName + " " + b.Value);
			Overlay = "Leaderboard " + (lines.Count == 0 ? "has no scores" : string.Join("; ", lines));
		}

		static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		internal static void Post(Action action) { pending.Enqueue(action); }

		class Runner : MonoBehaviour
		{
			void Awake() { DontDestroyOnLoad(gameObject); }

			void Update() {
				Action action;
				for (int n = pending.Count; n > 0 && pending.TryDequeue(out action); n--)
					action();
			}
		}
	}
}
