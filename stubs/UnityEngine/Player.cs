// Stand-in for the Unity engine: the player that runs the frames (lifecycle messages, coroutines,
// animation events, deferred destroys, scene loads), and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	public static class Player {
		internal static List<GameObject> roots = new List<GameObject>();
		internal static HashSet<GameObject> kept = new HashSet<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOperation;
		internal static int frame;

		// Clears everything, kept objects too, and loads the first scene.
		public static void Boot(string scene) {
			foreach (GameObject root in roots.ToArray())
				Erase(root);
			kept.Clear();
			routines.Clear();
			destroyQueue.Clear();
			Time.time = 0;
			Load(scene);
		}

		// Runs the frames of that much game time.
		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
				Frame();
		}

		// Clicks the first active button of that name, then runs the frame the click falls in.
		public static bool Click(string name) {
			UI.Button button = Active().OfType<UI.Button>().FirstOrDefault(b => b.name == name);
			if (button == null)
				return false;
			button.onClick.Invoke();
			Frame();
			return true;
		}

		// Every active object, indented, with its text, a mark for a button, its animator's set
		// parameters and the clip it is playing.
		public static string Show() {
			var screen = new StringBuilder();
			foreach (GameObject root in roots.ToArray())
				Print(root, 0, screen);
			return screen.ToString();
		}

		private static void Print(GameObject gameObject, int depth, StringBuilder screen) {
			if (!gameObject.activeSelf)
				return;
			screen.Append(' ', 2 * depth).Append(gameObject.name);
			foreach (Component component in gameObject.components) {
				if (component is UI.Button)
					screen.Append(" [button]");
				if (component is UI.Text text)
					screen.Append(" \"").Append(text.text).Append('"');
				string parameters = component is Animator animator ? animator.Describe() : "";
				if (parameters != "")
					screen.Append(" {").Append(parameters).Append('}');
				if (component is AudioSource source && source.isPlaying)
					screen.Append(" ~ ").Append(source.clip.name).Append(source.mute ? " (muted)" : "");
			}
			screen.AppendLine();
			foreach (Transform child in gameObject.transform.children)
				Print(child.gameObject, depth + 1, screen);
		}

		private static void Frame() {
			frame++;
			Time.time += Time.deltaTime;
			MonoBehaviour[] behaviours = Active().OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour behaviour in behaviours)
				if (Alive(behaviour) && !behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour behaviour in behaviours)
					if (Alive(behaviour))
						Call(behaviour, message);
			foreach (Routine routine in routines.ToArray())
				if (!Alive(routine.owner) || routine.Ready() && !routine.Advance())
					routines.Remove(routine);
			foreach (Animator animator in roots.ToArray().SelectMany(All).SelectMany(o => o.components.OfType<Animator>()).ToArray())
				animator.Step();
			foreach (Object obj in destroyQueue.ToArray())
				Erase(obj);
			destroyQueue.Clear();
			if (pendingScene != null)
				Load(pendingScene);
		}

		private static bool Alive(Component component) {
			return !component.destroyed && component.gameObject.activeInHierarchy;
		}

		private static IEnumerable<GameObject> All(GameObject gameObject) {
			return new[] { gameObject }.Concat(gameObject.transform.children.SelectMany(child => All(child.gameObject)));
		}

		// The components of every active object, in hierarchy order.
		internal static IEnumerable<Component> Active() {
			return roots.ToArray().SelectMany(root => root.GetComponentsInChildren<Component>());
		}

		// Destroys every root not kept, builds the scene, then wakes the new objects.
		private static void Load(string scene) {
			pendingScene = null;
			foreach (GameObject root in roots.ToArray())
				if (!kept.Contains(root))
					Erase(root);
			GameObject[] before = roots.ToArray();
			SceneManagement.SceneManager.builders[scene]();
			foreach (GameObject root in roots.Except(before).ToArray())
				Wake(root);
			if (pendingOperation != null)
				pendingOperation.isDone = true;
			pendingOperation = null;
		}

		// Awake once for each MonoBehaviour of an object that is now active, children included.
		internal static void Wake(GameObject gameObject) {
			if (!gameObject.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
				if (!behaviour.awoken) {
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
			foreach (Transform child in gameObject.transform.children.ToArray())
				Wake(child.gameObject);
		}

		private static void Erase(Object obj) {
			if (obj.destroyed)
				return;
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
				component.destroyed = true;
				return;
			}
			var gameObject = (GameObject)obj;
			gameObject.transform.parent = null;
			roots.Remove(gameObject);
			foreach (GameObject part in All(gameObject).ToArray()) {
				part.destroyed = true;
				foreach (Component c in part.components)
					c.destroyed = true;
			}
		}

		// Calls a parameterless method by name, declared on the type or a base type, if there is one.
		internal static object Call(MonoBehaviour target, string name) {
			var key = Tuple.Create(target.GetType(), name);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
					method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = method;
			}
			return method == null ? null : method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var routine = new Routine { owner = owner, body = body };
			if (routine.Advance())
				routines.Add(routine);
		}

		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			private float since;
			private int startFrame;

			// Runs to the next yield; false once the coroutine has ended.
			public bool Advance() {
				since = Time.time;
				startFrame = frame;
				return body.MoveNext();
			}

			public bool Ready() {
				if (body.Current is WaitForSeconds wait)
					return Time.time >= since + wait.seconds - 0.0001f;
				if (body.Current is AsyncOperation operation)
					return operation.isDone;
				return body.Current is WaitForEndOfFrame || frame > startFrame;
			}
		}
	}

	public class Time {
		public static float time { get; internal set; }

		public static float deltaTime {
			get { return 0.02f; }
		}
	}

	public static class Application {
		public static void LoadLevel(string name) {
			Player.pendingScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name) {
			LoadLevel(name);
			return Player.pendingOperation = new AsyncOperation();
		}
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();

		// A scene is a method that creates its objects.
		public static void Register(string name, Action build) {
			builders[name] = build;
		}
	}
}
