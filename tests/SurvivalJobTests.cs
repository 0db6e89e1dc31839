/*
 * End-to-end survival rounds, played through GameProcess. Each Show call sends commands and
 * returns a text dump of the screen, and the helpers pull sprite positions and text out of that
 * dump with regular expressions. FollowTheLight steers the tomato toward the light in steps of 0.2
 * s. One test plays a full round to a new record and then reads it back in a fresh process that
 * uses the same prefs. The other test plays a lost round, then checks encore, pause and the return
 * to the menu.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A survival round played through the program, and what follows it.
/// </summary>
public class SurvivalJobTests
{
	/// <summary>
	/// This waits out the 2.6 s splash, taps through to survival, and waits until the first
	/// countdown cookie, 3, is showing.
	/// </summary>
	static readonly string[] toSurvival = { "wait 2.6", "tap TopToSecondButton", "wait 1", "tap SurvivalButton", "wait 1.2" };

	/// <summary>The world position that `show` prints for the first sprite whose name starts so.</summary>
	static float[] Pos(string screen, string name)
	{
		// The name is matched as a prefix, so "LightUnit" also matches a longer sprite name.
		// Coordinates must be plain digits, minus signs and dots, so exponent notation would not
		// match.
		Match m = Regex.Match(screen, "sprite " + Regex.Escape(name) + "\\S* \\S+ at \\(([-0-9.]+), ([-0-9.]+), ([-0-9.]+)\\)");
		Assert.True(m.Success, name + " not on the screen:\n" + screen);
		return new[] { Parse(m.Groups[1].Value), Parse(m.Groups[2].Value), Parse(m.Groups[3].Value) };
	}

	static float Parse(string s)
	{
		// The invariant culture keeps the dot as the decimal mark whatever the machine's locale
		// is.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string Text(string screen, string name)
	{
		// The name is used as a regex without escaping, and (.*) stops at the end of the line.
		Match m = Regex.Match(screen, "text " + name + ": (.*)");
		Assert.True(m.Success, name + " not on the screen:\n" + screen);
		return m.Groups[1].Value.Trim();
	}

	/// <summary>Tilts the tomato after the light for the given time, as a player does.</summary>
	static string FollowTheLight(GameProcess game, float seconds)
	{
		string screen = game.Show();
		// For 6 s this makes about 30 steps, and each step reads positions from the previous dump.
		for (float t = 0; t < seconds; t += 0.2f)
		{
			float[] light = Pos(screen, "LightUnit"), tomato = Pos(screen, "PlayerTomato");
			// The tilt is half the offset toward the light, normalised once its length passes 1.
			// For example, an offset of (4, 3) gives (2, 1.5), length 2.5, and a tilt of "0.8
			// 0.4". The -0.2 matches the resting "tilt 0 -0.2" used elsewhere.
			float dx = (light[0] - tomato[0]) * 0.5f, dz = (light[2] - tomato[2]) * 0.5f;
			float length = Math.Max(1f, (float)Math.Sqrt(dx * dx + dz * dz));
			screen = game.Show(string.Format(CultureInfo.InvariantCulture, "tilt {0} {1}", dx / length, -0.2f + dz / length), "wait 0.2");
		}
		return screen;
	}

	[Fact]
	public void ARoundCountsDownScoresTomatoesAndEndsOnTheScoreBoardWithANewRecordKept()
	{
		// These prefs are reused by the second process below to check that the record was saved.
		string prefs = GameProcess.Prefs();
		int total;
		using (var game = new GameProcess(prefs))
		{
			Assert.Contains("light SpotLight cookie Cookies/3", game.Show(toSurvival));
			Assert.Contains("light SpotLight cookie Cookies/2", game.Show("wait 1"));
			Assert.Contains("light SpotLight cookie Cookies/1", game.Show("wait 1"));
			string play = game.Show("wait 1");
			Assert.Contains("light SpotLight cookie Cookies/none", play);
			Assert.Contains("TomatoModel", play);

			string playing = FollowTheLight(game, 6);
			Assert.NotEqual("0", Text(playing, "GameScoreText"));
			float[] before = Pos(playing, "PlayerTomato");
			// A hard tilt to the right must move the tomato more than 1 unit in x within 0.2 s.
			Assert.True(Pos(game.Show("tilt 1 -0.2", "wait 0.2"), "PlayerTomato")[0] > before[0] + 1);

			string board = game.ShowUntil("ScoreTitle", "wait 0.5");
			// The title may read either way here because the total is still counting up.
			Assert.Contains(Text(board, "ScoreTitle"), new[] { "Show's Over", "New Record!" });
			int tomatoes = int.Parse(Text(board, "ScoreLine1").Replace("Tomatoes: ", ""));
			int time = int.Parse(Text(board, "ScoreLine2").Replace("Time: ", ""));
			Assert.True(tomatoes > 0 && time >= 6, board);
			Assert.Equal("High Score: 0", Text(board, "ScoreLine4"));
			Assert.Contains("banner shown", board);

			string counted = game.Show("wait 2.5");
			total = tomatoes * time;
			Assert.Equal(total.ToString(), Text(counted, "ScoreLine3"));
			Assert.Equal("New Record!", Text(counted, "ScoreTitle"));
			Assert.Contains("particles Confetti", counted);
		}
		using (var again = new GameProcess(prefs))
			Assert.Equal("High Score: " + total, Text(again.Show("wait 2.6"), "OfflineHighScoreText"));
	}

	[Fact]
	public void AfterALossEncoreCountsDownAgainPauseStopsTheRoundAndTheMenuButtonLeaves()
	{
		using (var game = new GameProcess(GameProcess.Prefs("OfflineHigh\ti\t500")))
		{
			game.Show(toSurvival);
			// Tilting hard right as play begins drives the tomato out of the light, so the round
			// is lost.
			game.Show("wait 3", "tilt 1 -0.2");
			string board = game.ShowUntil("ScoreTitle", "wait 0.5");
			Assert.Equal("Show's Over", Text(board, "ScoreTitle"));
			Assert.Equal("High Score: 500", Text(board, "ScoreLine4"));
			Assert.Contains("banner shown", board);

			// Holding the resting tilt, the countdown restarts at 3 within 0.3 s of tapping
			// Encore, and the banner is gone.
			string encore = game.Show("tilt 0 -0.2", "wait 1.5", "tap EncoreButton", "wait 0.3");
			Assert.Contains("light SpotLight cookie Cookies/3", encore);
			Assert.DoesNotContain("banner shown", encore);
			Assert.DoesNotContain("ScoreTitle", game.Show("wait 1"));

			// The round is paused during play. Tilting then moves neither the tomato nor the score
			// over the next second.
			string paused = game.Show("wait 2.5", "tap PauseButton", "tilt 1 -0.2", "wait 0.5");
			string stillPaused = game.Show("wait 1");
			Assert.Equal(Pos(paused, "PlayerTomato")[0], Pos(stillPaused, "PlayerTomato")[0]);
			Assert.Equal(Text(paused, "GameScoreText"), Text(stillPaused, "GameScoreText"));
			// Unpausing returns through cookies 2, 1 and none before play resumes.
			Assert.Contains("light SpotLight cookie Cookies/2", game.Show("tilt 0 -0.2", "tap PauseButton", "wait 0.2"));
			Assert.Contains("light SpotLight cookie Cookies/1", game.Show("wait 1"));
			Assert.Contains("light SpotLight cookie Cookies/none", game.Show("wait 1"));

			game.ShowUntil("ScoreTitle", "tilt 1 -0.2", "wait 0.5");
			// The menu button goes back to MainMenu without the splash, and the high score of 500
			// is unchanged.
			string menu = game.Show("wait 1.5", "tap MenuButton", "wait 1");
			Assert.Contains("level MainMenu", menu);
			Assert.Contains("text OfflineHighScoreText: High Score: 500", menu);
			Assert.DoesNotContain("present_logo", menu);
			Assert.DoesNotContain("banner shown", menu);
		}
	}
}
