/*
 * Plays a jump sound when the first-person player jumps, and a landing sound on the next fall
 * impact after that jump, through the player's event handler.
 */
using UnityEngine;

public class JumpLandSoundPlayer : MonoBehaviour {
	
	private vp_FPPlayerEventHandler m_Player;

	private bool didJump;
	protected AudioSource m_Audio;
	
	public AudioClip jumpSound;
	public AudioClip landSound;

	void Awake() {
		// The handler is looked up anywhere under the root object, so this component can sit on a
		// child.
		m_Player = transform.root.GetComponentInChildren<vp_FPPlayerEventHandler>();
		m_Audio = audio;
	}

	// hook up header events
	protected virtual void OnEnable() {
		if(m_Player != null)
			m_Player.Register(this);
	}
	
	
	// unhook up header events
	protected virtual void OnDisable() {
		if(m_Player != null)
			m_Player.Unregister(this);
	}


	protected virtual void OnStart_Jump() {
		m_Audio.PlayOneShot(jumpSound);
		didJump = true;
	}

	protected virtual void OnMessage_FallImpact(float impact) {
		// The flag keeps a fall without a jump, such as walking off a ledge, from playing the
		// landing sound.
		if (didJump) {
			didJump = false;
			m_Audio.PlayOneShot(landSound);
		}
	}
}
