// Stands in for the Unity engine: a plain stand-in with only the members that src/ and the start
// (example/) call. It renders nothing; GUI controls answer the current event and are recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Object {}
	public class Texture : Object {}
	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		[NonSerialized]
		public static List<IEnumerator> coroutines = new List<IEnumerator>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		// Calls the public method on every component of the GameObject and its children; an
		// IEnumerator it returns runs as a coroutine.
		public void BroadcastMessage(string name, object value) {
			foreach (var c in gameObject.GetComponentsInChildren(typeof(Component))) {
				var m = c.GetType().GetMethod(name);
				if (m == null) continue;
				if (m.Invoke(c, m.GetParameters().Length > 0 ? new[] { value } : null) is IEnumerator e && e.MoveNext()) coroutines.Add(e);
			}
		}
	}
	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour {}
	public class Renderer : Behaviour {}
	public class TrailRenderer : Renderer { public float time; }
	public class AudioSource : Behaviour { public float volume; }
	public class WaitForSeconds { public float seconds; public WaitForSeconds(float s) { seconds = s; } }

	public class GameObject : Object {
		public string name;
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();
		public Transform transform;
		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public Component[] GetComponentsInChildren(Type type) => components.Where(type.IsInstanceOfType).Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren(type))).ToArray();
		/// <summary>
		/// This only sets the flag. Unity also deactivates the children and calls OnDisable on the
		/// components.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
	}

	public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}
	public class Transform : Component {
		Transform p;
		Vector3 angles;
		public List<Transform> children = new List<Transform>();
		public Transform parent { get => p; set { p?.children.Remove(this); p = value; p?.children.Add(this); } }
		static float Wrap(float a) => (a % 360 + 360) % 360;
		public Vector3 localEulerAngles { get => angles; set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		/// <summary>
		/// Adds angles axis by axis. Unity composes rotations, which gives the same result only for
		/// turns about one axis.
		/// </summary>
		public Vector3 eulerAngles => p == null ? angles : new Vector3(Wrap(angles.x + p.eulerAngles.x), Wrap(angles.y + p.eulerAngles.y), Wrap(angles.z + p.eulerAngles.z));
		public void Rotate(float x, float y, float z) { localEulerAngles = angles + new Vector3(x, y, z); }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 v) => v.x >= x && v.x < x + width && v.y >= y && v.y < y + height;
	}
	public struct Color {
		public float a;
		public static Color clear => new Color();
		public static Color gray => new Color { a = 1 };
	}
	public static class Mathf {
		public static float Clamp01(float v) => Math.Clamp(v, 0f, 1f);
		public static float Round(float v) => MathF.Round(v);
	}
	public enum TextAnchor { MiddleLeft, MiddleCenter }
	public enum ScaleMode { ScaleToFit }
	public enum EventType { Repaint, MouseDown, MouseUp, Used }
	public enum KeyCode { None, Escape, Menu }
	public enum SystemLanguage { English, German }

	public class Event {
		public EventType type;
		public Vector2 mousePosition;
		public static Event current = new Event();
		public void Use() { type = EventType.Used; }
	}
	public static class Input {
		public static KeyCode keyDown;
		public static bool leftButton;
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
		public static bool GetMouseButton(int button) => button == 0 && leftButton;
	}
	public static class Time { public static float deltaTime; }
	public static class Screen { public static int width = 1024, height = 768; }
	public static class AudioListener { public static float volume = 1; }
	public static class GUIUtility { public static int hotControl; }
	public static class QualitySettings {
		static int level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel() => level;
	}
	public static class Application {
		public static int targetFrameRate = 30;
		public static bool quitRequested;
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? SystemLanguage.German : SystemLanguage.English;
		public static void Quit() { quitRequested = true; }
	}
	// Ints by key, read at first use from a file in the working directory and written by Save().
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;
		static Dictionary<string, int> Prefs => prefs ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public class GUIStyle { public TextAnchor alignment; }
	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle();
		public GUIStyle GetStyle(string name) => new GUIStyle();
	}
	public static class GUILayout {
		public static void BeginArea(Rect area) { GUI.area = area; }
		public static void EndArea() { GUI.area = new Rect(); }
	}
	public static class GUI {
		public delegate void WindowFunction(int id);
		public static GUISkin skin = new GUISkin();
		public static Color color = new Color { a = 1 }, backgroundColor, contentColor;
		public static int depth;
		public static bool enabled = true;
		// Controls are placed relative to the open area or window.
		public static Rect area;
		// Every Label, Button, Toggle and HorizontalSlider drawn, with its text or value and screen rect.
		public static List<(string kind, string text, Rect rect)> drawn = new List<(string, string, Rect)>();
		static Rect Draw(string kind, string text, Rect r) {
			r = new Rect(r.x + area.x, r.y + area.y, r.width, r.height);
			drawn.Add((kind, text, r));
			return r;
		}
		static bool Hit(Rect r, EventType type) {
			var e = Event.current;
			if (!enabled || e.type != type || !r.Contains(e.mousePosition)) return false;
			e.Use();
			return true;
		}
		public static void Label(Rect r, string text) { Draw("Label", text, r); }
		/// <summary>
		/// Fires on any MouseUp inside the rect, with no press needed first. A Unity button needs
		/// the press to have started on it.
		/// </summary>
		public static bool Button(Rect r, string text) => Hit(Draw("Button", text, r), EventType.MouseUp);
		public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
		public static bool Toggle(Rect r, bool value, string text) => Hit(Draw("Toggle", text + " " + value, r), EventType.MouseUp) ? !value : value;
		// Takes the value under a press inside its rect and holds hotControl while the button is down.
		public static float HorizontalSlider(Rect r, float value, float min, float max, GUIStyle slider, GUIStyle thumb) {
			if (Event.current.type == EventType.MouseUp) GUIUtility.hotControl = 0;
			var s = Draw("Slider", "", r);
			if (Hit(s, EventType.MouseDown)) {
				GUIUtility.hotControl = 1;
				value = min + (Event.current.mousePosition.x - s.x) / s.width * (max - min);
			}
			drawn[^1] = ("Slider", value.ToString(), s);
			return value;
		}
		public static void Window(int id, Rect r, WindowFunction func, string text) {
			var old = area;
			area = r;
			// Returns nothing. Unity's GUI.Window returns the window's Rect.
			func(id);
			area = old;
		}
		/// <summary>
		/// Draws nothing, unlike Unity.
		/// </summary>
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) {}
	}
}
