// Stand-in for the Unity engine (not Unity): time, input, screen, application, debug output, the
// attributes src/ uses, and EnginePlayer, the engine's player that loads scenes and steps frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public enum KeyCode { None, Tab, Return, Escape, Space, Mouse0, Mouse1 }

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// A key pressed or released between two frames is down or up for the next frame.
	public static class Input {
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains (key); }
	}

	public static class Screen {
		public static bool lockCursor;
		public static bool showCursor = true;
	}

	public static class Application {
		public static void LoadLevel (string name) { EnginePlayer.levelToLoad = name; }
		public static void Quit () { EnginePlayer.quit = true; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration, bool depthTest) {
			EnginePlayer.linesDrawn.Add (Tuple.Create (start, end));
		}
	}

	public static class Gizmos {
		public static Color color;
	}

	public static class LayerMask {
		static readonly List<string> names = new List<string> ();
		/// A name the scene sets gets the next free layer the first time it is asked for.
		public static int NameToLayer (string layerName) {
			if (!names.Contains (layerName)) names.Add (layerName);
			return names.IndexOf (layerName);
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public readonly Type requiredType;
		public RequireComponent (Type requiredType) { this.requiredType = requiredType; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class TextArea : Attribute {
		public TextArea (int minLines, int maxLines) { }
	}

	/// The engine's player: registers scene builders, loads scenes, steps frames and presses keys.
	public static class EnginePlayer {
		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static string scene;
		public static bool quit;
		/// What the sound device was asked to play (clip name, volume), in order.
		public static readonly List<Tuple<string, float>> soundsPlayed = new List<Tuple<string, float>> ();
		public static readonly List<Tuple<Vector3, Vector3>> linesDrawn = new List<Tuple<Vector3, Vector3>> ();

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Invocation> invokes = new List<Invocation> ();
		internal static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>> ();
		internal static bool loading;
		static double clock;
		internal static string levelToLoad;
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo> ();

		/// The live objects of the running scene, in the order they were made.
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where (o => o.inScene).ToList (); } }

		/// Keeps the object out of the running scene, as a prefab.
		public static GameObject MakePrototype (GameObject prototype) {
			prototype.isPrototype = true;
			return prototype;
		}

		/// Destroys the running scene, builds the named one, then wakes its objects.
		public static void LoadScene (string name) {
			foreach (GameObject o in objects.ToArray ()) if (!o.transform.parent) o.DestroyNow ();
			invokes.Clear ();
			destroyQueue.Clear ();
			Physics.touching.Clear ();
			scene = name;
			loading = true;
			try { scenes[name] (); } finally { loading = false; }
			foreach (GameObject o in objects.ToArray ()) if (!o.transform.parent && o.inScene && o.activeSelf) Activate (o, true);
		}

		public static void Press (KeyCode key) { if (Input.held.Add (key)) Input.down.Add (key); }
		public static void Release (KeyCode key) { if (Input.held.Remove (key)) Input.up.Add (key); }

		/// One frame: triggers, Start, Update, due invokes, LateUpdate, due destroys, then a requested scene load.
		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			// Kept as a double, so that long runs don't drift.
			Time.time = (float)(clock += deltaTime);
			Physics.SendTriggers ();
			List<MonoBehaviour> live = objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour b in live) {
				if (Runs (b) && !b.started) {
					b.started = true;
					Send (b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) if (Runs (b) && b.started) Send (b, "Update");
			foreach (Invocation i in invokes.Where (i => i.time <= Time.time).OrderBy (i => i.time).ToList ()) {
				if (invokes.Remove (i) && i.target) Send (i.target, i.method);
			}
			foreach (MonoBehaviour b in live) if (Runs (b) && b.started) Send (b, "LateUpdate");
			foreach (var d in destroyQueue.Where (d => d.Item2 <= Time.time).ToList ()) {
				destroyQueue.Remove (d);
				if (d.Item1) d.Item1.DestroyNow ();
			}
			Input.down.Clear ();
			Input.up.Clear ();
			if (levelToLoad != null) {
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene (name);
			}
		}

		internal static bool Runs (Component c) {
			Behaviour b = c as Behaviour;
			return c && c.awoken && (b == null || b.enabled) && c.gameObject.activeInHierarchy && c.gameObject.inScene;
		}

		internal static void Wake (Component c) {
			c.awoken = true;
			Send (c, "Awake");
			Behaviour b = c as Behaviour;
			if (c && b != null && b.enabled && c.gameObject.activeInHierarchy) Send (c, "OnEnable");
		}

		/// The object came alive or went inactive in the running scene: Awake and OnEnable, or OnDisable.
		internal static void Activate (GameObject o, bool alive) {
			if (loading || !o.inScene) return;
			foreach (Component c in o.components.ToArray ()) {
				Behaviour b = c as Behaviour;
				if (alive && !c.awoken) Wake (c);
				else if (c.awoken && b != null && b.enabled) Send (c, alive ? "OnEnable" : "OnDisable");
			}
			foreach (Transform child in o.transform.children.ToArray ()) if (child.gameObject.activeSelf) Activate (child.gameObject, alive);
		}

		/// Calls the script's method of that name, whatever its access; a script without it is skipped.
		internal static void Send (Component c, string message, params object[] args) {
			Type type = c.GetType ();
			var key = Tuple.Create (type, message);
			MethodInfo method;
			if (!messages.TryGetValue (key, out method)) {
				for (Type t = type; method == null && t != null; t = t.BaseType) {
					method = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == message && m.GetParameters ().Length == args.Length);
				}
				messages[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke (c, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}
	}
}
