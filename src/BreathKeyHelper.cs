using UnityEngine;

// The keys of controlled breathing, and the hints naming the key to hold now.
public class BreathKeyHelper : MonoBehaviour {
	// Singleton instance
	public static BreathKeyHelper Instance;

	public KeyCode inhaleKey;
	public KeyCode exhaleKey;
	public GameObject inhaleHint;
	public GameObject exhaleHint;
	/// After this many correct breaths the hints are no longer shown.
	public int correctBreathsToHideHints;

	private int correctBreaths;

	void Awake () {
		Instance = this;
	}

	void Update () {
		if (Input.GetKeyDown (inhaleKey)) {
			BreathManager.Instance.StartForceInhale ();
		}
		if (Input.GetKeyUp (inhaleKey)) {
			BreathManager.Instance.StopForceInhale ();
		}
		if (Input.GetKeyDown (exhaleKey)) {
			BreathManager.Instance.StartForceExhale ();
		}
		if (Input.GetKeyUp (exhaleKey)) {
			BreathManager.Instance.StopForceExhale ();
		}
	}

	public void StartInhale () {
		inhaleHint.SetActive (correctBreaths < correctBreathsToHideHints);
	}

	public void StopInhale () {
		inhaleHint.SetActive (false);
	}

	public void StartExhale () {
		exhaleHint.SetActive (correctBreaths < correctBreathsToHideHints);
	}

	public void StopExhale () {
		exhaleHint.SetActive (false);
	}

	public void RegisterCorrectBreath () {
		correctBreaths++;
	}
}
