using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The program's own levels and prefabs, run in this test process, for the rules that a player
/// cannot time or reach. The engine is one per process: these tests run one at a time.
/// </summary>
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection
{
}

public static class InProcess
{
	static bool started;

	/// <summary>Loads the level as the program does (MainMenu first, once) and runs its first frame.</summary>
	public static void Load(string level)
	{
		if (!started)
		{
			Environment.SetEnvironmentVariable("GAME_PREFS_FILE", GameProcess.Prefs());
			Program.Register();
			Engine.Start("MainMenu");
			started = true;
		}
		Time.timeScale = 1f;
		Application.LoadLevel(level);
		Engine.Frame();
		Engine.Frame();
	}

	public static void Frames(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds * 30); i > 0; i--)
			Engine.Frame();
	}
}
