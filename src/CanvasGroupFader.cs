using UnityEngine;

public class CanvasGroupFader : MonoBehaviour {
	/// How transparent will the panel be when fading in?
	public float fadeInAlpha;
	/// How long does this panel take to fade in? [seconds]
	public float fadeInDuration;
	/// How long will the panel keep this alpha after fading in? [seconds]
	public float idleDuration;
	/// How long does this panel take to fade out? [seconds]
	public float fadeOutDuration;
	
	public enum FadeState {FadeIn, Idle, FadeOut};
	public FadeState fadeState = FadeState.Idle;
	
	/// Internal alpha fading for the panel
	private float alphaRate;
	
	private CanvasGroup fadeGroup;
	
	void Awake () {
		fadeGroup = gameObject.GetComponent<CanvasGroup>();
	}
	
	public void Hide () {
		fadeState = FadeState.Idle;
		alphaRate = 0;
		fadeGroup.alpha = 0;
	}
	
	public void Show () {
		fadeState = FadeState.Idle;
		alphaRate = 0;
		fadeGroup.alpha = fadeInAlpha;
	}
	
	public void FadeIn () {
		fadeState = FadeState.FadeIn;
		// Rate is alpha per second, so the full fade takes fadeInDuration no matter what alpha the
		// group starts at.
		alphaRate = fadeInAlpha / fadeInDuration;
	}
	public void FadeIn (float duration) {
		if (duration <= 0) {
			Show ();
		} else {
			fadeState = FadeState.FadeIn;
			alphaRate = fadeInAlpha / duration;
		}
	}
	
	public void FadeOut () {
		fadeState = FadeState.FadeOut;
		// Measured from the current alpha, so fading out from partial opacity still takes
		// fadeOutDuration.
		alphaRate = -fadeGroup.alpha / fadeOutDuration;
	}
	public void FadeOut (float duration) {
		// Already invisible or zero duration hides at once, which avoids dividing by zero.
		if (duration <= 0 || fadeGroup.alpha <= 0) {
			Hide ();
		} else {
			fadeState = FadeState.FadeOut;
			alphaRate = -fadeGroup.alpha / duration;
		}
	}
	
	void Update () {
		if (fadeState != FadeState.Idle) {
			// Clamped to the 0..fadeInAlpha range so a frame cannot overshoot; the exact 0 this
			// gives is what the fade-out end check compares against.
			fadeGroup.alpha = Mathf.Clamp (fadeGroup.alpha + alphaRate * Time.deltaTime, 0, fadeInAlpha);
			if ((fadeGroup.alpha >= fadeInAlpha && fadeState == FadeState.FadeIn) || (fadeGroup.alpha == 0 && fadeState == FadeState.FadeOut)) {
				fadeState = FadeState.Idle;
			}
		}
	}
}
