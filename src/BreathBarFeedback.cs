using UnityEngine;

// Flashes the feedback on the breath bar after a correct breath.
public class BreathBarFeedback : MonoBehaviour {
	// Singleton instance
	public static BreathBarFeedback Instance;

	private CanvasGroupFader fader;

	void Awake () {
		Instance = this;
		fader = GetComponent<CanvasGroupFader>();
	}

	public void CorrectBreathFeedBack () {
		fader.Show ();
		fader.FadeOut ();
	}
}
