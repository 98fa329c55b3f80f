using UnityEngine;

// Sits on the player: anxiety rises over time and drives breathing and the heartbeat.
public class AnxietyManager : MonoBehaviour {
	// Singleton instance
	public static AnxietyManager Instance;

	public float initialAnxiety;
	/// How much anxiety rises each second while the player can move
	public float anxietyPerSecond;
	/// How fast does the smoothed anxiety follow the real one?
	public float smoothingSpeed;
	/// How much does a collected peace zone calm?
	public float peaceZoneRelaxation;

	public bool isMovementLocked = false;

	private float anxietyAmount;
	private float smoothedAnxietyAmount;
	private bool anxietyStopped = false;

	/// Kept in 0..1, since every caller uses it as a Lerp factor.
	public float AnxietyAmount {
		get { return anxietyAmount; }
		set { anxietyAmount = Mathf.Clamp01 (value); }
	}

	public float SmoothedAnxietyAmount {
		get { return smoothedAnxietyAmount; }
	}

	void Awake () {
		Instance = this;
		AnxietyAmount = initialAnxiety;
		smoothedAnxietyAmount = anxietyAmount;
	}

	void Update () {
		if (!isMovementLocked && !anxietyStopped) {
			AnxietyAmount += anxietyPerSecond * Time.deltaTime;
		}
		smoothedAnxietyAmount = Mathf.Lerp (smoothedAnxietyAmount, anxietyAmount, Time.deltaTime * smoothingSpeed);

		BreathManager.Instance.AdjustBreathForAnxiety (smoothedAnxietyAmount);
		HeartBeatManager.Instance.AdjustHeartBeatForAnxiety (smoothedAnxietyAmount);
	}

	public void LockMovement () {
		isMovementLocked = true;
	}

	public void UnlockMovement () {
		isMovementLocked = false;
	}

	// A correct breath
	public void AddRelaxation (float amount) {
		AnxietyAmount -= amount;
	}

	// A collected peace zone
	public void RelaxWithPeaceZone () {
		AddRelaxation (peaceZoneRelaxation);
	}

	// A hint has faded out
	public void ResetToInitialAnxiety () {
		AnxietyAmount = initialAnxiety;
	}

	// A panel has faded out
	public void RelaxToInitialAnxiety () {
		AnxietyAmount = Mathf.Min (anxietyAmount, initialAnxiety);
	}

	// The ending: anxiety rises no more.
	public void StopAnxiety () {
		anxietyStopped = true;
	}
}
