/*
 * Plays a heartbeat sound on a self-rescheduling timer whose interval comes from heartRate, and
 * pulses a veins screen overlay on each beat. AdjustHeartBeatForAnxiety, called from outside, sets
 * the rate, volume and overlay baseline that the next beat uses.
 */
using UnityEngine;

public class HeartBeatManager : MonoBehaviour {

	public static HeartBeatManager Instance;

	public float heartRate;
	public float heartRateNormal;
	public float heartRateAnxiety;

	public AudioClip[] soundHeartBeats;
	public float heartVolume;

    public ScreenOverlay veinsOverlay;
    public float veinsBeatThreshold;
    public float veinsBeatIntensityBoost;
    public float veinsBeatThresholdMax;
    public float veinsBeatIntensityBoostMax;


	private float beatInterval;

	void Awake(){
		Instance = this;
	}

    void Start()
    {
        HeartBeat();
    }

	/// <summary>
	/// Each beat schedules the next one, so a change to heartRate takes effect from the following
	/// beat.
	/// </summary>
	public void HeartBeat(){
		CalculateBeatInterval ();

		audio.PlayOneShot (soundHeartBeats[Random.Range(0,soundHeartBeats.Length)], heartVolume);

		if (veinsOverlay.intensity > veinsBeatThreshold)
        {
            // The boost is stronger once smoothed anxiety reaches veinsBeatThresholdMax.
            float boost = AnxietyManager.Instance.SmoothedAnxietyAmount < veinsBeatThresholdMax ? veinsBeatIntensityBoost : veinsBeatIntensityBoostMax;
            veinsOverlay.intensity += boost * AnxietyManager.Instance.SmoothedAnxietyAmount;
            // The pulse is capped at the smoothed anxiety times (1 + boost).
            veinsOverlay.intensity = Mathf.Min(veinsOverlay.intensity, AnxietyManager.Instance.SmoothedAnxietyAmount * (1+boost));
        }

		Invoke ("HeartBeat", beatInterval);
	}

	public void CalculateBeatInterval(){
		// For example, 60 bpm gives a 1 s interval, and 120 bpm gives 0.5 s.
		beatInterval = 60.0f / heartRate;
	}

	public void AdjustHeartBeatForAnxiety(float anxietyAmount){

        // For example, with a normal rate of 60, an anxiety rate of 140 and anxiety 0.5, the rate
        // is 100 bpm, so beats come 0.6 s apart.
        heartRate = Mathf.Lerp(heartRateNormal, heartRateAnxiety, anxietyAmount);
        heartVolume = anxietyAmount;
        float boost = AnxietyManager.Instance.SmoothedAnxietyAmount < veinsBeatThresholdMax ? veinsBeatIntensityBoost : veinsBeatIntensityBoostMax;
        // Between beats the overlay decays at twice the boost per second, but it never drops below
        // the current anxiety amount.
        veinsOverlay.intensity = Mathf.Max(anxietyAmount, veinsOverlay.intensity - Time.deltaTime * boost * 2);    
	}
}
