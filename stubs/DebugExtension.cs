// Stand-in for the debug drawing helper (a bought asset, not here): draws a cylinder's outline,
// its two end circles and the lines joining them, with Debug.DrawLine.
using UnityEngine;

public static class DebugExtension {
	const int Segments = 16;

	public static void DebugCylinder (Vector3 start, Vector3 end, float radius, float duration, bool depthTest) {
		Vector3 axis = (end - start).normalized;
		Vector3 side = Vector3.Cross (axis, Vector3.up);
		if (side.magnitude < 1e-3f) side = Vector3.Cross (axis, new Vector3 (1, 0, 0));
		side = side.normalized * radius;
		Vector3 other = Vector3.Cross (axis, side);
		for (int i = 0; i < Segments; i++) {
			float a = i * 2 * Mathf.PI / Segments, b = (i + 1) * 2 * Mathf.PI / Segments;
			Vector3 from = side * Mathf.Cos (a) + other * Mathf.Sin (a), to = side * Mathf.Cos (b) + other * Mathf.Sin (b);
			Debug.DrawLine (start + from, start + to, Gizmos.color, duration, depthTest);
			Debug.DrawLine (end + from, end + to, Gizmos.color, duration, depthTest);
			if (i % (Segments / 4) == 0) Debug.DrawLine (start + from, end + from, Gizmos.color, duration, depthTest);
		}
	}
}
