// Shared builders for the host's levels and prefabs: placeholder art and sounds, plain objects, boxes, buttons,
// the input manager with the message box, and the sound manager.
using System.Collections.Generic;
using UnityEngine;

static class Common {
	static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

	// Blank placeholder texture named after its path, registered as a resource at that path (once).
	public static Texture2D Tex(string path) {
		Object found;
		if (assets.TryGetValue(path, out found)) return (Texture2D)found;
		Texture2D tex = new Texture2D(256, 256);
		tex.name = path;
		Register(path, tex);
		return tex;
	}

	// Blank placeholder sound named after its path, registered likewise.
	public static AudioClip Clip(string path) {
		Object found;
		if (assets.TryGetValue(path, out found)) return (AudioClip)found;
		AudioClip clip = new AudioClip();
		clip.name = path;
		Register(path, clip);
		return clip;
	}

	static void Register(string path, Object asset) {
		assets[path] = asset;
		Engine.RegisterResource(path, asset);
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPos) {
		GameObject go = new GameObject(name);
		Transform t = go.transform;
		if (parent != null) t.parent = parent;
		t.localPosition = localPos;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	// An object with a renderer showing Tex(texture) and no collider.
	public static GameObject Sprite(string name, Transform parent, Vector3 localPos, Vector3 scale, string texture) {
		GameObject go = Obj(name, parent, localPos);
		go.transform.localScale = scale;
		Renderer r = go.AddComponent<Renderer>();
		r.sharedMaterial = new Material { name = texture, mainTexture = Tex(texture) };
		return go;
	}

	public static GameObject Box(string name, Transform parent, Vector3 localPos, Vector3 scale, string texture = null) {
		GameObject go = texture != null ? Sprite(name, parent, localPos, scale, texture) : Obj(name, parent, localPos);
		go.transform.localScale = scale;
		go.AddComponent<BoxCollider>();
		return go;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 localPos, string text) {
		TextMesh tm = Obj(name, parent, localPos).AddComponent<TextMesh>();
		tm.text = text;
		return tm;
	}

	// A box with script T; button scripts get their Up/Down/Disabled state children (Up active).
	public static T Button<T>(string name, Transform parent, Vector3 localPos, string label = null) where T : MonoBehaviour {
		bool states = typeof(RayCastGUIButtonScript).IsAssignableFrom(typeof(T));
		GameObject go = Box(name, parent, localPos, new Vector3(2.4f, 1f, 0.2f), states ? null : "Buttons/up");
		T script = go.AddComponent<T>();
		RayCastGUIButtonScript button = script as RayCastGUIButtonScript;
		if (states) {
			button.ButtonUpState = Sprite(name + "Up", go.transform, Vector3.zero, Vector3.one, "Buttons/up");
			button.ButtonDownState = Sprite(name + "Down", go.transform, Vector3.zero, Vector3.one, "Buttons/down");
			button.ButtonDisabledState = Sprite(name + "Disabled", go.transform, Vector3.zero, Vector3.one, "Buttons/disabled");
			button.ButtonDownState.SetActive(false);
			button.ButtonDisabledState.SetActive(false);
		}
		if (label != null) Text(name + "Label", go.transform, new Vector3(0, 0, -0.6f), label);
		return script;
	}

	// RayCastInputManagerScript with its GUI camera child, and the message box in front of that camera,
	// far above the 3D set.
	public static void GuiAndInput() {
		Transform input = Obj("InputManager", null, new Vector3(0, 500, 0)).transform;
		input.gameObject.AddComponent<RayCastInputManagerScript>();
		Camera cam = Obj("GUICamera", input, new Vector3(0, 0, -10)).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 7;

		BasicGUIManagerScript gui = Obj("MessageBox", input, Vector3.zero).AddComponent<BasicGUIManagerScript>();
		Transform unit = Obj("MessageUnit", gui.transform, Vector3.zero).transform;
		unit.gameObject.AddComponent<PopOut>();
		gui.MessageUnit = unit.gameObject;
		gui.BG = Sprite("MessageBG", unit, new Vector3(0, 0, 1), new Vector3(10, 4.5f, 1), "GUITextures/message_bg").transform;
		gui.ContentCentre = Obj("MessageContentCentre", unit, new Vector3(0, 0.75f, 0)).transform;
		gui.MessageTextObject = Text("MessageText", unit, new Vector3(0, 0.75f, 0), "");
		gui.LeftButton = GuiButton<BasicGUILeftBtnScript>("MessageLeftButton", unit, -3.5f);
		gui.MiddleButton = GuiButton<BasicGUIMiddleBtnScript>("MessageMiddleButton", unit, 0);
		gui.RightButton = GuiButton<BasicGUIRightBtnScript>("MessageRightButton", unit, 3.5f);
		unit.gameObject.SetActive(false);
	}

	static BasicGUIBtnScript GuiButton<T>(string name, Transform unit, float x) where T : BasicGUIBtnScript {
		T b = Button<T>(name, unit, new Vector3(x, -1, 0));
		b.UpText = b.ButtonUpState.AddComponent<TextMesh>();
		b.DownText = b.ButtonDownState.AddComponent<TextMesh>();
		b.DisabledText = b.ButtonDisabledState.AddComponent<TextMesh>();
		return b;
	}

	// SoundManagerScript with an AudioListener and four AudioSource channels.
	public static void Sound() {
		GameObject go = Obj("SoundManager", null, Vector3.zero);
		go.AddComponent<SoundManagerScript>();
		go.AddComponent<AudioListener>();
		for (int i = 0; i < 4; i++) Obj("SoundChannel" + i, go.transform, Vector3.zero).AddComponent<AudioSource>();
	}

	public static GameObject Prefab(string path, GameObject root) {
		Register(path, root);
		return root;
	}
}
