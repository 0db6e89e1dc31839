/*
 * Tests that load the MainMenu scene in this process and call MainMenuScript and
 * BasicGUIManagerScript directly. They cover which menu moves each screen allows, when a tomato
 * may be thrown, which number each dialog button answers, how long timed labels stay, and how
 * message boxes replace labels, models and the 2D camera. AnswerReceiver collects answers the GUI
 * sends back by method name. Tests that set static Input.touches, or leave the 2D camera on, reset
 * it in a finally block so later tests in the collection start clean.
 */
using System;
using UnityEngine;
using Xunit;
using S = MainMenuScript.MenuState;

/// <summary>Records the answer that a message box sends back through SendMessage.</summary>
public class AnswerReceiver : MonoBehaviour
{
	/// <summary>
	/// Minus one means no answer has arrived, and the tests check for it when nothing should have
	/// been sent.
	/// </summary>
	public int Got = -1;

	/// <summary>
	/// This is private and is reached only by name, through the "Answer" string passed to the GUI
	/// calls.
	/// </summary>
	void Answer(int button) { Got = button; }

	public static AnswerReceiver Make() { return new GameObject("AnswerReceiver").AddComponent<AnswerReceiver>(); }
}

/// <summary>
/// Classes in the same xUnit collection never run in parallel, because they share the loaded scene,
/// the static INSTANCE objects, Input and Time.
/// </summary>
[Collection("InProcess")]
public class MenuRulesTests
{
	[Fact]
	public void EachScreenIsLeftOnlyForItsNeighboursAndTomatoesAreThrownOnlyAtTheTopWhileNotCrying()
	{
		InProcess.Load("MainMenu");
		MainMenuScript menu = MainMenuScript.INSTANCE;
		// Each row holds a move, the state it should lead to, and the only states that allow it.
		// For example, GoThirdMenu from Top gives MovingToThird, and from Second the state stays
		// Second.
		var go = new (Action call, S to, S[] from)[] {
			(menu.GoTopMenu, S.MovingToTop, new[] { S.Second, S.Third, S.Fifth, S.Sixth }),
			(menu.GoSecondMenu, S.MovingToSecond, new[] { S.Top, S.Fourth }),
			(menu.GoThirdMenu, S.MovingToThird, new[] { S.Top }),
			(menu.GoFourthMenu, S.MovingToFourth, new[] { S.Second, S.Fifth }),
			(menu.GoFifthMenu, S.MovingToFifth, new[] { S.Fourth }),
			(menu.GoSixthMenu, S.MovingToSixth, new[] { S.Top }),
		};
		// Every enum value is tried, including the Moving states, so any state not listed for a
		// move must leave menu.state unchanged.
		foreach (S state in Enum.GetValues(typeof(S)))
		{
			foreach (var g in go)
			{
				// The state is set again before each call because a successful move changes it.
				menu.state = state;
				g.call();
				Assert.Equal(Array.IndexOf(g.from, state) >= 0 ? g.to : state, menu.state);
			}
			menu.state = state;
			// Throws are counted as ThrownTomatoScript objects in the scene, and only Top may add
			// exactly one.
			int thrown = Thrown();
			menu.ThrowTomato();
			Assert.Equal(thrown + (state == S.Top ? 1 : 0), Thrown());
		}

		menu.state = S.Top;
		// After TomatoCry, a throw from Top must add nothing.
		menu.TomatoCry();
		int before = Thrown();
		menu.ThrowTomato();
		Assert.Equal(before, Thrown());
	}

	static int Thrown() { return UnityEngine.Object.FindObjectsOfType(typeof(ThrownTomatoScript)).Length; }

	[Fact]
	public void DialogButtonsAnswerLeftZeroMiddleOneRightTwoAndCloseTheBox()
	{
		InProcess.Load("MainMenu");
		BasicGUIManagerScript gui = BasicGUIManagerScript.INSTANCE;
		AnswerReceiver receiver = AnswerReceiver.Make();
		// The array index is the expected answer. The label order passed to DialogBox is Left,
		// Right, Middle, so the answer follows the button that was pressed, not the order of the
		// labels.
		var buttons = new[] { gui.LeftButton, gui.MiddleButton, gui.RightButton };
		for (int i = 0; i < 3; i++)
		{
			gui.DialogBox("Choose", receiver.gameObject, "Answer", "Left", "Right", "Middle");
			buttons[i].BU();
			Assert.Equal(i, receiver.Got);
			Assert.False(gui.Showing);
			Assert.False(gui.MessageUnit.activeSelf);
		}
	}

	[Fact]
	public void ALabelWithADurationHidesItselfThenAndAnswersZeroAndOneWithoutStays()
	{
		InProcess.Load("MainMenu");
		BasicGUIManagerScript gui = BasicGUIManagerScript.INSTANCE;
		AnswerReceiver receiver = AnswerReceiver.Make();
		// The label lasts 0.5 s. At 0.4 s it is still up with no answer, and by 0.6 s it has
		// closed and answered 0.
		gui.ShowLabel("Wait", receiver.gameObject, "Answer", 0.5f);
		InProcess.Frames(0.4f);
		Assert.True(gui.Showing);
		Assert.Equal(-1, receiver.Got);
		InProcess.Frames(0.2f);
		Assert.False(gui.Showing);
		Assert.False(gui.MessageUnit.activeSelf);
		Assert.Equal(0, receiver.Got);

		// With no receiver and no duration, the label is still showing after 0.6 s.
		gui.ShowLabel("Stays");
		InProcess.Frames(0.6f);
		Assert.True(gui.Showing);
		Assert.True(gui.MessageUnit.activeSelf);
	}

	[Fact]
	public void ABoxTakesOverATimedLabelAndAHiddenModelAndGoesBackTo3DOnlyWhenOpenedFrom3D()
	{
		InProcess.Load("MainMenu");
		BasicGUIManagerScript gui = BasicGUIManagerScript.INSTANCE;
		RayCastInputManagerScript input = RayCastInputManagerScript.INSTANCE;
		AnswerReceiver receiver = AnswerReceiver.Make();
		// The label would have run out by 0.6 s, but the box opened over it keeps showing and the
		// label's answer never arrives.
		gui.ShowLabel("Wait", receiver.gameObject, "Answer", 0.5f);
		gui.MessageBox("Hello");
		InProcess.Frames(0.6f);
		Assert.True(gui.Showing);
		Assert.Equal(-1, receiver.Got);
		// A box opened while the 3D view was in use leaves the 2D camera off when it closes.
		gui.MiddleButtonBU();
		Assert.False(input.Using2DCam);

		gui.ShowModel((GameObject)Resources.Load("Prefabs/TutorialSlide1", typeof(GameObject)));
		gui.HideLabel();
		gui.MessageBox("Next");
		Engine.Frame();
		// One frame after the box opens, the model shown before it is gone from ContentCentre.
		Assert.Equal(0, gui.ContentCentre.childCount);
		gui.MiddleButtonBU();

		try
		{
			input.Use2DCamera();
			gui.MessageBox("Over a 2D view");
			gui.MiddleButtonBU();
			Assert.True(input.Using2DCam);
		}
		finally
		{
			input.Use3DCamera();
		}
	}

	[Fact]
	public void ATouchWithinAFifthOfASecondOfACameraSwitchReachesNothing()
	{
		InProcess.Load("MainMenu");
		BasicGUIManagerScript gui = BasicGUIManagerScript.INSTANCE;
		AnswerReceiver receiver = AnswerReceiver.Make();
		// The GUI camera is found as a child of the input manager and is used to turn the button's
		// world position into screen pixels.
		Camera guiCam = RayCastInputManagerScript.INSTANCE.GetComponentInChildren<Camera>();
		try
		{
			gui.MessageBox("Hello", receiver.gameObject, "Answer");
			// This first tap comes right after the box opens. After 0.3 s the box is still up and
			// nothing has been answered, so the tap did nothing.
			TapMiddle(gui, guiCam);
			InProcess.Frames(0.3f);
			Assert.True(gui.Showing);
			Assert.Equal(-1, receiver.Got);

			// A tap after the wait reaches the middle button and answers 1.
			TapMiddle(gui, guiCam);
			Assert.False(gui.Showing);
			Assert.Equal(1, receiver.Got);
		}
		finally
		{
			Input.touches = new Touch[0];
		}
	}

	static void TapMiddle(BasicGUIManagerScript gui, Camera cam)
	{
		// WorldToScreenPoint returns pixel x and y plus a depth in z, and the depth is dropped.
		Vector3 p = cam.WorldToScreenPoint(gui.MiddleButton.transform.position);
		// Began and Ended each get their own frame, so the input code sees a complete tap.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(p.x, p.y), phase = phase } };
			Engine.Frame();
		}
		Input.touches = new Touch[0];
	}
}
