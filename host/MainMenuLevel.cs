// The MainMenu level: six menu screens, each in front of its camera pose and 100 units apart along x, with the
// mascot on the top screen, the managers kept across levels, and the thrown-tomato and tutorial-slide prefabs.
using UnityEngine;

static class MainMenuLevel {
	/// <summary>
	/// Set by RegisterPrefabs and only read by Build, so RegisterPrefabs must run first.
	/// Program.Register does this before Engine.Start. Otherwise the .transform reads in Build hit
	/// a null reference and throw.
	/// </summary>
	static GameObject thrownTomato, thrownTomato2, slide1, slide2;

	public static void RegisterPrefabs() {
		// The two tomato prefabs differ only in the Cry flag on their ThrownTomatoScript: false
		// for ThrownTomato and true for ThrownTomato2.
		thrownTomato = ThrownTomato("ThrownTomato", false);
		thrownTomato2 = ThrownTomato("ThrownTomato2", true);
		// The slides are only turned into prefabs here. Build hands them to the tutorial button
		// rather than placing them in the scene.
		slide1 = Common.Prefab("Prefabs/TutorialSlide1", Common.Sprite("TutorialSlide1", null, Vector3.zero, new Vector3(12, 8, 1), "Textures/tutorial_slide1"));
		slide2 = Common.Prefab("Prefabs/TutorialSlide2", Common.Sprite("TutorialSlide2", null, Vector3.zero, new Vector3(12, 8, 1), "Textures/tutorial_slide2"));
	}

	/// <summary>
	/// Builds a 0.6-unit textured box with a Rigidbody, so a thrown copy is moved by physics. It
	/// then registers the box as a prefab under "Prefabs/" plus the name, for example
	/// "Prefabs/ThrownTomato".
	/// </summary>
	static GameObject ThrownTomato(string name, bool cry) {
		GameObject t = Common.Box(name, null, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), "Textures/thrown_tomato");
		t.AddComponent<Rigidbody>();
		t.AddComponent<ThrownTomatoScript>().Cry = cry;
		return Common.Prefab("Prefabs/" + name, t);
	}

	/// <summary>
	/// Registered as the MainMenu level builder in Program.Register. The thrown tomatoes and slides
	/// it hands out are the prefabs from RegisterPrefabs, not new objects.
	/// </summary>
	public static void Build() {
		// (0, 1, -10) is the same pose as CamPosTop, the local (0, 1, -10) under the Top root at x
		// = 0. The camera therefore starts on the top screen.
		Camera cam = Common.Obj("MainCamera", null, new Vector3(0, 1, -10)).AddComponent<Camera>();
		// Camera.main finds the camera by this tag, and Program.InputCamera falls back to
		// Camera.main.
		cam.gameObject.tag = "MainCamera";
		Common.GuiAndInput();
		Common.Sound();
		Common.Obj("EffectsManager", null, Vector3.zero).AddComponent<EffectsManagerScript>();
		Common.Obj("NetworkManager", null, Vector3.zero).AddComponent<GeneralNetworkManagerScript>();
		// Kept in a local because both Google Play on/off buttons on the third screen get this
		// same manager as their main.
		GooglePlayServiceManagerScript play = Common.Obj("GooglePlayManager", null, Vector3.zero).AddComponent<GooglePlayServiceManagerScript>();
		Common.Obj("AdBanner", null, Vector3.zero).AddComponent<GoogleAdMobBannerScript>().AndroidAdID = "menu-banner";
		iotaPresentsScript presents = Common.Obj("Presents", null, Vector3.zero).AddComponent<iotaPresentsScript>();
		presents.PresentBg = Common.Tex("Textures/present_bg");
		presents.PresentLogo = Common.Tex("Textures/present_logo");

		MainMenuScript menu = Common.Obj("MainMenu", null, Vector3.zero).AddComponent<MainMenuScript>();
		menu.state = MainMenuScript.MenuState.Init;
		menu.ThrownTomato = thrownTomato.transform;
		menu.ThrownTomato2 = thrownTomato2.transform;
		// The curtains sit at x = -9 and x = 9, each 4 wide, so they frame the top screen on both
		// sides. They are at z = 2, behind the mascot's plane at z = 0, as seen from the camera at
		// z = -10.
		menu.LeftCurtain = Common.Sprite("LeftCurtain", null, new Vector3(-9, 1, 2), new Vector3(4, 12, 1), "Textures/curtain").AddComponent<Animator>();
		menu.RightCurtain = Common.Sprite("RightCurtain", null, new Vector3(9, 1, 2), new Vector3(4, 12, 1), "Textures/curtain").AddComponent<Animator>();

		// Screens: a root per screen, its camera pose and spotlight, its buttons.
		menu.SpotLights = new Light[6];
		// SpotLights must be allocated just before these calls, because MenuScreen stores into
		// menu.SpotLights[i]. The indexes 0 to 5 fill all six slots. Each call also writes its
		// camera pose straight into the matching menu field through out. For example, the fifth
		// screen (i = 4) gets a root at x = 400.
		Transform top = MenuScreen("Top", 0, menu, out menu.CamPosTopMenu);
		Transform second = MenuScreen("Second", 1, menu, out menu.CamPosSecond);
		Transform third = MenuScreen("Third", 2, menu, out menu.CamPosThird);
		Transform fourth = MenuScreen("Fourth", 3, menu, out menu.CamPosFourth);
		Transform fifth = MenuScreen("Fifth", 4, menu, out menu.CamPosFifth);
		Transform sixth = MenuScreen("Sixth", 5, menu, out menu.CamPosSixth);

		// Top: the mascot and the throw, under TopMenuButtons the buttons and the offline high score.
		Transform mascot = Common.Obj("Mascot", top, Vector3.zero).transform;
		// The Animator sits on the Mascot parent, while the rendered body is the MascotBody child
		// box. The menu gets that body's Renderer and the seven mascot textures loaded below.
		menu.tomatoChibiAnimator = mascot.gameObject.AddComponent<Animator>();
		menu.tomatoChibi = Common.Box("MascotBody", mascot, Vector3.zero, new Vector3(3, 4, 2), "Textures/tomato_chibi").GetComponent<Renderer>();
		menu.tomatoTex = Common.Tex("Textures/tomato_chibi");
		menu.tomatoHitTex = Common.Tex("Textures/tomato_chibi_hit");
		menu.cryTex1 = Common.Tex("Textures/tomato_chibi_cry1");
		menu.cryTex2 = Common.Tex("Textures/tomato_chibi_cry2");
		menu.blinkTex = Common.Tex("Textures/tomato_chibi_blink");
		menu.rubTex = Common.Tex("Textures/tomato_chibi_rub");
		menu.happyTex = Common.Tex("Textures/tomato_chibi_happy");
		// The untextured head box spans z = -1.5 to -1.1. That puts it in front of the body's
		// front face at z = -1 (a depth of 2 centred at 0), so from the camera it is the nearer
		// surface over the upper body.
		Common.Box("MascotHead", mascot, new Vector3(0, 1.5f, -1.3f), new Vector3(2.4f, 1, 0.4f)).AddComponent<HeadRubColliderScript>();
		// Tears at z = -1.1 and the hand at z = -1.6 both sit in front of the body's face at z =
		// -1, so neither is hidden inside the box.
		menu.TearObj = Common.Sprite("MascotTears", mascot, new Vector3(0, 0.5f, -1.1f), new Vector3(2, 1, 1), "Textures/tears");
		menu.HandObj = Common.Sprite("MascotHand", mascot, new Vector3(0, 2.2f, -1.6f), Vector3.one, "Textures/hand");
		menu.HandObj.AddComponent<Animator>();
		menu.HeartsParticle = Common.Obj("HeartsParticle", mascot, new Vector3(0, 2.5f, -1)).AddComponent<ParticleSystem>();
		menu.StarsParticle = Common.Obj("StarsParticle", mascot, new Vector3(0, 2.5f, -1)).AddComponent<ParticleSystem>();
		// A point half a unit below the mascot's origin, handed to the menu as AimPosition.
		menu.AimPosition = Common.Obj("AimPosition", mascot, new Vector3(0, -0.5f, 0)).transform;
		Common.Sprite("StageStar", top, new Vector3(5, 4, 1), Vector3.one, "Textures/star").AddComponent<ConstantRotate>().rotSpeed = new Vector3(0, 0, 45);
		ModelFlicker sign = Common.Obj("StageSign", top, new Vector3(0, 4.5f, 1)).AddComponent<ModelFlicker>();
		// ModelFlicker gets both light sprites. The second is switched off just below, so only
		// StageSignLightsA shows at the start.
		sign.Models = new GameObject[] {
			Common.Sprite("StageSignLightsA", sign.transform, Vector3.zero, new Vector3(6, 1, 1), "Textures/sign_lights_a"),
			Common.Sprite("StageSignLightsB", sign.transform, Vector3.zero, new Vector3(6, 1, 1), "Textures/sign_lights_b") };
		sign.Models[1].SetActive(false);

		// The group is placed on the top screen at (-6, 1, -3), and its children step down by 1.3.
		// The throw button, for example, is at world (-6, 3.5, -3). The menu holds the group's
		// Transform rather than each button.
		menu.TopMenuButtons = Common.Obj("TopMenuButtons", top, new Vector3(-6, 1, -3)).transform;
		Transform tb = menu.TopMenuButtons;
		Common.Button<ThrowTomatoBtnScript>("ThrowTomatoButton", tb, new Vector3(0, 2.5f, 0), "Throw Tomato");
		Common.Button<ToSecondBtnScript>("TopToSecondButton", tb, new Vector3(0, 1.2f, 0), "Play");
		Common.Button<ToThirdBtnScript>("TopToThirdButton", tb, new Vector3(0, -0.1f, 0), "Google Play");
		Common.Button<ToSixthMenuBtnScript>("TopToSixthButton", tb, new Vector3(0, -1.4f, 0), "Settings");
		// The high-score text starts empty.
		menu.OfflineHighScoreText = Common.Text("OfflineHighScoreText", tb, new Vector3(0, -2.7f, 0), "");

		// Second: play modes, the tilt preview.
		Common.Button<SurvivalBtnScript>("SurvivalButton", second, new Vector3(-4, 2.5f, -3), "Survival");
		// The same 1.3 spacing as on the top screen, at local x = -4, which is world x = 96 under
		// the Second root at x = 100.
		Common.Button<MultiplayerBtnScript>("MultiplayerButton", second, new Vector3(-4, 1.2f, -3), "Multiplayer");
		// ToFourthMenuBtnScript is shared with the credits screen's Back button, and
		// ToSecondBtnScript with the top Play button. The target screen comes from the script
		// type, not from the button's name.
		Common.Button<ToFourthMenuBtnScript>("SecondToFourthButton", second, new Vector3(-4, -0.1f, -3), "How to Play");
		Common.Button<ToTopBtnScript>("SecondToTopButton", second, new Vector3(-4, -1.4f, -3), "Back");
		// The first of two tilt previews; the sixth screen builds its own one for the control
		// settings.
		menu.tiltSimulator = TiltSimulator("TiltSimulator", second, new Vector3(3, 0, 0));
		Common.Sprite("FloatingCloud", second, new Vector3(3, 3.5f, 1), new Vector3(3, 1, 1), "Textures/cloud").AddComponent<Float>().MovementScale1 = new Vector3(0, 0.3f, 0);
		// The frame-length array has a single entry, 4.
		Common.Sprite("DancingTomato", second, new Vector3(6, -2, 0), Vector3.one, "Textures/tomato_dance_atlas").AddComponent<SpriteAnimatorScript>().AnimationFrameLength = new int[] { 4 };

		// Third: the Google Play panel.
		Common.Button<GooglePlayEnableButtonScript>("GooglePlayOnButton", third, new Vector3(-3, 2.5f, -3), "Google Play On").main = play;
		Common.Button<GooglePlayDisableButtonScript>("GooglePlayOffButton", third, new Vector3(3, 2.5f, -3), "Google Play Off").main = play;
		Common.Button<GooglePlayLeaderboardButtonScript>("LeaderboardButton", third, new Vector3(-3, 0.5f, -3), "Leaderboard");
		Common.Button<GooglePlayAchievementButtonScript>("AchievementsButton", third, new Vector3(3, 0.5f, -3), "Achievements");
		Common.Button<ToTopBtnScript>("ThirdToTopButton", third, new Vector3(0, -1.5f, -3), "Back");

		// Fourth: how to play, with the tutorial.
		TutorialBtnScript tutorial = Common.Button<TutorialBtnScript>("TutorialButton", fourth, new Vector3(0, 2, -3), "Tutorial");
		// Prefab references from RegisterPrefabs, not scene objects.
		tutorial.TutorialSlide1 = slide1;
		tutorial.TutorialSlide2 = slide2;
		Common.Button<ToSecondBtnScript>("FourthToSecondButton", fourth, new Vector3(-3, -1.5f, -3), "Back");
		Common.Button<ToFifthMenuBtnScript>("FourthToFifthButton", fourth, new Vector3(3, -1.5f, -3), "Credits");

		// Fifth: credits.
		Common.Text("CreditsText", fifth, new Vector3(0, 2.5f, 0), "Tomato Tomato by iota");
		// The sprite starts with marquee_1, which is also the first entry of the Textures array.
		// The first shown texture therefore matches entry 0.
		TextureRotateScript marquee = Common.Sprite("CreditsMarquee", fifth, new Vector3(0, 4, 1), new Vector3(8, 1, 1), "Textures/marquee_1").AddComponent<TextureRotateScript>();
		// The script drives the marquee's own renderer.
		marquee.Model = marquee.GetComponent<Renderer>();
		marquee.Textures = new Texture[] { Common.Tex("Textures/marquee_1"), Common.Tex("Textures/marquee_2"), Common.Tex("Textures/marquee_3") };
		Common.Button<ToFourthMenuBtnScript>("FifthToFourthButton", fifth, new Vector3(-3, -1.5f, -3), "Back");
		Common.Button<ToTopBtnScript>("FifthToTopButton", fifth, new Vector3(3, -1.5f, -3), "Top");

		// Sixth: control settings.
		Common.Button<SensitivityUpBtnScript>("SensitivityUpButton", sixth, new Vector3(-3, 2.5f, -3), "+");
		// The minus button reuses SensitivityUpBtnScript with down set to true. The value display
		// sits between the two buttons: minus at x = -7, display at -5, plus at -3.
		Common.Button<SensitivityUpBtnScript>("SensitivityDownButton", sixth, new Vector3(-7, 2.5f, -3), "-").down = true;
		menu.ControlSenseDisplay = Common.Text("ControlSenseDisplay", sixth, new Vector3(-5, 2.5f, -3), "");
		menu.controlSettingSim = TiltSimulator("ControlTiltSimulator", sixth, new Vector3(3, 0, 0));
		// The three setting buttons share one script type and differ only in Action.
		Common.Button<ControlSettingBtnScript>("CalibrateButton", sixth, new Vector3(-5, 1.2f, -3), "Calibrate").Action = ControlSettingBtnScript.Setting.Calibrate;
		Common.Button<ControlSettingBtnScript>("DefaultButton", sixth, new Vector3(-5, -0.1f, -3), "Default").Action = ControlSettingBtnScript.Setting.Default;
		Common.Button<ControlSettingBtnScript>("SaveButton", sixth, new Vector3(-5, -1.4f, -3), "Save").Action = ControlSettingBtnScript.Setting.Save;
		Common.Button<ToTopBtnScript>("SixthToTopButton", sixth, new Vector3(-5, -2.7f, -3), "Back");
	}

	// Screen i: a root at x = 100 i, its camera pose looking along +z and its spotlight (off; MainMenuScript lights it).
	static Transform MenuScreen(string name, int i, MainMenuScript menu, out Transform camPos) {
		// Screen i is placed at x = 100 * i. For i = 3, the root is at x = 300 and the camera pose
		// at world (300, 1, -10).
		Transform root = Common.Obj(name + "Screen", null, new Vector3(100 * i, 0, 0)).transform;
		camPos = Common.Obj("CamPos" + name, root, new Vector3(0, 1, -10)).transform;
		// From y = 8 and four units toward the camera, the 60-degree turn about x tips the light's
		// forward axis down toward the screen.
		GameObject spot = Common.Obj(name + "SpotLight", root, new Vector3(0, 8, -4));
		spot.transform.rotation = Quaternion.Euler(60, 0, 0);
		menu.SpotLights[i] = spot.AddComponent<Light>();
		// Every spotlight starts off.
		menu.SpotLights[i].enabled = false;
		// Only the top screen's spotlight gets DrawCircleWithForward.
		if (i == 0) spot.AddComponent<DrawCircleWithForward>();
		return root;
	}

	// A tilt preview: the Phone it tilts and the TiltChara it slides across the phone.
	static TiltSimulatorScript TiltSimulator(string name, Transform parent, Vector3 pos) {
		GameObject sim = Common.Obj(name, parent, pos);
		GameObject phone = Common.Sprite("Phone", sim.transform, Vector3.zero, Vector3.one, "Textures/phone");
		// 300 degrees about x is the same as -60, which leans the phone sprite back.
		phone.transform.localRotation = Quaternion.Euler(300, 0, 0);
		// The character is half size and 0.2 above the phone's centre, as a child of the simulator
		// rather than of the phone.
		Common.Sprite("TiltChara", sim.transform, new Vector3(0, 0.2f, 0), new Vector3(0.5f, 0.5f, 0.5f), "Textures/tilt_chara");
		// The script goes on the simulator root after both children exist, and is returned so that
		// the caller can store it in the menu.
		return sim.AddComponent<TiltSimulatorScript>();
	}
}
