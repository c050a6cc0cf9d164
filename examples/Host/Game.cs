/*
 * Game lets a host drive the game through text: Start reads option pairs, brings back the game
 * assembly's statics, builds the scene and steps frames until loading ends. Do splits a command
 * and passes it to Run, and Capture returns everything the command printed. Input commands fake
 * touches, mouse drags, Escape or OnClick messages over fixed 1/60 s frames, then let 0.1 s more
 * run. Look prints a text snapshot of panels, buttons, race state, nearby objects, screen and
 * audio. Start must run before Do, because Do relies on the scene it builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The engine's part for one game (one at a time: a new Start puts the game's statics back as at the first start): builds the scene, steps frames and plays the commands of the host.
public class Game
{
	/// <summary>
	/// Fixed step given to every Engine.Frame and Engine.Run call here, so a run of frames depends
	/// on no wall clock except where Start sleeps on purpose.
	/// </summary>
	const float Dt = 1f / 60f;
	/// <summary>
	/// Everything printed while Start ran, including an "error:" line if building threw.
	/// </summary>
	public string StartOutput;
	/// <summary>
	/// Snapshot taken on the first Start and kept for the process; being static, it outlives each
	/// Game.
	/// </summary>
	static Dictionary<FieldInfo, object> statics;
	/// <summary>
	/// Last state raised through EventManager.StartTutorialState; Look prints it only while a
	/// tutorial is active.
	/// </summary>
	Tutorial.TutorialState tutorialState;
	/// <summary>
	/// Set by pause and cleared by resume; while set, Run refuses the input and wait commands.
	/// </summary>
	bool suspended;

	// Options as on the command line: --platform android|desktop, --prefs FILE, --seed N, --sheets URL, --screen WxH,
	// --direction forward|backward|static, --static light|dark, --shots on|off, --ramps on|off, --signin yes|no.
	public static Game Start(params string[] args)
	{
		Dictionary<string, string> o = new Dictionary<string, string>();
		// Reads arguments in pairs: the key with its leading dashes trimmed, then the value. A
		// trailing odd argument is dropped, and a repeated key keeps its last value, e.g.
		// {"--seed","7","--shots"} gives only seed=7.
		for (int i = 0; i + 1 < args.Length; i += 2) o[args[i].TrimStart('-')] = args[i + 1];
		// Null for an absent option, so each caller supplies its default with ?? or a null check.
		string Opt(string k) { return o.TryGetValue(k, out string v) ? v : null; }
		// The first call saves every static field that is neither const nor readonly, from
		// non-generic or closed types in Core's assembly; open generic types are skipped because
		// their statics can't be read. Later calls write the saved values back. Static event
		// fields are included, so earlier handlers are dropped, and the contents of readonly
		// static collections are not restored.
		if (statics == null)
			statics = typeof(Core).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		else foreach (var kv in statics) kv.Key.SetValue(null, kv.Value);
		Game g = new Game();
		// Subscribed after the restore, since the restore would otherwise remove this handler
		// again.
		EventManager.StartTutorialState += (s, e) => g.tutorialState = e.State;
		// The whole start runs inside Capture, so a failure stops the build but still returns the
		// Game, with the error in StartOutput.
		g.StartOutput = g.Capture(() => {
			// Any value other than "android", or none, gives the desktop player.
			Application.platform = Opt("platform") == "android" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
			Application.QuitCalled = false;
			if (Opt("prefs") != null) PlayerPrefs.FilePath = Opt("prefs");
			// Default 1280x720; a value without an 'x' or with a non-number throws, and Capture
			// reports it.
			string[] wh = (Opt("screen") ?? "1280x720").Split('x');
			Screen.width = int.Parse(wh[0]); Screen.height = int.Parse(wh[1]);
			// Answers no to any dialog still open, so the new game starts with none.
			if (Dialog.Open != null) Dialog.Answer(false);
			// Seed 1 when none is given.
			UnityEngine.Random.FixedSeed = int.Parse(Opt("seed") ?? "1");
			Scene.Build(Opt("sheets"), Opt("direction"), Opt("static"), Opt("shots"), Opt("ramps"), Opt("signin") == "yes");
			// The loading's frames, and the frames after it, go on in real time while the config sheets download (20 s at the most).
			for (int i = 0; i < 600 && UIManager.Instance.Loading < 1f; i++) { if (Engine.Awaiting) System.Threading.Thread.Sleep(16); Engine.Frame(Dt); }
			// After loading, 0.5 s more runs, then up to 1200 real-time frames while the engine is
			// still waiting on something.
			Engine.Run(0.5f, Dt);
			for (int i = 0; i < 1200 && Engine.Awaiting; i++) { System.Threading.Thread.Sleep(16); Engine.Frame(Dt); }
			// Loading as a rounded percentage, e.g. 0.996 prints "loaded 100%".
			Console.WriteLine("loaded " + Mathf.RoundToInt(UIManager.Instance.Loading * 100) + "%");
		});
		return g;
	}

	/// <summary>
	/// Swaps Console.Out for a StringWriter while the action runs. The catch runs before the
	/// finally, so the "error:" line still lands in the captured text, and the old writer comes
	/// back even on failure.
	/// </summary>
	string Capture(Action a)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { a(); }
		catch (Exception e) { Console.WriteLine("error: " + e); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	public string Do(string command)
	{
		string[] w = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank command returns "" without stepping any frame.
		if (w.Length == 0) return "";
		return Capture(() => Run(w));
	}

	void Run(string[] w)
	{
		// Empty when there is no argument; drag also reads w[2], so a drag with one number throws,
		// and Capture prints the error.
		string arg = w.Length > 1 ? w[1] : "";
		// While suspended, only pause, resume, look, quit and unknown words go through.
		if (suspended && "tap click drag key answer wait".Split(' ').Contains(w[0])) { Console.WriteLine("suspended: resume first"); return; }
		switch (w[0])
		{
			case "tap":
				// A quarter of the width for "left", three quarters otherwise, at half height: on
				// 1280x720 that is (320,360) or (960,360).
				Vector2 p = new Vector2(arg == "left" ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height * 0.5f);
				// Began and Ended on separate frames, so the game sees both a press and a release.
				Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began });
				Engine.Frame(Dt);
				Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended });
				Engine.Frame(Dt);
				break;
			case "click":
				// Among active objects named arg, takes the one whose local x is closest to 0.
				// OnClick is sent straight to it, with no faked input.
				GameObject go = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == arg && t.gameObject.activeInHierarchy)
					.OrderBy(t => Math.Abs(t.localPosition.x)).Select(t => t.gameObject).FirstOrDefault();
				if (go == null) { Console.WriteLine("no active object " + arg); return; }
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
			case "drag":
				float x1 = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), x2 = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture), y = Screen.height * 0.5f;
				// Seven frames with the button held, moving in sixths from x1 to x2, then one
				// release frame, e.g. 100→400 gives 100,150,…,400.
				for (int i = 0; i <= 6; i++) { Input.SetMouse(new Vector2(x1 + (x2 - x1) * i / 6f, y), true); Engine.Frame(Dt); }
				Input.SetMouse(new Vector2(x2, y), false);
				Engine.Frame(Dt);
				break;
			// Presses and releases Escape over two frames, whatever the argument.
			case "key":
				Input.SetKey(KeyCode.Escape, true);
				Engine.Frame(Dt);
				Input.SetKey(KeyCode.Escape, false);
				Engine.Frame(Dt);
				break;
			// Returns before the closing Run, so no frame steps while paused.
			case "pause": suspended = true; Engine.ApplicationPause(true); Console.WriteLine("paused"); return;
			case "resume": suspended = false; Engine.ApplicationPause(false); break;
			case "answer":
				if (Dialog.Open == null) { Console.WriteLine("no dialog open"); return; }
				Dialog.Answer(arg == "yes");
				break;
			// Returns before the closing Run, so the only time that passes is the time asked for.
			case "wait": Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), Dt); return;
			case "look": Look(); return;
			// ApplicationQuit is called only once, even if quit is sent again.
			case "quit": if (!Application.QuitCalled) Engine.ApplicationQuit(); Console.WriteLine("bye"); return;
			default: Console.WriteLine("unknown command " + w[0]); return;
		}
		// After an input command, 0.1 s of frames lets its effects show before the output is
		// returned.
		Engine.Run(0.1f, Dt);
	}

	static string Path(Transform t, Transform root)
	{
		string s = t.name;
		// Climbs up to root, without including it; if root is not an ancestor, the path goes up to
		// the scene's top.
		for (Transform p = t.parent; p != null && p != root; p = p.parent) s = p.name + "/" + s;
		return s;
	}

	/// <summary>
	/// At most two decimals with invariant culture, e.g. 3.14159 → "3.14" and 2 → "2".
	/// </summary>
	static string F(float v) { return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }

	void Look()
	{
		List<string> open = Scene.Panels.Where(p => p.activeInHierarchy).Select(p => p.name).ToList();
		Console.WriteLine("panels: " + string.Join(" ", open));
		foreach (GameObject panel in Scene.Panels.Where(p => p.activeInHierarchy))
		{
			foreach (UILabel l in panel.GetComponentsInChildren<UILabel>())
				if (l.enabled && l.text != "") Console.WriteLine("  " + Path(l.transform, panel.transform.parent) + ": " + l.text);
			foreach (UISprite s in panel.GetComponentsInChildren<UISprite>())
				if (s.enabled && s.name.EndsWith("Bar")) Console.WriteLine("  " + Path(s.transform, panel.transform.parent) + " fill " + F(s.fillAmount));
			foreach (MonoBehaviour m in panel.GetComponentsInChildren<MonoBehaviour>())
			{
				FieldInfo bars = m.GetType().GetField("bars");
				// A progress widget is recognised by reflection: a type name starting with
				// UIProgress that has a public field named bars.
				if (bars == null || !m.GetType().Name.StartsWith("UIProgress")) continue;
				Color got = (Color)m.GetType().GetField("gotIt").GetValue(m), can = (Color)m.GetType().GetField("canGetIt").GetValue(m);
				string s = "";
				// One mark per bar: '#' if its color equals gotIt, '+' if it equals canGetIt, '.'
				// otherwise, e.g. "##+..".
				foreach (UISprite b in (UISprite[])bars.GetValue(m)) s += b.color.Equals(got) ? '#' : b.color.Equals(can) ? '+' : '.';
				Console.WriteLine("  " + Path(m.transform, panel.transform.parent) + " levels " + s);
			}
			List<string> buttons = new List<string>();
			foreach (Transform t in panel.GetComponentsInChildren<Transform>())
			{
				// A button is any transform with a component that has an OnClick method, public or
				// not.
				if (!t.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)) continue;
				UISprite sp = t.GetComponent<UISprite>();
				UIButton bt = t.GetComponent<UIButton>();
				List<UISprite> icons = t.GetComponentsInChildren<UISprite>().Where(c => c.transform.parent == t).ToList();
				// Direct child sprites are listed only when at least one is disabled, e.g.
				// "[Lock]" names the ones still shown.
				string on = icons.Any(c => !c.enabled) ? "[" + string.Join(",", icons.Where(c => c.enabled).Select(c => c.name)) + "]" : "";
				UITexture tx = t.GetComponent<UITexture>();
				if (tx != null && tx.mainTexture != null) on += "[" + tx.mainTexture.name + "]";
				// "(hidden)" when the object's own sprite is off, "(disabled)" when its UIButton
				// is off.
				buttons.Add(t.name + on + (sp != null && !sp.enabled ? "(hidden)" : "") + (bt != null && !bt.enabled ? "(disabled)" : ""));
			}
			if (buttons.Count > 0) Console.WriteLine("  buttons: " + string.Join(" ", buttons));
		}
		Scene.LookCarousel();
		Player pl = GameplayData.Player;
		if (pl != null)
		{
			Rigidbody rb = pl.GetComponent<Rigidbody>();
			Vector3 pos = pl.transform.position;
			// The time printed is what is left until the checkpoint: CheckpointTime minus
			// RaceTime.
			Console.WriteLine("race: " + GameplayData.GameplayState + (GameplayData.TutorialActive ? " tutorial " + GameplayData.TutorialStep + " " + tutorialState : "")
				+ " lane " + LaneName(pl.CurrentLane) + " x " + F(pos.x) + " y " + F(pos.y) + " z " + F(pos.z) + " speed " + F(rb.velocity.z)
				+ " time " + F(GameplayData.CheckpointTime - GameplayData.RaceTime));
			Console.WriteLine("race: coins " + GameplayData.Coins + " meters " + F(GameplayData.TotalMeters) + " combo " + GameplayData.ComboAmount
				+ " turbos " + GameplayData.TurboAmount + (GameplayData.IsTurboEnabled ? " TURBO" : "") + (GameplayData.IsImmuneEnabled ? " IMMUNE" : ""));
			Transform cam = Camera.main.transform;
			Animation an = pl.GetComponentInChildren<Animation>();
			Animator ar = pl.GetComponentInChildren<Animator>();
			// Legacy Animation is checked first, and the Animator's bools are used only when there
			// is none; Scene gives player 1 an Animator and the others Animation.
			string anim = an != null ? string.Join(",", new[] { "Run", "SlipSteam", "Hit", "Turbo", "TimeOut", "Dead", "Jump" }.Where(an.IsPlaying))
				: string.Join(",", new[] { "run", "slipSteam", "hit", "turbo", "timeOut", "dead", "jump" }.Where(ar.GetBool));
			Console.WriteLine("player: anim " + anim + " camera dz " + F(cam.position.z - pos.z) + " dy " + F(cam.position.y - pos.y) + " dx " + F(cam.position.x - pos.x) + " fov " + F(Camera.main.fieldOfView)
				+ " fx " + string.Join(",", UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Select(ps => ps.transform.parent.name.Replace("(Clone)", "")).Distinct()));
			// Objects within 150 on z, sorted by z, as what@lane±dz, e.g. a car at x 3.4 and 42.6
			// ahead prints "car@MiddleRight+43".
			string Near<T>(string what) where T : Component
			{
				return string.Join(" ", UnityEngine.Object.FindObjectsOfType<T>().Select(c => c.transform.position)
					.Where(q => Math.Abs(q.z - pos.z) < 150f).OrderBy(q => q.z).Select(q => what + "@" + LaneName(q.x) + Mathf.RoundToInt(q.z - pos.z).ToString("+0;-0")));
			}
			Console.WriteLine("track: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<TrackRandomMaterial>().OrderBy(b => b.transform.position.z)
				.Select(b => b.name.Substring(0, b.name.IndexOf('[')) + "@" + Mathf.RoundToInt(b.transform.position.z - pos.z))));
			// Categories with nothing near are left out.
			Console.WriteLine("near: " + string.Join(" ", new[] { Near<Opponent>("car"), Near<CoinTrigger>("coin"), Near<TurboTrigger>("turbo"), Near<Ramp>("ramp"), Near<CheckpointTrigger>("checkpoint"), Near<Shot>("shot") }.Where(n => n != "")));
		}
		List<string> audio = Scene.Audio.Where(a => a.isPlaying).Select(a => a.name).ToList();
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		Console.WriteLine("screen: " + Screen.width + "x" + Screen.height + " device " + GUIResolution.instance.GetDevice().name + " uiroot " + root.manualHeight);
		// Prints "off" instead of the playing sources while the audio listener is paused.
		Console.WriteLine("audio: " + (AudioListener.pause ? "off" : string.Join(" ", audio)));
		if (Dialog.Open != null) Console.WriteLine("dialog open");
	}

	/// <summary>
	/// "-" when the player has no lane.
	/// </summary>
	static string LaneName(Lane l) { return l == null ? "-" : LaneName(l.Pos); }
	static string LaneName(float x)
	{
		string[] n = { "Left", "MiddleLeft", "Middle", "MiddleRight", "Right" };
		// Lanes are 3.5 apart and centred on 0: x=-7 → 0 Left, x=1.6 → 0.46 rounds to 0, +2 →
		// Middle, x=20 clamps to Right.
		return n[Mathf.Clamp(Mathf.RoundToInt(x / 3.5f) + 2, 0, 4)];
	}
}
