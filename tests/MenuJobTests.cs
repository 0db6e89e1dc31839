/*
 * Drives the main menu in a separately started game with scripted taps, holds, rubs and tilts, and
 * checks the lines Show returns: which spotlight is lit, which labels and sprites are on screen,
 * and why a tap was refused. The settings test also reads the prefs file back directly, and a
 * second process on the same file shows what was kept.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The main menu, run by taps through the program.
/// </summary>
public class MenuJobTests
{
	/// <summary>
	/// Waited out at the start of every test, before any menu button is tapped.
	/// </summary>
	static readonly string splash = "wait 2.6";

	[Fact]
	public void TapsMoveOverTheSixScreensWithTheSpotlightAndCurtainsFollowing()
	{
		using (var game = new GameProcess(GameProcess.Prefs()))
		{
			game.Show(splash);
			// At 0.3 seconds the move is still under way and the top spotlight is lit; 0.7 seconds
			// later the second screen is in place and only its own light shows.
			string moving = game.Show("tap TopToSecondButton", "wait 0.3");
			Assert.Contains("light TopSpotLight", moving);
			string second = game.Show("wait 0.7");
			Assert.Contains("text SurvivalButtonLabel", second);
			Assert.Contains("light SecondSpotLight", second);
			Assert.DoesNotContain("light TopSpotLight", second);
			// A button on another screen is refused with a message in the output rather than an
			// exception.
			Assert.Contains("not tapped: TopToThirdButton is not on the screen", game.Show("tap TopToThirdButton"));

			Assert.Contains("light FourthSpotLight", game.Show("tap SecondToFourthButton", "wait 1"));
			Assert.Contains("text FifthToTopButtonLabel", game.Show("tap FourthToFifthButton", "wait 1"));
			string top = game.Show("tap FifthToTopButton", "wait 1");
			Assert.Contains("light TopSpotLight", top);
			Assert.Contains("LeftCurtain Textures/curtain at (-9, 1, 2) trigger close", top);
			Assert.Contains("light ThirdSpotLight", game.Show("tap TopToThirdButton", "wait 1"));
			string sixth = game.Show("tap ThirdToTopButton", "wait 1", "tap TopToSixthButton", "wait 1");
			Assert.Contains("light SixthSpotLight", sixth);
			Assert.Contains("text SensitivityUpButtonLabel", sixth);
		}
	}

	[Fact]
	public void AThrownTomatoMakesTheMascotFlinchAndTheRareOneMakesItCry()
	{
		using (var game = new GameProcess(GameProcess.Prefs()))
		{
			// A single throw may be the rare one, so either the hit face or the cry face is
			// accepted.
			string hit = game.Show(splash, "tap ThrowTomatoButton", "wait 1.1");
			Assert.Matches("sprite MascotBody Textures/tomato_chibi_(hit|cry)", hit);
			Assert.Matches("sprite MascotBody Textures/tomato_chibi(_cry.|_blink)? ", game.Show("wait 2"));

			string crying = "";
			// Crying is random, so up to 40 rounds of ten throws and a one-second wait (400 throws
			// at most) run until MascotTears shows.
			for (int i = 0; i < 40 && !crying.Contains("MascotTears"); i++)
				crying = game.Show(Enumerable.Repeat("tap ThrowTomatoButton", 10).Concat(new[] { "wait 1" }).ToArray());
			Assert.Contains("sprite MascotTears", crying);
			Assert.Matches("sprite MascotBody Textures/tomato_chibi_cry", crying);
			// While the mascot cries, a tap throws no tomato.
			Assert.DoesNotContain("ThrownTomato", game.Show("tap ThrowTomatoButton", "wait 0.2"));
		}
	}

	[Fact]
	public void APatShowsTheHandAndFiveSecondsOfRubbingTheHappyFaceAndStars()
	{
		using (var game = new GameProcess(GameProcess.Prefs()))
		{
			string pat = game.Show(splash, "hold MascotHead 0.5");
			Assert.Contains("sprite MascotBody Textures/tomato_chibi_rub", pat);
			Assert.Contains("sprite MascotHand", pat);
			string rub = game.Show("rub MascotHead 5.7");
			Assert.Contains("sprite MascotBody Textures/tomato_chibi_happy", rub);
			Assert.Contains("particles StarsParticle", rub);
		}
	}

	/// <summary>
	/// Reads the third field of the key's line, in the key, type, value form that PlayerPrefs.Save
	/// writes with round-trip formatting, so a saved -0.2 reads back as "-0.2"; Single throws if
	/// the key is missing or repeated.
	/// </summary>
	static string Pref(string prefs, string key)
	{
		return File.ReadAllLines(prefs).Select(line => line.Split('\t')).Single(f => f[0] == key)[2];
	}

	[Fact]
	public void SensitivityStopsAtTenAndOneAndCalibrateDefaultAndSaveAreKept()
	{
		string prefs = GameProcess.Prefs();
		using (var game = new GameProcess(prefs))
		{
			string sixth = game.Show(splash, "tap TopToSixthButton", "wait 1");
			Assert.Contains("text ControlSenseDisplay: 5", sixth);
			// From the default 5, six ups would give 11 but stop at 10; ten downs from 10 would
			// give 0 but stop at 1.
			Assert.Contains("text ControlSenseDisplay: 10", game.Show(Enumerable.Repeat("tap SensitivityUpButton", 6).ToArray()));
			Assert.Contains("text ControlSenseDisplay: 1", game.Show(Enumerable.Repeat("tap SensitivityDownButton", 10).ToArray()));
			string tilted = game.Show("tilt 0.5 0.3", "wait 1");
			Assert.NotEqual(sixth.Split('\n').First(l => l.StartsWith("sprite TiltChara")), tilted.Split('\n').First(l => l.StartsWith("sprite TiltChara")));
			// Calibrating while tilted at x 0.5 saves an XOffset near 0.5, and the sensitivity of
			// 1 is saved along with it.
			game.Show("tap CalibrateButton", "tap SaveButton");
			Assert.Equal("1", Pref(prefs, "ContSense"));
			Assert.InRange(float.Parse(Pref(prefs, "XOffset"), System.Globalization.CultureInfo.InvariantCulture), 0.4f, 0.5f);
		}
		using (var again = new GameProcess(prefs))
		{
			Assert.Contains("text ControlSenseDisplay: 1", again.Show(splash, "tap TopToSixthButton", "wait 1"));
			// The second process loaded sensitivity 1; Default brings back 5 and the offsets 0 and
			// -0.2.
			Assert.Contains("text ControlSenseDisplay: 5", again.Show("tap DefaultButton", "tap SaveButton"));
			Assert.Equal("0", Pref(prefs, "XOffset"));
			Assert.Equal("-0.2", Pref(prefs, "YOffset"));
		}
	}

	[Fact]
	public void TheTutorialShowsTwoSlidesInTheMessageBox()
	{
		using (var game = new GameProcess(GameProcess.Prefs()))
		{
			string first = game.Show(splash, "tap TopToSecondButton", "wait 1", "tap SecondToFourthButton", "wait 1", "tap TutorialButton", "wait 0.5");
			Assert.Contains("sprite TutorialSlide1", first);
			Assert.Contains(": Next", first);
			string second = game.Show("tap MessageMiddleButton", "wait 0.5");
			Assert.Contains("sprite TutorialSlide2", second);
			Assert.DoesNotContain("TutorialSlide1", second);
			string closed = game.Show("tap MessageMiddleButton", "wait 0.5");
			Assert.DoesNotContain("TutorialSlide", closed);
			Assert.Contains("text TutorialButtonLabel", closed);
		}
	}

	[Fact]
	public void DialogButtonsAnswerLeftZeroMiddleOneRightTwo()
	{
		using (var game = new GameProcess(GameProcess.Prefs("UseGooglePlay\ti\t2"), "GAME_ROOM_SERVER=127.0.0.1:1"))
		{
			string dialog = game.Show(splash, "tap TopToSecondButton", "wait 1", "tap MultiplayerButton", "wait 0.3");
			Assert.Contains("Auto Match", dialog);
			// Middle (1) goes on to the method choice, right (2) closes the box, and left (0) on
			// the reopened box ends in the Google Play error.
			Assert.Contains("Choose method.", game.Show("tap MessageMiddleButton", "wait 0.3"));
			string cancelled = game.Show("tap MessageRightButton", "wait 0.3");
			Assert.DoesNotContain("MessageText", cancelled);
			Assert.Contains("Google Play Service Error, may need restart app", game.Show("tap MultiplayerButton", "wait 0.3", "tap MessageLeftButton"));
		}
	}
}
