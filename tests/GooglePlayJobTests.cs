/*
 * Plays sessions in a separately started game through GameProcess: scripted steps such as wait,
 * tap, tilt and rub go in, and the text Show returns is searched for dialog messages, sprite names
 * and overlay lines. Each session starts from a prefs file seeded by GameProcess.Prefs with lines
 * in the key, type, value form that PlayerPrefs reads, and the last test reuses one file across
 * processes so a later run sees what an earlier one saved.
 */
using System.IO;
using Xunit;

/// <summary>
/// Google Play opt in or out, sign-in, leaderboard and achievements, through the program.
/// </summary>
public class GooglePlayJobTests
{
	/// <summary>
	/// Three steps joined by newlines: the same 2.6-second opening wait the menu tests use, then
	/// the move from the top screen to the third one.
	/// </summary>
	static readonly string toThird = "wait 2.6\ntap TopToThirdButton\nwait 1";

	/// <summary>From the menu's top screen, plays a round and loses it, then waits for the score board to settle.</summary>
	static void LoseARound(GameProcess game)
	{
		game.Show("tap TopToSecondButton", "wait 1", "tap SurvivalButton", "wait 4.3", "tilt 1 -0.2");
		game.ShowUntil("ScoreTitle", "wait 0.5");
		// Tilt 0 -0.2 matches the offsets that the Default button saves in MenuJobTests (0 and
		// -0.2), so it levels the device again after the earlier tilt of 1.
		game.Show("tilt 0 -0.2", "wait 1.5");
	}

	[Fact]
	public void OptingInSignsInWithTheButtonsDisabledMeanwhileAndTheLeaderboardShowsTheSubmittedScore()
	{
		using (var game = new GameProcess(GameProcess.Prefs("OfflineHigh\ti\t345")))
		{
			Assert.Contains("Use Google Play Service?", game.Show(toThird, "tap LeaderboardButton", "wait 0.3"));
			// The right answer opts in, and while sign-in runs the way back stays disabled; the
			// next second of waiting brings it back up.
			Assert.Contains("sprite ThirdToTopButtonDisabled", game.Show("tap MessageRightButton"));
			Assert.Contains("sprite ThirdToTopButtonUp", game.Show("wait 1"));
			Assert.Contains("overlay Leaderboard has no scores", game.Show("tap LeaderboardButton"));

			game.Show("tap ThirdToTopButton", "tap ThirdToTopButton", "wait 1");
			LoseARound(game);
			Assert.Contains("High score submitted!", game.Show("tap SubmitHighScoreButton", "wait 0.3"));
			game.Show("tap MessageMiddleButton", "wait 0.3", "tap MenuButton", "wait 1");
			Assert.Contains("overlay Leaderboard YOUR_LEADERBOARD_ID: Player 345", game.Show("tap TopToThirdButton", "wait 1", "tap LeaderboardButton"));
		}
	}

	[Fact]
	public void WhileSigningInTheDisabledMultiplayerAndBackButtonsDoNothing()
	{
		using (var game = new GameProcess(GameProcess.Prefs()))
		{
			game.Show("wait 2.6", "tap TopToSecondButton", "wait 1", "tap MultiplayerButton", "wait 0.3", "tap MessageRightButton", "wait 0.25");
			string signingIn = game.Show("tap MultiplayerButton", "tap SecondToTopButton");
			Assert.Contains("sprite MultiplayerButtonDisabled", signingIn);
			Assert.DoesNotContain("Use Google Play Service?", signingIn);
			string signedIn = game.Show("wait 1");
			Assert.Contains("text SurvivalButtonLabel", signedIn);
			Assert.Contains("sprite MultiplayerButtonUp", signedIn);
		}
	}

	[Fact]
	public void OptedInItSignsInByItselfAndTheAchievementsShowTheRubAndTheFiftiethEncore()
	{
		// UseGooglePlay 2 is the opted-in value the other tests also seed, and 49 saved encores
		// make the one played below the fiftieth.
		using (var game = new GameProcess(GameProcess.Prefs("UseGooglePlay\ti\t2", "Encored\ti\t49")))
		{
			game.Show("wait 2.6", "rub MascotHead 5.7");
			LoseARound(game);
			game.Show("tap EncoreButton", "wait 4.5", "tilt 1 -0.2");
			game.ShowUntil("ScoreTitle", "wait 0.5");
			game.Show("tilt 0 -0.2", "wait 1.5", "tap MenuButton", "wait 1");
			string overlay = game.Show("tap TopToThirdButton", "wait 1", "tap AchievementsButton");
			Assert.Contains("overlay Achievements of Player:", overlay);
			Assert.Contains("YOUR_ACHIEVEMENT_2_ID", overlay);
			Assert.Contains("YOUR_ACHIEVEMENT_4_ID", overlay);
		}
	}

	[Fact]
	public void OffSignsOutAndStaysOffAndOfflineTheButtonsSayNoInternet()
	{
		string prefs = GameProcess.Prefs("UseGooglePlay\ti\t2");
		using (var game = new GameProcess(prefs))
			Assert.Contains("Use Google Play Service?", game.Show(toThird, "tap GooglePlayOffButton", "tap LeaderboardButton", "wait 1"));
		// This process starts from the same file after the first one tapped Off, so seeing the
		// question again shows that the opt-out was saved over the seeded 2.
		using (var again = new GameProcess(prefs))
			Assert.Contains("Use Google Play Service?", again.Show(toThird, "tap AchievementsButton", "wait 1"));
		using (var offline = new GameProcess(GameProcess.Prefs("UseGooglePlay\ti\t2"), "GAME_OFFLINE=1"))
			Assert.Contains("No internet access detected, try again later", offline.Show(toThird, "tap LeaderboardButton", "wait 0.3"));
	}
}
