// The example host: does the engine's host part. Registers the levels and every Resources path that the game
// loads, starts MainMenu, then reads one command a line from standard input (tap, hold, rub, tilt, wait, show,
// quit) and runs the frames that each command takes.
using System;
using System.Globalization;
using System.Text;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	/// <summary>
	/// Numbers are parsed and printed with the invariant culture, so "0.5" is read and shown with a
	/// dot whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	static int Main() {
		// Registration must come before Engine.Start, because MainMenuLevel.Build reads the
		// prefabs it creates. The first Frame lets the level run once before any command.
		Register();
		// The phone is held as the default calibration (GameManager's Offset) expects.
		Input.acceleration = new Vector3(0, -0.2f, -1);
		Engine.Start("MainMenu");
		Engine.Frame();
		string line;
		// Both the end of input and "quit" end the loop, and Main returns 0 in either case. Blank
		// lines are skipped.
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "quit") break;
			if (line.Length > 0) Run(line);
		}
		return 0;
	}

	// The levels and every Resources path that the game loads.
	public static void Register() {
		Engine.RegisterLevel("MainMenu", MainMenuLevel.Build);
		Engine.RegisterLevel("Survival", SurvivalLevel.Build);
		// Loading these assets once is what registers their paths, as the command before Register
		// says.
		Common.Tex("GUITextures/background_colour 1");
		Common.Tex("GUITextures/loading_01");
		foreach (string s in new[] { "tomato_splash01", "tomato_splash02", "tomato_splash04", "tomato_footsteps_loud", "button_click", "button_click01" })
			Common.Clip("Sounds/" + s);
		SurvivalLevel.RegisterPrefabs();
		MainMenuLevel.RegisterPrefabs();
	}

	/// <summary>
	/// The first word is the command and the rest is arg. For "hold MascotHead 1.5", cmd is hold
	/// and args is [MascotHead, 1.5]. The name is taken as everything before the last space, so
	/// names with spaces work for tap, hold and rub. Malformed input only prints the usage line.
	/// </summary>
	static void Run(string line) {
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float a, b;
		if (cmd == "tap" && arg.Length > 0) Press(arg, 0, false);
		else if ((cmd == "hold" || cmd == "rub") && args.Length >= 2 && Num(args[args.Length - 1], out a))
			Press(arg.Substring(0, arg.LastIndexOf(' ')).Trim(), a, cmd == "rub");
		else if (cmd == "tilt" && args.Length == 2 && Num(args[0], out a) && Num(args[1], out b))
			Input.acceleration = new Vector3(a, b, -1);
		else if (cmd == "wait" && args.Length == 1 && Num(args[0], out a)) Frames(a);
		else if (cmd == "show" && args.Length == 0) Show();
		else Console.WriteLine("error: unknown command '" + line + "' (tap NAME, hold NAME SECONDS, rub NAME SECONDS, tilt X Y, wait SECONDS, show, quit)");
	}

	static bool Num(string s, out float v) {
		return float.TryParse(s, NumberStyles.Float, inv, out v);
	}

	static void Frames(float seconds) {
		// Frames run at 30 per second, rounded. "wait 0.5" runs 15 frames, and "wait 0.01" runs
		// none. While a finger is still down from hold or rub, each frame re-sends it as a
		// Stationary touch at the same spot, so it stays held.
		for (int i = Mathf.RoundToInt(seconds * 30); i > 0; i--) {
			if (Input.touchCount > 0) SetTouch(Input.GetTouch(0).position, TouchPhase.Stationary);
			else Engine.Frame();
		}
	}

	// The camera that RayCastInputManagerScript casts through this frame.
	static Camera InputCamera() {
		RayCastInputManagerScript input = RayCastInputManagerScript.INSTANCE;
		// When RayCastInputManagerScript uses its 2D camera, taps are aimed through the first
		// camera found under it rather than through the main camera.
		if (input != null && input.Using2DCam) return input.GetComponentInChildren<Camera>();
		return Camera.main;
	}

	// tap (seconds 0): Began, Ended, then no touch. hold (still) or rub (moving): Began and the held frames; the
	// finger stays down, still, through later waits and lifts (one Ended frame) before the next touch.
	static void Press(string name, float seconds, bool rub) {
		// A finger still down from a hold or rub is lifted with one Ended frame first, so two
		// touches never overlap.
		if (Input.touchCount > 0) {
			SetTouch(Input.GetTouch(0).position, TouchPhase.Ended);
			Input.touches = new Touch[0];
		}
		// With an overlay open, the press only closes it; nothing is found or tapped.
		if (PlayGamesPlatform.Overlay != null) {
			PlayGamesPlatform.Overlay = null;
			Console.WriteLine("overlay closed");
			return;
		}
		GameObject target = null;
		// FindObjectsOfType lists only active objects. The first one with the exact name wins when
		// several share it.
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			if (go.name == name) { target = go; break; }
		if (target == null) {
			Console.WriteLine("not tapped: no active object named " + name);
			return;
		}
		Camera cam = InputCamera();
		// The object's origin is projected, not its drawn bounds. A large sprite whose centre is
		// off screen counts as not on the screen.
		Vector3 p = cam == null ? Vector3.zero : cam.WorldToScreenPoint(target.transform.position);
		if (cam == null || !OnScreen(cam, p)) {
			Console.WriteLine("not tapped: " + name + " is not on the screen");
			return;
		}
		Vector2 at = new Vector2(p.x, p.y);
		SetTouch(at, TouchPhase.Began);
		// "hold X 1" sends 30 Stationary frames. A rub sends Moved frames that swing 4 pixels
		// either side of the point: i = 30 gives +4 and i = 29 gives -4.
		for (int i = Mathf.RoundToInt(seconds * 30); i > 0; i--)
			SetTouch(rub ? at + new Vector2(i % 2 == 0 ? 4 : -4, 0) : at, rub ? TouchPhase.Moved : TouchPhase.Stationary);
		// Only a tap (seconds 0, or any value that rounds to 0 frames) lifts at once. Held touches
		// wait for the next Press.
		if (seconds > 0) return;
		SetTouch(at, TouchPhase.Ended);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// Every call runs exactly one engine frame with this single touch as finger 0.
	/// </summary>
	static void SetTouch(Vector2 at, TouchPhase phase) {
		Touch t = new Touch();
		t.fingerId = 0;
		t.position = at;
		t.phase = phase;
		Input.touches = new[] { t };
		Engine.Frame();
	}

	static bool OnScreen(Camera cam, Vector3 p) {
		// p.z is the distance in front of the camera, so a point behind it or past the far plane
		// counts as off screen, even when x and y fall inside the screen.
		return p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	static bool Seen(Camera cam, Transform t) {
		return OnScreen(cam, cam.WorldToScreenPoint(t.position));
	}

	static string F(float v) {
		return v.ToString("0.##", inv);
	}

	static string Name(Object o) {
		return o == null ? "none" : o.name;
	}

	// The screen, one item a line: the level, what each enabled camera sees, lights, particles, GUI, banner, overlay.
	static void Show() {
		StringBuilder sb = new StringBuilder();
		sb.Append("level ").Append(Application.loadedLevelName).Append('\n');
		Object[] cams = Object.FindObjectsOfType(typeof(Camera));
		foreach (Camera cam in cams) {
			if (!cam.enabled) continue;
			sb.Append("camera ").Append(cam.name).Append('\n');
			// Texts and sprites are listed once per enabled camera that sees them, so an object
			// seen by two cameras appears twice.
			foreach (TextMesh tm in Object.FindObjectsOfType(typeof(TextMesh)))
				if (Seen(cam, tm.transform))
					sb.Append("text ").Append(tm.name).Append(": ").Append((tm.text ?? "").Replace("\r\n", " | ").Replace("\n", " | ")).Append('\n');
			foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer))) {
				if (!r.enabled || !Seen(cam, r.transform)) continue;
				Vector3 p = r.transform.position;
				sb.Append("sprite ").Append(r.name).Append(' ').Append(Name(r.sharedMaterial == null ? null : r.sharedMaterial.mainTexture))
					.Append(" at (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(", ").Append(F(p.z)).Append(")");
				Animator anim = r.GetComponent<Animator>();
				// Only an Animator on the renderer's own object is checked. The curtains, with
				// sprite and Animator together, show their trigger; the mascot's Animator on
				// Mascot is not read through MascotBody.
				if (anim != null && anim.LastTrigger != null) sb.Append(" trigger ").Append(anim.LastTrigger);
				sb.Append('\n');
			}
		}
		foreach (Light l in Object.FindObjectsOfType(typeof(Light)))
			if (l.enabled) sb.Append("light ").Append(l.name).Append(l.cookie != null ? " cookie " + l.cookie.name : "").Append('\n');
		foreach (ParticleSystem ps in Object.FindObjectsOfType(typeof(ParticleSystem))) {
			if (!ps.isPlaying) continue;
			foreach (Camera cam in cams)
				if (cam.enabled && Seen(cam, ps.transform)) { sb.Append("particles ").Append(ps.name).Append('\n'); break; }
		}
		foreach (var g in Engine.GuiDrawn)
			sb.Append("gui ").Append(Name(g.texture)).Append(" rect (").Append(F(g.rect.x)).Append(", ").Append(F(g.rect.y)).Append(", ")
				.Append(F(g.rect.width)).Append(", ").Append(F(g.rect.height)).Append(") alpha ").Append(F(g.color.a)).Append('\n');
		if (BannerView.Shown.Count > 0) sb.Append("banner shown\n");
		if (PlayGamesPlatform.Overlay != null) sb.Append("overlay ").Append(PlayGamesPlatform.Overlay).Append('\n');
		Console.WriteLine(sb.ToString());
	}
}
