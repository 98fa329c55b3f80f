using UnityEngine;

public class AudioManager : MonoBehaviour {
	// Singleton instance
	public static AudioManager Instance;

	public float globalVolume = 1f;

	private float targetVolume;
	private float fadeRate;

	void Awake () {
		Instance = this;
		targetVolume = globalVolume;
	}

	/// Moves globalVolume toward to at rate per second, first setting it to from when startFromFrom.
	public void FadeVolume (float from, float to, float rate, bool startFromFrom) {
		if (startFromFrom) {
			globalVolume = from;
		}
		targetVolume = to;
		fadeRate = rate;
	}

	void Update () {
		globalVolume = Mathf.MoveTowards (globalVolume, targetVolume, fadeRate * Time.deltaTime);
		AudioListener.volume = globalVolume;
	}
}
