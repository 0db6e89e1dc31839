/*
 * Starts the game in a separate process with a saved OfflineHigh of 120. The test checks the
 * splash, then sends a tap during the splash, which is ignored, so three seconds later the top
 * screen shows the high score but no SurvivalButton. It then checks that the loading texture
 * appears and is gone 0.1 s later, with no errors logged.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashThenTopScreenWithTheHighScoreThenTheLoadingScreenAndATapDuringTheSplashDoesNothing()
	{
		using (var game = new GameProcess(GameProcess.Prefs("OfflineHigh\ti\t120")))
		{
			string splash = game.Show();
			Assert.Contains("level MainMenu", splash);
			Assert.Contains("gui Textures/present_bg", splash);
			Assert.Contains("gui Textures/present_logo", splash);

			string top = game.Show("tap TopToSecondButton", "wait 3");
			Assert.DoesNotContain("present_logo", top);
			Assert.Contains("text OfflineHighScoreText: High Score: 120", top);
			Assert.Contains("light TopSpotLight", top);
			Assert.DoesNotContain("SurvivalButton", top);
			Assert.DoesNotContain("banner shown", top);

			string loading = game.Show("tap TopToSecondButton", "wait 1", "tap SurvivalButton");
			Assert.Contains("gui GUITextures/loading_01", loading);
			Assert.DoesNotContain("loading_01", game.Show("wait 0.1"));
			Assert.Equal("", game.Errors.Trim());
		}
	}
}
