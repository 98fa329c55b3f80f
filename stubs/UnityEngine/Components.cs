// Stand-in for the Unity engine (not Unity): the built-in components src/ calls. Rendering and sound
// are plain: they hold their state, and sound is recorded in EnginePlayer.soundsPlayed, not heard.
// Physics is plain too: boxes aligned with the axes, and the player's CharacterController.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class CanvasGroup : Component {
		public float alpha = 1f;
	}

	public class Camera : Behaviour {
		public float depth;
	}

	public class Material : Object {
		public void SetColor (string propertyName, Color color) { }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material ();
	}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public class AudioClip : Object {
		public AudioClip (string name) { this.name = name; }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;

		public void Play () { Record (clip, volume); }
		public void Stop () { }
		public void PlayOneShot (AudioClip clip, float volumeScale = 1f) { Record (clip, volume * volumeScale); }
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { Record (clip, 1f); }
		static void Record (AudioClip clip, float volume) {
			if (clip) EnginePlayer.soundsPlayed.Add (Tuple.Create (clip.name, volume));
		}
	}

	public class Collider : Component {
		public bool isTrigger;
		internal virtual Vector3 extents { get { return transform.lossyScale / 2; } }
		internal bool Overlaps (Vector3 center, Vector3 half) {
			Vector3 c = transform.position, e = extents;
			return Math.Abs (c.x - center.x) <= e.x + half.x && Math.Abs (c.y - center.y) <= e.y + half.y && Math.Abs (c.z - center.z) <= e.z + half.z;
		}
	}

	/// A unit box scaled by its object.
	public class BoxCollider : Collider { }

	/// The player's collider: an upright capsule, taken as its bounding box.
	public class CharacterController : Collider {
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 extents { get { return new Vector3 (radius, height / 2, radius); } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
	}

	public static class Physics {
		internal static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>> ();

		static IEnumerable<T> Live<T> (int layerMask = ~0) where T : Collider {
			return EnginePlayer.SceneObjects.Where (o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0).Select (o => o.GetComponent<T> ()).Where (c => c != null);
		}

		/// Cast downward: the top of the highest box of the mask under the sphere.
		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit ();
			float nearest = float.MaxValue;
			foreach (BoxCollider box in Live<BoxCollider> (layerMask)) {
				Vector3 c = box.transform.position, e = box.extents;
				float distance = origin.y - radius - (c.y + e.y);
				if (Math.Abs (origin.x - c.x) > e.x + radius || Math.Abs (origin.z - c.z) > e.z + radius || distance < 0 || distance > maxDistance || distance >= nearest) continue;
				nearest = distance;
				hitInfo.point = new Vector3 (origin.x, c.y + e.y, origin.z);
				hitInfo.normal = Vector3.up;
			}
			return nearest < float.MaxValue;
		}

		public static bool CheckCapsule (Vector3 start, Vector3 end, float radius, int layerMask) {
			Vector3 center = (start + end) / 2, half = new Vector3 (Math.Abs (end.x - start.x) / 2 + radius, Math.Abs (end.y - start.y) / 2 + radius, Math.Abs (end.z - start.z) / 2 + radius);
			return Live<BoxCollider> (layerMask).Any (box => box.Overlaps (center, half));
		}

		/// OnTriggerEnter, once, to the scripts of both objects when a controller comes to overlap a trigger box.
		internal static void SendTriggers () {
			var now = new List<Tuple<Collider, Collider>> ();
			foreach (CharacterController player in Live<CharacterController> ())
				foreach (BoxCollider box in Live<BoxCollider> ())
					if (box.isTrigger && box.Overlaps (player.transform.position, player.extents)) now.Add (Tuple.Create<Collider, Collider> (player, box));
			var entered = now.Where (pair => !touching.Contains (pair)).ToList ();
			touching.Clear ();
			touching.UnionWith (now);
			foreach (var pair in entered) {
				SendToScripts (pair.Item2, pair.Item1);
				SendToScripts (pair.Item1, pair.Item2);
			}
		}

		static void SendToScripts (Collider self, Collider other) {
			foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour> ().ToList ()) {
				if (EnginePlayer.Runs (b)) EnginePlayer.Send (b, "OnTriggerEnter", other);
			}
		}
	}
}
