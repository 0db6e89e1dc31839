/*
 * Runs the game inside the test process and calls the Google Play manager's requests directly,
 * setting its State and the Play Games sign-in by hand, then reads what the message box or
 * PlayGamesPlatform.Overlay shows. The tests share one xunit collection, so they run one after
 * another against the same singletons, and each one loads a scene and resets sign-in itself before
 * it starts.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Ach = GooglePlayServiceManagerScript.Achievement;
using Service = GooglePlayServiceManagerScript.ServiceState;

[Collection("InProcess")]
public class GooglePlayRulesTests
{
	static GooglePlayServiceManagerScript Play { get { return GooglePlayServiceManagerScript.INSTANCE; } }

	/// <summary>
	/// Signing out first makes Authenticate start from nothing; 0.7 seconds of frames is enough to
	/// reach EnabledConnected.
	/// </summary>
	static void SignIn()
	{
		PlayGamesPlatform.Instance.SignOut();
		Play.Authenticate();
		InProcess.Frames(0.7f);
		Assert.Equal(Service.EnabledConnected, Play.State);
	}

	static string Achievements()
	{
		Social.ShowAchievementsUI();
		return PlayGamesPlatform.Overlay;
	}

	/// <summary>The request, made with the box closed (by the middle button, which the control panel ignores): the text that the box then shows, or null.</summary>
	static string Box(Action request)
	{
		BasicGUIManagerScript gui = BasicGUIManagerScript.INSTANCE;
		// Closing a box left open by an earlier request keeps it from being read as this request's
		// answer.
		if (gui.Showing)
			gui.MiddleButtonBU();
		request();
		return gui.Showing ? gui.MessageTextObject.text : null;
	}

	static Action[] Requests(int score)
	{
		return new Action[] { Play.ViewLeaderBoardUI, Play.ViewAchievementUI, () => Play.TrySubmitHighScore(score), Play.StartMultiplayer };
	}

	[Fact]
	public void ADisabledServiceOpensTheControlPanelAndSubmitsNoAchievement()
	{
		InProcess.Load("MainMenu");
		SignIn();
		// Disabled is set after signing in, so even a signed-in service must answer every request
		// with the opt-in question, and none may reach the overlay.
		Play.State = Service.Disabled;
		PlayGamesPlatform.Overlay = null;
		foreach (Action request in Requests(77))
			Assert.StartsWith("Use Google Play Service?", Box(request));
		Assert.Null(PlayGamesPlatform.Overlay);

		Assert.Null(Box(() => Play.TrySubmitAchievement(Ach.Achievement4)));
		Assert.DoesNotContain("ACHIEVEMENT_4", Achievements());
	}

	[Fact]
	public void ARequestMadeBeforeSignInSignsInAndThenRunsWithItsArgument()
	{
		InProcess.Load("MainMenu");
		var runs = new (Action request, Func<string> shown)[] {
			(() => Play.TrySubmitHighScore(4321), () => BasicGUIManagerScript.INSTANCE.MessageTextObject.text),
			(Play.ViewLeaderBoardUI, () => PlayGamesPlatform.Overlay),
			(Play.ViewAchievementUI, () => PlayGamesPlatform.Overlay),
			(Play.StartMultiplayer, () => BasicGUIManagerScript.INSTANCE.MessageTextObject.text),
		};
		var expected = new[] { "High score submitted!", "Leaderboard YOUR_LEADERBOARD_ID: ", "Achievements of ", "Online Multiplayer" };
		for (int i = 0; i < runs.Length; i++)
		{
			PlayGamesPlatform.Instance.SignOut();
			PlayGamesPlatform.Overlay = null;
			// Each run starts signed out, so the request first switches the state to
			// EnabledConnecting and only runs once sign-in completes.
			Play.State = Service.EnabledNotConnected;
			runs[i].request();
			Assert.Equal(Service.EnabledConnecting, Play.State);
			InProcess.Frames(0.7f);
			Assert.Equal(Service.EnabledConnected, Play.State);
			Assert.StartsWith(expected[i], runs[i].shown());
			// Run 1 is the leaderboard, which must end with the 4321 that run 0 submitted, showing
			// the score was kept through sign-in.
			if (i == 1)
				Assert.EndsWith(" 4321", PlayGamesPlatform.Overlay);
		}
	}

	[Fact]
	public void OfflineEveryRequestAlertsAndNoneSignsIn()
	{
		InProcess.Load("MainMenu");
		PlayGamesPlatform.Instance.SignOut();
		Play.State = Service.EnabledNotConnected;
		var requests = new System.Collections.Generic.List<Action>(Requests(5)) { () => Play.TrySubmitAchievement(Ach.Achievement1) };
		var shown = new System.Collections.Generic.List<string>();
		try
		{
			// Set only while the requests run: the test process's environment is what game processes started meanwhile inherit.
			Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
			foreach (Action request in requests)
				shown.Add(Box(request));
		}
		finally
		{
			// Cleared in finally so later tests and game processes are not left offline even if a
			// request throws.
			Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		}
		Assert.All(shown, text => Assert.Equal("No internet access detected, try again later", text));
		// The state is unchanged and there is still no sign-in after 0.7 seconds, so the offline
		// requests queued none.
		Assert.Equal(Service.EnabledNotConnected, Play.State);
		InProcess.Frames(0.7f);
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
	}

	[Fact]
	public void GameLoseUnlocksAchievement3From10800AndAchievement5ForFortyWholeSecondsWithoutTomatoes()
	{
		InProcess.Load("Survival");
		SignIn();
		SceneManagerScript scene = SceneManagerScript.INSTANCE;
		// Rows are tomatoes, seconds and the expected unlocks; an unlock stays, so every row after
		// the one that turns it on expects it too. Achievement 5 needs zero tomatoes and at least
		// 40 seconds: 39.9 fails, 40.5 passes, and 50 seconds with one tomato fails.
		foreach (var (tomatoes, seconds, ach3, ach5) in new[] {
			(1, 10799.5f, false, false), (90, 120.5f, true, false),
			(1, 50f, true, false), (0, 39.9f, true, false), (0, 40.5f, true, true) })
		{
			scene.Score = tomatoes;
			scene.GameTime = seconds;
			scene.GameLose((int)GeneralUID.SINGLE_PLAYER);
			string unlocked = Achievements();
			Assert.Equal((ach3, ach5), (unlocked.Contains("ACHIEVEMENT_3"), unlocked.Contains("ACHIEVEMENT_5")));
		}
	}
}
