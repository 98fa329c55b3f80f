// Stand-in for the first-person controller's event handler (a bought asset, not here): binds the
// OnStart_<Event> and OnMessage_<Event> methods of registered targets, and Raise is the
// controller's part that fires an event by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour {
	readonly List<object> targets = new List<object> ();

	public void Register (object target) { targets.Add (target); }
	public void Unregister (object target) { targets.Remove (target); }

	public void Raise (string eventName, params object[] args) {
		foreach (object target in targets.ToArray ()) {
			foreach (string prefix in new[] { "OnStart_", "OnMessage_" }) {
				MethodInfo method = target.GetType ().GetMethod (prefix + eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null && method.GetParameters ().Length == args.Length) method.Invoke (target, args);
			}
		}
	}
}
