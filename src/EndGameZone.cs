/*
 * Invisible trigger that tells GameManager when anything enters the end zone.
 */
using UnityEngine;

public class EndGameZone : MonoBehaviour {
	void Awake () {
		renderer.enabled = false;
	}

	void OnTriggerEnter (Collider other) {
		GameManager.Instance.NotifyEndGameZoneReached();
	}
}
