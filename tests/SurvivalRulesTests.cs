/*
 * In-process rules for survival, driven through SceneManagerScript, TObjectManagerScript and
 * GameManager with single frames or timed runs of frames. Round loads the level, holds the
 * calibration tilt, runs one frame and restarts. Play then waits before calling scene.Play, and
 * most tests use this pair before they check scoring, the spawn schedule, losing, object pools,
 * the eggplant pull, and pause and resume.
 */
using System;
using UnityEngine;
using Xunit;
using State = SceneManagerScript.SceneStateE;
using T = TObjectScript.TObjectTypeE;

[Collection("InProcess")]
public class SurvivalRulesTests
{
	/// <summary>Survival loaded, the tilt held where the calibration keeps the tomato still, its light registered (the frame after the level's first), the countdown begun.</summary>
	static SceneManagerScript Round()
	{
		InProcess.Load("Survival");
		Vector2 offset = GameManager.GetInstance().Offset;
		// Setting acceleration to the stored Offset, with z at -1, is what keeps the tomato still.
		Input.acceleration = new Vector3(offset.x, offset.y, -1);
		Engine.Frame();
		SceneManagerScript.INSTANCE.RestartGame();
		return SceneManagerScript.INSTANCE;
	}

	/// <summary>Once the light's collider is back (1 s after a restart) and has found the tomato, play.</summary>
	static void Play(SceneManagerScript scene)
	{
		InProcess.Frames(1.3f);
		scene.Play();
	}

	[Fact]
	public void TheTotalIsTomatoesTimesWholeSecondsAndTheHighScoreIsSavedOnlyWhenBeaten()
	{
		InProcess.Load("Survival");
		SceneManagerScript scene = SceneManagerScript.INSTANCE;
		ScoreBoardScript board = scene.GetComponentInChildren<ScoreBoardScript>();
		// Each case starts from a saved high score of 100.
		GameManager.GetInstance().SaveHighScore(100);

		// The total uses whole seconds: 7 × 12 = 84 stays below 100, while 9 × 12 = 108 beats it
		// and is saved under OfflineHigh.
		foreach (var (tomatoes, seconds, total, high) in new[] { (7, 12.9f, 84, 100), (9, 12.5f, 108, 108) })
		{
			scene.Score = tomatoes;
			scene.GameTime = seconds;
			scene.GameLose((int)GeneralUID.SINGLE_PLAYER);
			Assert.Equal(total, scene.TotalScore);
			Assert.Equal(high, GameManager.GetInstance().GetOfflineHighScore());
			Assert.Equal(high, PlayerPrefs.GetInt("OfflineHigh", 0));
			Assert.Equal("Show's Over", board.TitleText.text);
			Assert.Equal("Tomatoes: " + tomatoes, board.Line1.text);
			Assert.Equal("Time: 12", board.Line2.text);
			Assert.Equal("0", board.Line3.text);
			Assert.Equal("High Score: 100", board.Line4.text);
		}
	}

	[Fact]
	public void CabbagesComeFromTwentySecondsAndPotatoesFromFortyUpToTheirCaps()
	{
		SceneManagerScript scene = Round();
		Play(scene);
		int[] goals = TObjectManagerScript.INSTANCE.GoalCounts;
		// Each row gives a game time with its expected cabbage and potato goals. Cabbages rise
		// from 4 at 20 s to a cap of 8 at 40 s, and potatoes from 2 at 40 s to 5 by 100 s. The
		// tomato goal stays 10 throughout.
		foreach (var (seconds, cabbages, potatoes) in new[] { (19.95f, 0, 0), (20.02f, 4, 0), (32.02f, 6, 0), (39.95f, 7, 0), (40.02f, 8, 2), (65.02f, 8, 4), (100f, 8, 5) })
		{
			// GameTime is set 1/30 s short of the listed time, and then one frame runs.
			scene.GameTime = seconds - 1f / 30;
			Engine.Frame();
			Assert.Equal(State.Play, scene.State);
			Assert.Equal((cabbages, potatoes, 10), (goals[(int)T.Cabbage], goals[(int)T.Potato], goals[(int)T.Tomato]));
		}
	}

	[Fact]
	public void TheTomatoIsLostOnlyWhenItStandsInNoLight()
	{
		SceneManagerScript scene = Round();
		// A second light at x 3 means x -3 keeps the tomato lit, while x 15 is outside both lights
		// and loses within 0.1 s.
		var second = (LightAreaScript)UnityEngine.Object.Instantiate(Resources.Load("SpawnObjects/LightUnit", typeof(LightAreaScript)), new Vector3(3, 0, 0), Quaternion.identity);
		Play(scene);
		CharacterScript tomato = scene.Player;
		Assert.Equal(State.Play, scene.State);

		tomato.Trans.position = new Vector3(-3, 0, 0);
		InProcess.Frames(0.1f);
		Assert.Equal(State.Play, scene.State);
		Assert.False(tomato.Lost);

		tomato.Trans.position = new Vector3(15, 0, 0);
		InProcess.Frames(0.1f);
		Assert.True(tomato.Lost);
		Assert.Equal(State.LosingOnStage, scene.State);
	}

	[Fact]
	public void PoolsHandOutFreeObjectsFirstAnActiveOneWhenFullAndProduceSpawnsOnTheInsetBorder()
	{
		SceneManagerScript scene = Round();
		TObjectManagerScript manager = TObjectManagerScript.INSTANCE;
		var pool = new TObjectScript[18];
		for (int i = 0; i < pool.Length; i++)
		{
			pool[i] = manager.PoolTomato();
			// The 18 tomatoes are spawned in a row at z 10, from x -20 in steps of 2.3.
			pool[i].Spawn(new Vector3(-20 + 2.3f * i, 0, 10));
		}
		InProcess.Frames(1.1f);
		Assert.All(pool, t => Assert.Equal(TObjectScript.ObjectStatesE.Active, t.State));
		// With every pooled tomato active, PoolTomato hands back one that is already in the pool
		// and still Active.
		TObjectScript full = manager.PoolTomato();
		Assert.Contains(full, pool);
		Assert.Equal(TObjectScript.ObjectStatesE.Active, full.State);
		pool[5].Die(true);
		// A tomato freed with Die(true) is the next one handed out.
		Assert.Same(pool[5], manager.PoolTomato());
		int counted = manager.CurCounts[(int)T.Tomato];
		pool[6].Die(false);
		pool[6].Die(false);
		// Two Die(false) calls on the same tomato lower the count only once.
		Assert.Equal(counted - 1, manager.CurCounts[(int)T.Tomato]);

		scene.RestartGame();
		Play(scene);
		InProcess.Frames(0.3f);
		var spawned = UnityEngine.Object.FindObjectsOfType(typeof(TObjectScript));
		// 0.3 s after a restart, 5 to 10 objects exist, each on the border at x ±21 or z ±12,
		// within 0.001.
		Assert.InRange(spawned.Length, 5, 10);
		foreach (TObjectScript t in spawned)
		{
			Vector3 p = t.Trans.position;
			Assert.InRange(p.x, -21.001f, 21.001f);
			Assert.InRange(p.z, -12.001f, 12.001f);
			Assert.True(Math.Abs(Math.Abs(p.x) - 21) < 0.001f || Math.Abs(Math.Abs(p.z) - 12) < 0.001f, "off the border: " + p);
		}
	}

	[Fact]
	public void AnEggplantIsPulledTowardAPullingTomato()
	{
		SceneManagerScript scene = Round();
		var eggplant = (TObjectScript)UnityEngine.Object.Instantiate(Resources.Load("SpawnObjects/TObjects/Eggplant", typeof(TObjectScript)));
		// The eggplant starts 10 units along x, and within 0.3 s of play its distance to the
		// tomato must shrink by more than 1.
		eggplant.Spawn(new Vector3(10, 0, 0));
		Play(scene);
		float before = Vector3.Distance(eggplant.Trans.position, scene.Player.Trans.position);
		InProcess.Frames(0.3f);
		Assert.Equal(State.Play, scene.State);
		Assert.True(Vector3.Distance(eggplant.Trans.position, scene.Player.Trans.position) < before - 1, "not pulled: " + eggplant.Trans.position);
	}

	[Fact]
	public void PauseStopsTimeOnlyInPlayAndUnpauseCountsBackIntoPlayOnlyFromAPause()
	{
		SceneManagerScript scene = Round();
		// Pause during the countdown does nothing, so the state stays Countdown and timeScale
		// stays 1. Unpause likewise does nothing outside a pause.
		scene.Pause();
		Assert.Equal((State.Countdown, 1f), (scene.State, Time.timeScale));
		scene.Unpause();
		Assert.Equal(State.Countdown, scene.State);
		Play(scene);
		scene.Unpause();
		Assert.Equal(State.Play, scene.State);

		scene.Pause();
		// In play, Pause sets timeScale to 0, and GameTime stays frozen over the next 0.2 s.
		Assert.Equal((State.Paused, 0f), (scene.State, Time.timeScale));
		float gameTime = scene.GameTime;
		InProcess.Frames(0.2f);
		Assert.Equal(gameTime, scene.GameTime);
		Assert.Equal(State.Paused, scene.State);

		scene.Unpause();
		// The cookie is read from the first LightAreaScript in the scene.
		Light light = ((LightAreaScript)UnityEngine.Object.FindObjectsOfType(typeof(LightAreaScript))[0]).SpotLight;
		// Resuming keeps timeScale at 0 while the cookie goes 2, then 1, and at about 2.1 s play
		// returns with timeScale 1.
		InProcess.Frames(0.5f);
		Assert.Equal((State.Resuming, 0f, "Cookies/2"), (scene.State, Time.timeScale, light.cookie.name));
		InProcess.Frames(1f);
		Assert.Equal((State.Resuming, 0f, "Cookies/1"), (scene.State, Time.timeScale, light.cookie.name));
		InProcess.Frames(0.6f);
		Assert.Equal((State.Play, 1f, "Cookies/none"), (scene.State, Time.timeScale, light.cookie.name));
		Assert.True(scene.GameTime > gameTime);
	}
}
