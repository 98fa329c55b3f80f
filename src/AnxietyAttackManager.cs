using UnityEngine;
using System.Collections.Generic;

// Anxiety attacks come at random times once the opening hints are over.
public class AnxietyAttackManager : MonoBehaviour {
	// Singleton instance
	public static AnxietyAttackManager Instance;

	public float attackMinTime;
	public float attackMaxTime;
	public float attackAnxietyIncrease;
	/// The attack's sight and sound, ended by its own Lifespan
	public GameObject attackPrototype;

	private List<GameObject> attacks = new List<GameObject>();

	void Awake () {
		Instance = this;
	}

	public void StartAnxietyAttacks () {
		Invoke ("AnxietyAttack", Random.Range (attackMinTime, attackMaxTime));
	}

	public void AnxietyAttack () {
		// Skipped while movement is locked, but the next one is still scheduled below.
		if (AnxietyManager.Instance.isMovementLocked == false) {
			AnxietyManager.Instance.AnxietyAmount += attackAnxietyIncrease;
			attacks.Add (Instantiate (attackPrototype, AnxietyManager.Instance.transform.position, attackPrototype.transform.rotation) as GameObject);
		}

		// Schedule next attack
		Invoke ("AnxietyAttack", Random.Range (attackMinTime, attackMaxTime));
	}

	public void KillAllAnxietyAttacks () {
		foreach (GameObject attack in attacks) {
			if (attack) {
				Destroy (attack);
			}
		}
		attacks.Clear ();
	}

	public void StopAnxietyAttacks () {
		CancelInvoke ("AnxietyAttack");
		KillAllAnxietyAttacks ();
	}
}
