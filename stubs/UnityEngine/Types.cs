// Stand-in for the Unity engine: animators, audio, stored preferences, resources and the value
// types and helpers the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	// Parameters, and the animation events the scene sets up: "when parameter P becomes V (a true
	// bool is 1), call method F on this GameObject after T seconds", or "when it becomes active".
	public class Animator : Behaviour {
		private Dictionary<string, object> parameters = new Dictionary<string, object>();
		private List<AnimatorEvent> events = new List<AnimatorEvent>();
		[NonSerialized] private List<KeyValuePair<float, string>> due = new List<KeyValuePair<float, string>>();
		[NonSerialized] private bool wasActive;

		private struct AnimatorEvent {
			public string parameter, method;
			public int value;
			public float delay;
		}

		public void OnParameter(string parameter, int value, string method, float delay) {
			events.Add(new AnimatorEvent { parameter = parameter, value = value, method = method, delay = delay });
		}

		public void OnActive(string method, float delay) {
			OnParameter(null, 0, method, delay);
		}

		public void SetBool(string name, bool value) {
			Set(name, value, value ? 1 : 0);
		}

		public void SetInteger(string name, int value) {
			Set(name, value, value);
		}

		public bool GetBool(string name) {
			object value;
			return parameters.TryGetValue(name, out value) && (bool)value;
		}

		private void Set(string name, object value, int number) {
			object old;
			parameters.TryGetValue(name, out old);
			parameters[name] = value;
			if (!value.Equals(old))
				Schedule(name, number);
		}

		private void Schedule(string parameter, int value) {
			foreach (AnimatorEvent e in events)
				if (e.parameter == parameter && e.value == value)
					due.Add(new KeyValuePair<float, string>(Time.time + e.delay, e.method));
		}

		// Once a frame: the activation events, then the calls that are due.
		internal void Step() {
			bool active = gameObject.activeInHierarchy;
			if (active && !wasActive)
				Schedule(null, 0);
			wasActive = active;
			if (!active)
				return;
			foreach (KeyValuePair<float, string> call in due.Where(c => c.Key <= Time.time + 0.0001f).ToArray()) {
				due.Remove(call);
				gameObject.SendMessage(call.Value);
			}
		}

		internal string Describe() {
			return string.Join(" ", parameters.Where(p => !p.Value.Equals(false) && !p.Value.Equals(0))
				.Select(p => p.Value is int ? p.Key + "=" + p.Value : p.Key));
		}
	}

	public class AudioClip : Object {
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1;
		[NonSerialized] private bool playing;
		[NonSerialized] private float startTime;

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		// True until the clip's length has passed, unless it loops.
		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}
	}

	public class Sprite : Object {
	}

	public static class Resources {
		// A T of that name when a file of that name lies in the Resources folder beside the program.
		public static T Load<T>(string path) where T : Object, new() {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, path + ".*").Any())
				return null;
			return new T { name = path };
		}
	}

	// Kept in PlayerPrefs.txt in the current folder, one "key, type, value" line each.
	public static class PlayerPrefs {
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, object> values;

		private static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (File.Exists(FileName))
						foreach (string[] line in File.ReadAllLines(FileName).Select(l => l.Split('\t')))
							values[line[0]] = line[1] == "int" ? int.Parse(line[2]) : line[1] == "float" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
				}
				return values;
			}
		}

		private static T Get<T>(string key, T defaultValue) {
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key) {
			return Get(key, 0);
		}

		public static float GetFloat(string key) {
			return Get(key, 0f);
		}

		public static string GetString(string key) {
			return Get(key, "");
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static void SetFloat(string key, float value) {
			Values[key] = value;
		}

		public static void SetString(string key, string value) {
			Values[key] = value;
		}

		/// <summary>
		/// Nothing reaches the file except through Save in this stub, while Unity also writes the
		/// preferences when the application quits.
		/// </summary>
		public static void Save() {
			File.WriteAllLines(FileName, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		public static void DeleteAll() {
			values = new Dictionary<string, object>();
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		public static void InitState(int seed) {
			generator = new System.Random(seed);
		}

		// The upper bound is exclusive.
		public static int Range(int min, int max) {
			// A min above max makes System.Random throw here, whereas Unity's Random.Range returns
			// a value without throwing.
			return generator.Next(min, max);
		}
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) {
			return Math.Min(Math.Max(value, min), max);
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0, 1);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}

		public static float Ceil(float f) {
			return (float)Math.Ceiling(f);
		}

		public static float Pow(float f, float p) {
			return (float)Math.Pow(f, p);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator /(Vector2 a, float d) {
			return new Vector2(a.x / d, a.y / d);
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
			return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one {
			get { return new Vector3(1, 1, 1); }
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
