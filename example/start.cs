// The start: does the engine's part for the scripts in src/ (builds the scene, runs the frames,
// takes typed input), no more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class start {
	/// <summary>
	/// Filled once in Build, after every component is added: first the GUI object's scripts
	/// (slider, then zCombo), then those of each named object in list order. Send walks them in
	/// this order, and anything added later gets no messages.
	/// </summary>
	static List<MonoBehaviour> scripts;
	public static slider gui;
	static GameObject cam;
	static Renderer gears;

	public static void Main() {
		Build();
		Run(Console.In);
	}

	/// <summary>
	/// Setting transform.parent also adds the child to the parent's children list, which is what
	/// lets BroadcastMessage and GetComponentsInChildren reach it.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null) {
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	// The scene: slider on the GUI object, its GameObjects bound by field name, as a scene file does.
	public static void Build() {
		var g = Make("GUI");
		gui = g.AddComponent<slider>();
		var focus = g.AddComponent<zCombo>();
		gui.mySkin = new GUISkin();
		gui.mySkin2 = new GUISkin();
		gui.btnTexture = new Texture();
		gui.btnTexture2 = new Texture();
		var names = "mercury venus earth moon mars jupiter saturn uranus neptune roids1 roids2 np all flare music".Split();
		var objects = names.Select(n => Make(n)).ToArray();
		// Each name must match a public field of slider. A missing one makes GetField return null,
		// and the SetValue call then throws.
		for (int i = 0; i < names.Length; i++) typeof(slider).GetField(names[i]).SetValue(gui, objects[i]);
		// The first nine names, mercury to neptune, get trails.
		for (int i = 0; i < 9; i++) objects[i].AddComponent<TrailRenderer>();
		var earth = gui.earth.AddComponent<rotate>();
		earth.speed = 1;
		var moon = gui.moon.AddComponent<rotate>();
		moon.simple = true;
		moon.speed = 360 / 27.32f;
		gui.np.AddComponent<dp>();
		gui.music.AddComponent<AudioSource>();
		gears = Make("gears", gui.all).AddComponent<Renderer>();
		cam = Make("camera", gui.all);
		focus.cam = cam;
		// Sun at index 0, the nine bodies at 1 to 9 and all at 10, which is zCombo's starting
		// index. So setIndex 3 focuses earth.
		focus.targets = objects.Take(9).Prepend(Make("sun")).Append(gui.all).ToArray();
		scripts = objects.Prepend(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		// Every script gets Awake before any gets Start.
		Send("Awake");
		Send("Start");
	}

	static void Send(string message) {
		// Only public methods are found, and scripts without one are skipped. A method that takes
		// parameters would throw, since it is invoked with no arguments.
		foreach (var s in scripts) s.GetType().GetMethod(message)?.Invoke(s, null);
	}

	// One frame: Update, coroutines, then OnGUI with the frame's event.
	static void Frame(EventType type = EventType.Repaint, float x = 0, float y = 0, KeyCode key = KeyCode.None) {
		// Time advances by frame count, not by the wall clock: at 30 frames per second each frame
		// is 1/30 s.
		Time.deltaTime = 1f / Application.targetFrameRate;
		Input.leftButton = type != EventType.Repaint;
		Input.keyDown = key;
		Send("Update");
		foreach (var c in Component.coroutines.ToArray())
			if (!(c.Current is WaitForSeconds w && (w.seconds -= Time.deltaTime) > 0) && !c.MoveNext()) Component.coroutines.Remove(c);
		// Cleared before OnGUI, so show lists only the last frame's controls.
		GUI.drawn.Clear();
		Event.current = new Event { type = type, mousePosition = new Vector2(x, y) };
		Send("OnGUI");
	}

	public static void Run(TextReader input) {
		// Numbers are parsed and printed with dots, whatever LC_ALL the tests set.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		for (string line; !Application.quitRequested && (line = input.ReadLine()) != null;) {
			var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float N(int i) => float.Parse(a[i]);
			switch (a.FirstOrDefault()) {
			case "screen": Screen.width = (int)N(1); Screen.height = (int)N(2); break;
			// wait 2 runs 60 frames, and the loop stops early once quit is requested.
			case "wait": for (int i = 0; i < N(1) * Application.targetFrameRate && !Application.quitRequested; i++) Frame(); break;
			// A click takes two frames, a MouseDown and then a MouseUp at the same point.
			case "click": Frame(EventType.MouseDown, N(1), N(2)); Frame(EventType.MouseUp, N(1), N(2)); break;
			case "key": Frame(key: Enum.Parse<KeyCode>(a[1])); break;
			// The GUI object has no children, so only its own components receive the call. An
			// optional number is passed as an int, otherwise null.
			case "send": gui.BroadcastMessage(a[1], a.Length > 2 ? (int)N(2) : null); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			case null: break;
			default: Console.WriteLine("commands: screen W H, wait S, click X Y, key NAME, send NAME [N], show, quit"); break;
			}
		}
		// This runs when either quit or the end of input ends the loop.
		Send("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	static void Show() {
		foreach (var d in GUI.drawn) Console.WriteLine($"{d.kind} \"{d.text}\" at {d.rect.x},{d.rect.y} {d.rect.width}x{d.rect.height}");
		var trails = (TrailRenderer)gui.earth.GetComponent(typeof(TrailRenderer));
		Console.WriteLine($"now {slider.now:u} speed {slider.daysPerSecond} alpha {slider.alpha} quality {QualitySettings.GetQualityLevel()} volume {AudioListener.volume}");
		Console.WriteLine($"asteroids {gui.roids1.activeSelf} flare {gui.flare.activeSelf} trails {trails.enabled} mechanism {gears.enabled}");
		// The picker field ends every show. The tests split the output after it.
		Console.WriteLine($"earth {gui.earth.transform.eulerAngles.y} moon {gui.moon.transform.eulerAngles.y} focus {cam.transform.parent.gameObject.name} picker {dp.visible}");
	}
}
