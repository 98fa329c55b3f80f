/*
 * Collects a zone once when any collider enters its trigger: it plays a sound, relaxes anxiety,
 * updates the zone count and spawns an effect, then removes itself.
 */
using UnityEngine;

public class PeaceZone : MonoBehaviour {

	public Transform center;

	public GameObject fxCollectPrototype;
	public AudioClip soundCollect;

	private bool collected;

	// The player walks into the zone.
	void OnTriggerEnter(Collider other){
		Collect();
	}

	public void Collect(){
		// The flag keeps the zone from being counted twice if more triggers fire before Destroy
		// takes effect at the end of the frame.
		if(collected) return;
		collected = true;

		AudioSource.PlayClipAtPoint(soundCollect, center.position);

		AnxietyManager.Instance.RelaxWithPeaceZone();
		PeaceZoneManager.Instance.FindZone();

        Instantiate(fxCollectPrototype, center.position, fxCollectPrototype.transform.rotation);
		Destroy(gameObject);
	}
}
