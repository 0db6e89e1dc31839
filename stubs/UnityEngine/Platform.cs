// Stand-in for the Unity engine's device side: PlayerPrefs in a file, Input set by the host, a 1280x720 Screen, Debug to
// standard error, GUI textures recorded instead of drawn, Social forwarding to the active platform, enums and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>Kept in the file named by GAME_PREFS_FILE (default ~/.tomato-game-prefs): one "key TAB i|f TAB value" a line.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath => Environment.GetEnvironmentVariable("GAME_PREFS_FILE") is string p && p != ""
			? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tomato-game-prefs");

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				if (f[1] == "i" && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[f[0]] = i;
				if (f[1] == "f" && float.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) values[f[0]] = x;
			}
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in values)
				lines.Add(kv.Key + "\t" + (kv.Value is int ? "i" : "f") + "\t" + ((IFormattable)kv.Value).ToString("R", CultureInfo.InvariantCulture));
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(FilePath, lines);
		}

		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The host sets the touches and the acceleration; there is no mouse.</summary>
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 acceleration { get; set; }
		/// <summary>
		/// The mouse never moves or clicks here, unlike Unity on touch devices, where touches
		/// simulate the mouse by default.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes, unlike Unity, which reports the real size of the screen or window.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public class GUISkin : Object { }

	/// <summary>Nothing is drawn: DrawTexture records into Engine.GuiDrawn.</summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; }
		public static void DrawTexture(Rect position, Texture image) { Engine.GuiDrawn.Add((position, image, color)); }
	}

	/// <summary>Forwards to the active social platform (the Play Games stand-in once activated).</summary>
	public static class Social
	{
		/// <summary>
		/// Null until something sets it, so every call below throws before activation, unlike
		/// Unity, which creates a default platform on first use.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum WrapMode { Once = 1, Loop = 2 }
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum NetworkPeerType { Disconnected, Server, Client }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}
