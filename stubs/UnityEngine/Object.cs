// Stand-in for the Unity engine (not Unity): the object model that src/ calls, written from its
// callers. Objects, components, the script messages (sent by EnginePlayer) and the transform tree.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
#pragma warning disable 660, 661
	public class Object {
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object tests false and compares equal to null.
		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) {
			if (!a || !b) return !a && !b;
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		/// Destroyed at the end of the frame in which t seconds have passed.
		public static void Destroy (Object obj, float t = 0f) { EnginePlayer.destroyQueue.Add (Tuple.Create (obj, Time.time + t)); }
		public static void DestroyImmediate (Object obj) { obj.DestroyNow (); }
		/// <summary>
		/// For a component this only sets the flag and leaves it in its GameObject's list, so
		/// GetComponent still finds it, unlike Unity, which removes a destroyed component.
		/// </summary>
		internal virtual void DestroyNow () { destroyed = true; }
		internal Object Clone () { return (Object)MemberwiseClone (); }

		public static Object Instantiate (Object original) {
			// Only a GameObject is accepted here; the cast throws for a component, which Unity
			// would clone along with its GameObject.
			Transform t = ((GameObject)original).transform;
			return Instantiate (original, t.position, t.rotation);
		}

		/// Clones the GameObject with its children and components into the running scene; references
		/// to parts of the original point at the clone's own parts, and Awake runs at once.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			GameObject copy = ((GameObject)original).CloneTree (null, map);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Object clone in map.Values) {
				if (!(clone is Component)) continue;
				for (Type type = clone.GetType (); type != typeof (Component); type = type.BaseType) {
					foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object value = f.GetValue (clone) as Object, mapped;
						if (!ReferenceEquals (value, null) && map.TryGetValue (value, out mapped)) f.SetValue (clone, mapped);
					}
				}
			}
			if (copy.activeSelf) EnginePlayer.Activate (copy, true);
			return copy;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public int layer;
		internal readonly List<Component> components = new List<Component> ();
		internal bool isPrototype;
		bool active = true;

		/// Pass typeof(RectTransform) for a UI object, as in Unity.
		public GameObject (string name, params Type[] components) {
			this.name = name;
			transform = Array.IndexOf (components, typeof (RectTransform)) >= 0 ? new RectTransform () : new Transform ();
			transform.gameObject = this;
			this.components.Add (transform);
			EnginePlayer.objects.Add (this);
			foreach (Type t in components) if (t != typeof (RectTransform)) AddComponent (t);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isPrototype; } }

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) EnginePlayer.Activate (this, value);
		}

		public T GetComponent<T> () {
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default (T);
		}

		/// <summary>
		/// Inactive objects are searched too, unlike Unity, which skips inactive ones unless asked
		/// to include them.
		/// </summary>
		public T GetComponentInChildren<T> () {
			T found = GetComponent<T> ();
			foreach (Transform child in transform.children) {
				if (found != null) break;
				found = child.gameObject.GetComponentInChildren<T> ();
			}
			return found;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (GetComponentOfType (r.requiredType) == null) AddComponent (r.requiredType);
			}
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (!EnginePlayer.loading && inScene && activeInHierarchy) EnginePlayer.Wake (c);
			return c;
		}

		Component GetComponentOfType (Type type) { return components.Find (type.IsInstanceOfType); }

		internal GameObject CloneTree (Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject (name, transform is RectTransform ? new[] { typeof (RectTransform) } : new Type[0]);
			copy.layer = layer;
			copy.active = active;
			copy.transform.SetParent (parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			if (transform is RectTransform) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components) {
				if (c is Transform) continue;
				var clone = (Component)c.Clone ();
				clone.gameObject = copy;
				clone.awoken = clone.started = false;
				copy.components.Add (clone);
				map[c] = clone;
			}
			foreach (Transform child in transform.children) child.gameObject.CloneTree (copy.transform, map);
			return copy;
		}

		internal override void DestroyNow () {
			if (destroyed) return;
			if (activeInHierarchy) EnginePlayer.Activate (this, false);
			Discard ();
		}

		void Discard () {
			foreach (Transform child in transform.children.ToArray ()) child.gameObject.Discard ();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			if (transform.parent) transform.parent.children.Remove (transform);
			EnginePlayer.objects.Remove (this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T> (); }

		// Unity 4 shortcuts
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Light light { get { return GetComponent<Light> (); } }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy && gameObject.inScene) EnginePlayer.Send (this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke (string methodName, float time) { EnginePlayer.invokes.Add (new EnginePlayer.Invocation { target = this, method = methodName, time = Time.time + time }); }
		public void CancelInvoke (string methodName) { EnginePlayer.invokes.RemoveAll (i => i.target == this && i.method == methodName); }
	}

	/// Positions follow the parent by translation; rotation and scale are kept per object.
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
			set { localPosition = parentTransform ? value - parentTransform.position : value; }
		}
		public Vector3 lossyScale { get { return parentTransform ? Vector3.Scale (parentTransform.lossyScale, localScale) : localScale; } }
		public Transform parent { get { return parentTransform; } set { SetParent (value, true); } }
		public Transform root { get { return parentTransform ? parentTransform.root : this; } }

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			if (parentTransform) parentTransform.children.Remove (this);
			parentTransform = newParent;
			if (newParent) newParent.children.Add (this);
			if (worldPositionStays) position = world;
		}

		public void Rotate (Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler (eulerAngles); }
		public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation (worldPosition - position); }
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
