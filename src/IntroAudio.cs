/*
 * Keeps this object's AudioSource volume equal to the global volume whenever an AudioManager
 * exists.
 */
using UnityEngine;

public class IntroAudio : MonoBehaviour {	
	void Update () {
		if(AudioManager.Instance) audio.volume = AudioManager.Instance.globalVolume;
	}
}
