// Stand-ins for the Standard Assets image effects Tonemapping and ScreenOverlay (renderers, not
// rebuilt): plain components that hold the values the scripts set.
using UnityEngine;

public class Tonemapping : MonoBehaviour {
	public float middleGrey;
}

public class ScreenOverlay : MonoBehaviour {
	public float intensity;
}
