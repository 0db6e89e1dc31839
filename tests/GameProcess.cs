using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(MaxParallelThreads = 4)]

/// <summary>
/// Runs the game (host/) as a player does: commands on standard input, the screens that `show`
/// prints (each ending with a blank line) on standard output.
/// </summary>
public sealed class GameProcess : IDisposable
{
	readonly Process process;
	readonly StringBuilder errors = new StringBuilder();

	/// <param name="prefs">The PlayerPrefs file; a fresh one for each new player.</param>
	/// <param name="env">Further settings, "NAME=value".</param>
	public GameProcess(string prefs, params string[] env)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		// The in-process tests may be changing this process's own settings meanwhile.
		foreach (string own in new[] { "GAME_OFFLINE", "GAME_ROOM_SERVER", "GAME_PLAYER_NAME" })
			start.Environment.Remove(own);
		start.Environment["GAME_PREFS_FILE"] = prefs;
		foreach (string setting in env)
			start.Environment[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
		process = Process.Start(start);
		process.ErrorDataReceived += (sender, e) => { lock (errors) errors.AppendLine(e.Data); };
		process.BeginErrorReadLine();
	}

	/// <summary>A new, empty PlayerPrefs file, or one holding the given "key\ti|f\tvalue" lines.</summary>
	public static string Prefs(params string[] lines)
	{
		string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
		if (lines.Length > 0)
			File.WriteAllLines(path, lines);
		return path;
	}

	/// <summary>Runs the commands, then `show`, and returns what they printed.</summary>
	public string Show(params string[] commands)
	{
		foreach (string command in commands)
			process.StandardInput.WriteLine(command);
		process.StandardInput.WriteLine("show");
		var screen = new StringBuilder();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && line != "")
			screen.AppendLine(line);
		Assert.True(line != null, "the game ended: " + Errors);
		return screen.ToString();
	}

	/// <summary>
	/// Runs the commands and `show` again, at most 20 times, until the screen holds the text; returns the last
	/// screen. For a round's end, which the lights' wandering makes come sooner or later.
	/// </summary>
	public string ShowUntil(string text, params string[] commands)
	{
		string screen = Show(commands);
		for (int i = 1; i < 20 && !screen.Contains(text); i++)
			screen = Show(commands);
		return screen;
	}

	/// <summary>What the game wrote to standard error (Debug.Log, exceptions).</summary>
	public string Errors
	{
		get { lock (errors) return errors.ToString(); }
	}

	public void Dispose()
	{
		try
		{
			process.StandardInput.WriteLine("quit");
			if (!process.WaitForExit(10000))
				process.Kill();
		}
		catch (InvalidOperationException)
		{
		}
		process.Dispose();
	}
}
