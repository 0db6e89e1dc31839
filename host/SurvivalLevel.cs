// The Survival level and the prefabs it loads (lights, tomatoes, controller, produce, splashes), with the values
// that make a round playable: an 8 x 8 light moving at 3, a 1.5 tomato steered at 8, produce pulled in about a second.
using UnityEngine;

static class SurvivalLevel {
	// The play camera looks down on the arena, tilted 10 degrees so its forward is never parallel to Vector3.up.
	static readonly Quaternion playView = Quaternion.Euler(80, 0, 0);

	public static void RegisterPrefabs() {
		// The light: an 8 x 8 trigger box (its scale is its Size) showing the lit patch; the light hangs 10 above the
		// floor, aimed at the centre.
		GameObject light = Common.Box("LightUnit", null, Vector3.zero, new Vector3(8, 8, 8), "Textures/light_area");
		light.GetComponent<BoxCollider>().isTrigger = true;
		Kinematic(light);
		light.AddComponent<LightAreaScript>().cookies = new Texture2D[] {
			Common.Tex("Cookies/none"), Common.Tex("Cookies/1"), Common.Tex("Cookies/2"), Common.Tex("Cookies/3") };
		Transform pivot = Common.Obj("LightPivot", light.transform, new Vector3(0, 1.25f, -0.22f)).transform;
		pivot.localRotation = playView;
		Common.Obj("SpotLight", pivot, Vector3.zero).AddComponent<Light>().spotAngle = 45;
		Common.Prefab("SpawnObjects/LightUnit", light);

		Character("Tomato");
		Character("Tomato2");

		GameObject controller = Common.Obj("PlayerController", null, Vector3.zero);
		controller.AddComponent<PlayerControllerScript>().Speed = 8;
		Common.Prefab("SpawnObjects/Controllers/PlayerController", controller);

		Produce<TObjTomatoScript>("Tomato", TObjectScript.TObjectTypeE.Tomato, 1f, 3);
		Produce<TObjPotatoScript>("Potato", TObjectScript.TObjectTypeE.Potato, 1f, 2);
		Produce<TObjEggplantScript>("Eggplant", TObjectScript.TObjectTypeE.Eggplant, 1.2f, 2);
		Produce<TObjCabbageScript>("Cabbage", TObjectScript.TObjectTypeE.Cabbage, 1.4f, 3);

		Effect("TomatoSplash");
		Effect("WhiteTomatoSplash");
		Effect("PurpleTomatoSplash");
	}

	static void Kinematic(GameObject go) {
		go.AddComponent<Rigidbody>().isKinematic = true;
	}

	// A tomato of 1.5 that pulls produce with 2000 (40 units/s² on mass 1), its name text above it.
	static void Character(string file) {
		GameObject go = Common.Box("Player" + file, null, Vector3.zero, Vector3.one * 1.5f, "Characters/" + file);
		Kinematic(go);
		CharacterScript chara = go.AddComponent<CharacterScript>();
		chara.PullMode = true;
		chara.PullPower = 2000;
		TextMesh name = Common.Text("Player" + file + "Name", go.transform, new Vector3(0, 1, 1), "");
		DisplayTextScript display = name.gameObject.AddComponent<DisplayTextScript>();
		display.TextObj = name;
		display.ToTrans = name.transform;
		Common.Prefab("SpawnObjects/Characters/" + file, go);
	}

	// Produce: a free box of mass 1, its model variants (inactive) and last its shadow, which Awake detaches.
	static void Produce<T>(string name, TObjectScript.TObjectTypeE type, float size, int models) where T : TObjectScript {
		GameObject go = Common.Box(name, null, Vector3.zero, Vector3.one * size);
		go.AddComponent<Rigidbody>().mass = 1;
		T script = go.AddComponent<T>();
		script.Type = type;
		for (int i = 1; i <= models; i++)
			Common.Sprite(name + "Model" + i, go.transform, Vector3.zero, Vector3.one, "Models/" + name + i).SetActive(false);
		script.ShadowTrans = Common.Sprite(name + "Shadow", go.transform, new Vector3(0, -0.925f / size, 0), new Vector3(1, 0.05f, 1), "Textures/shadow").transform;
		Common.Prefab("SpawnObjects/TObjects/" + name, go);
	}

	static void Effect(string name) {
		GameObject go = Common.Obj(name, null, Vector3.zero);
		EffectScript effect = go.AddComponent<EffectScript>();
		effect.Trans = go.transform;
		effect.Part1 = go.AddComponent<ParticleSystem>();
		effect.Part1.loop = false;
		Common.Prefab("SpawnObjects/Effects/" + name, go);
	}

	static Transform Pose(string name, Vector3 pos, Quaternion rot) {
		Transform t = Common.Obj(name, null, pos).transform;
		t.rotation = rot;
		return t;
	}

	// The arena is 44 x 26 on the floor (y 0) around the origin, holding the online layout too (lights at x ±16,
	// tomatoes at x ±18). The score board stands 200 ahead, in front of CamEndPos, out of the play camera's view.
	public static void Build() {
		Transform playPos = Pose("CamPlayPos", playView * new Vector3(0, 0, -40), playView);
		GameObject camGo = Common.Obj("MainCamera", null, playPos.position);
		camGo.tag = "MainCamera";
		camGo.transform.rotation = playView;
		Camera cam = camGo.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 15;
		FlexHorizontalCameraScript flex = camGo.AddComponent<FlexHorizontalCameraScript>();
		flex.SmallestRatio = FlexHorizontalCameraScript.AspectRatio.iPad4x3;
		flex.WidestRatio = FlexHorizontalCameraScript.AspectRatio.iPhone16x9;
		flex.SmallestPos = playPos;
		flex.WidestPos = playPos;
		flex.OrthSmallestSize = 20;
		flex.OrthWidestSize = 15;

		SceneManagerScript scene = Common.Obj("SceneManager", null, Vector3.zero).AddComponent<SceneManagerScript>();
		scene.PlayerSpawnPoint = Common.Obj("PlayerSpawnPoint", null, Vector3.zero).transform;
		scene.GameArea = new Rect(-22, -13, 44, 26);
		scene.CamEndPos = Pose("CamEndPos", new Vector3(0, 0, 170), Quaternion.identity);
		scene.LightEndPos = Pose("LightEndPos", new Vector3(0, 20, 170), Quaternion.Euler(35, 0, 0));

		Transform board = Common.Obj("ScoreBoard", scene.transform, new Vector3(0, 0, 200)).transform;
		board.gameObject.AddComponent<ReelUpScript>();
		ScoreBoardScript score = board.gameObject.AddComponent<ScoreBoardScript>();
		score.TitleText = Common.Text("ScoreTitle", board, new Vector3(0, 9, 0), "");
		score.Line1 = Common.Text("ScoreLine1", board, new Vector3(0, 5, 0), "");
		score.Line2 = Common.Text("ScoreLine2", board, new Vector3(0, 1, 0), "");
		score.Line3 = Common.Text("ScoreLine3", board, new Vector3(0, -3, 0), "");
		score.Line4 = Common.Text("ScoreLine4", board, new Vector3(0, -7, 0), "");
		score.LerpTotalScoreLine = score.Line3.gameObject.AddComponent<LerpNumberTextScript>();
		scene.EncoreButton = Common.Button<EncoreBtnScript>("EncoreButton", board, new Vector3(-8, -12, -1), "Encore").gameObject;
		scene.SubmitHighScoreButton = Common.Button<SubmitHighScoreBtnScript>("SubmitHighScoreButton", board, new Vector3(0, -12, -1), "Submit").gameObject;
		Common.Button<ToMenuBtnScript>("MenuButton", board, new Vector3(8, -12, -1), "Menu");

		scene.CurtainLeft = Common.Sprite("CurtainLeft", null, new Vector3(-26, 0, 198), new Vector3(12, 40, 1), "Textures/curtain").AddComponent<Animator>();
		scene.CurtainRight = Common.Sprite("CurtainRight", null, new Vector3(26, 0, 198), new Vector3(12, 40, 1), "Textures/curtain").AddComponent<Animator>();
		scene.confetti = Common.Obj("Confetti", null, new Vector3(0, 16, 195)).AddComponent<ConfettiScript>();
		Common.Obj("ConfettiLeft", scene.confetti.transform, new Vector3(-12, 0, 0)).AddComponent<ParticleSystem>();
		Common.Obj("ConfettiRight", scene.confetti.transform, new Vector3(12, 0, 0)).AddComponent<ParticleSystem>();

		// Above the arena's top edge and in its left margin, facing the play camera.
		scene.GameScoreDisplayObj = Common.Obj("GameScoreDisplay", null, new Vector3(0, 2, 14));
		scene.GameScoreDisplayObj.transform.rotation = playView;
		scene.GameScoreDisplayText = Common.Text("GameScoreText", scene.GameScoreDisplayObj.transform, Vector3.zero, "0");
		Common.Button<PauseBtnScript>("PauseButton", null, new Vector3(-24, 2, 12), "Pause").transform.rotation = playView;

		Common.Obj("TObjectManager", null, Vector3.zero).AddComponent<TObjectManagerScript>();
		Common.Obj("EffectsManager", null, Vector3.zero).AddComponent<EffectsManagerScript>();
		Common.Sound();
		Common.GuiAndInput();
	}
}
