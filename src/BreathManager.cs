/*
 * Runs a repeating four-phase breathing cycle: inhale, hold, exhale, then a second hold. Each
 * frame it moves an oxygen level between 0 and 1 and draws it as a bar whose length, colour and
 * alpha follow the smoothed anxiety from AnxietyManager. AdjustBreathForAnxiety interpolates the
 * phase durations between normal and anxious values, but a new duration only applies when its
 * phase next starts. The Start and Stop force calls record when a breath key is held and, on
 * release, may reward a breath of about the right length with relaxation. A self-rescheduling
 * ShortBreath timer adds anxiety at random intervals.
 */
using UnityEngine;
using UnityEngine.UI;

// Inhale, hold, exhale, rest, inhale, ...
public class BreathManager : MonoBehaviour {
	// Singleton instance
	public static BreathManager Instance;
	
	/// How long before the character starts to breathe?
	public float startBreathingDelay = 0f;
	
	/// Flags and properties for breathing processes
	public enum BreathPhase {Inhale, Hold, Exhale, Hold2};
	/// <summary>
	/// Holds the current phase. StartNextPhase advances it in the fixed order Inhale, Hold, Exhale,
	/// Hold2 and then back to Inhale.
	/// </summary>
	public BreathPhase breathPhase;

	/// How long should each phase last normally?
	public float inhaleDurationNormal;
	public float holdDurationNormal    = 0;
	public float exhaleDurationNormal;
	public float hold2DurationNormal;
	
	/// How long should each phase last at maximum anxiety?
	public float inhaleDurationAnxiety;
	public float holdDurationAnxiety   = 0;
	public float exhaleDurationAnxiety;
	public float hold2DurationAnxiety  = 0;

	/// Does occassionally (after short time) a short breath,
	/// raising anxiety quickly.
	public float shortBreathMinTime;
	public float shortBreathMaxTime;
	public float shortBreathMaxAnxiety;
	public float shortBreathAnxietyDamage;
	public float shortBreathAnxietyMultiplierPerPeaceZone;
	public AudioClip soundInhale;
	public AudioClip soundExhale;
	
	/// Time keeping between phases
	public CanvasGroup breathCanvasGroup;
	public Image   breathBar;
	public float   breathBarAlphaMin;
	public float   breathBarAlphaMax;
	public float   breathBarLengthNormal;
	public float   breathBarLengthAnxiety;
	public float   breathBarLenghtMinimum;
	public float   breathBarLerpSpeed;
	public float   breathBarLerpSpeedAnxiety;
	public float   breathBarControlMinAlphaAdded;
	public float   breathBarControlAlphaMultiplier;
	public float   correctBreathLengthThreshold;
	public float   correctBreathAnxietyDecrease;


	/// Which key do we have to hold to inhale properly?
	public RawImage breathHelpIndicator;
	public float    breathHelpMinimumAlpha;
	public Color    breathHelpValid;
	public Color    breathHelpInvalid;
	public float    breathHelpLerpSpeed;
	
	/// Current breathing durations
	float inhaleDuration;
	float holdDuration;
	float exhaleDuration;
	float hold2Duration;
	/// <summary>
	/// Breathe counts this down. When it reaches zero or below, the next phase resets it to that
	/// phase's full duration, so any overshoot from the last frame is dropped.
	/// </summary>
	float phaseDuration; // How long does the current Phase last?
	
	/// Current oxygen amount
	float oxygenAmount; // [0/1]
	float oxygenPerSecond; // How much (+-), is the current phase burning normally (at anxiety = 0)?
	
	/// <summary>
	/// Holds the Time.time at which a forced breath began, or -1 for none. Any value above -1
	/// brightens the bar in ShowAppropriateBreathBarAspect.
	/// </summary>
	float forceInhaleStartTime;
	float forceExhaleStartTime;
	float desiredBreathBarLength;
	Color  desiredBreathHelpColor;
	
	void Awake () {
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		inhaleDuration = inhaleDurationNormal;
		holdDuration   = holdDurationNormal;
		exhaleDuration = exhaleDurationNormal;
		hold2Duration  = hold2DurationNormal;
		
		// Initial breathing starts.
		Invoke ("StartBreathing", startBreathingDelay);
		Invoke ("ShortBreath", Random.Range (shortBreathMinTime, shortBreathMaxTime));
	}
	
	// A sudden, unexpectedly short breath raises anxiety quickly
	public void ShortBreath () {
		// Only take it seriously if not too anxious
		float anxiety = AnxietyManager.Instance.AnxietyAmount;
		// Nothing is added while anxiety is at or above the limit or movement is locked, but the
		// next short breath is still scheduled below.
		if (anxiety < shortBreathMaxAnxiety && AnxietyManager.Instance.isMovementLocked == false) {
			float anxietyMultiplier = shortBreathAnxietyMultiplierPerPeaceZone * PeaceZoneManager.Instance.peaceZonesFound;
			// With zero peace zones found the multiplier is 0, so no anxiety is added. Random
			// values below 0.5 are raised to 0.5, so each hit lands between half and all of the
			// scaled damage.
			AnxietyManager.Instance.AnxietyAmount += shortBreathAnxietyDamage * anxietyMultiplier * Mathf.Max (0.5f, Random.value);
		}
		
		// Schedule next short breath
		Invoke ("ShortBreath", Random.Range (shortBreathMinTime, shortBreathMaxTime));
	}
	
    public void HideBar () {
        breathCanvasGroup.alpha = 0;
    }
	
	public void StartBreathing () {
		StartInhale ();
	}
	
	public void StartInhale () {
		// A forced exhale never carries into a new inhale. A forced inhale survives through Hold
		// and is only cleared once exhaling starts.
		forceExhaleStartTime = -1f;
		
		breathPhase = BreathPhase.Inhale;
		phaseDuration = inhaleDuration;
		// This rate makes a full inhale raise oxygen by exactly 1; for example, a 4 s inhale gives
		// 0.25 per second. The clamp in Breathe keeps the level within [0,1].
		oxygenPerSecond = +1f / inhaleDuration;
		
		// Set and play sound
		audio.Stop ();
		audio.clip = soundInhale;
		audio.Play ();
		
		BreathKeyHelper.Instance.StartInhale();
	}
	
	public void StartHold () {
		forceExhaleStartTime = -1f;
		
		breathPhase = BreathPhase.Hold;
		phaseDuration = holdDuration;
		oxygenPerSecond = 0f;
		BreathKeyHelper.Instance.StopInhale();
	}
	
	public void StartExhale () {
		forceInhaleStartTime = -1f;
		
		breathPhase = BreathPhase.Exhale;
		phaseDuration = exhaleDuration;
		oxygenPerSecond = -1f / exhaleDuration;
		
		// Set and play sound
		audio.Stop ();
		audio.clip = soundExhale;
		audio.Play ();
		BreathKeyHelper.Instance.StartExhale();
	}
	
	public void StartHold2 () {
		forceInhaleStartTime = -1f;
		
		breathPhase = BreathPhase.Hold2;
		phaseDuration = hold2Duration;
		oxygenPerSecond = 0f;
		BreathKeyHelper.Instance.StopExhale();
	}
	
	public void StartNextPhase () {
		switch (breathPhase) {
		case BreathPhase.Inhale:
			StartHold ();
			break;
		case BreathPhase.Hold:
			StartExhale ();
			break;
		case BreathPhase.Exhale:
			StartHold2 ();
			break;
		case BreathPhase.Hold2:
			StartInhale ();
			break;
		}
	}
	
	void Update () {
		Breathe (Time.deltaTime);
	}
	
	/// <summary>
	/// At most one phase change happens per call, so a hold lasting 0 seconds still takes one
	/// frame.
	/// </summary>
	public void Breathe (float deltaTime) {
		phaseDuration -= deltaTime;
		oxygenAmount  += oxygenPerSecond * deltaTime;
		oxygenAmount = Mathf.Clamp01(oxygenAmount);
		if (phaseDuration <= 0) {
			StartNextPhase();
		}
		ShowAppropriateBreathBarAspect (AnxietyManager.Instance.SmoothedAnxietyAmount, deltaTime);
	}
	
	public void ShowAppropriateBreathBarAspect (float anxiety, float deltaTime) {
		desiredBreathBarLength = breathBarLenghtMinimum;
		// For example, with a minimum of 10, a normal length of 100, an anxious length of 200,
		// anxiety 0.5 and oxygen 0.5: Lerp(90, 190, 0.5) = 140, times 0.5 is 70, plus 10 gives a
		// target of 80.
		desiredBreathBarLength += Mathf.Lerp (breathBarLengthNormal - breathBarLenghtMinimum, breathBarLengthAnxiety - breathBarLenghtMinimum, anxiety) * oxygenAmount;
		
		Vector2 sizeDelta = breathBar.rectTransform.sizeDelta;
		// This frame-rate-scaled lerp eases the width toward the target, and it moves faster as
		// anxiety rises.
		sizeDelta.x = Mathf.Lerp (sizeDelta.x, desiredBreathBarLength, deltaTime * Mathf.Lerp (breathBarLerpSpeed, breathBarLerpSpeedAnxiety, anxiety));
		breathBar.rectTransform.sizeDelta = sizeDelta;
		
		Color currentBreathBarColor = (breathPhase == BreathPhase.Inhale || breathPhase == BreathPhase.Exhale) ? Color.white : breathHelpInvalid;
		// Alpha follows anxiety but is clamped. With a minimum of 0.2, an anxiety of 0.1 still
		// shows an alpha of 0.2.
		currentBreathBarColor.a = Mathf.Clamp (anxiety, breathBarAlphaMin, breathBarAlphaMax);
		
		bool forcingInhale = forceInhaleStartTime > -1   && (breathPhase == BreathPhase.Inhale   || breathPhase == BreathPhase.Hold);
		bool forcingExhale = forceExhaleStartTime > -1   && (breathPhase == BreathPhase.Exhale   || breathPhase == BreathPhase.Hold2);
		
		if (forcingInhale || forcingExhale) {
			// While a breath is forced, alpha takes the larger of the scaled value and the offset
			// value.
			currentBreathBarColor.a = Mathf.Max (currentBreathBarColor.a * breathBarControlAlphaMultiplier, currentBreathBarColor.a + breathBarControlMinAlphaAdded);
		}
		breathBar.color = currentBreathBarColor;
		
		if (breathPhase == BreathPhase.Inhale || breathPhase == BreathPhase.Exhale) {
			desiredBreathHelpColor = breathHelpValid;
		} else {
			desiredBreathHelpColor = breathHelpInvalid;
		}
		// This reads the alpha assigned just above, so the help indicator is never fainter than
		// the bar or than breathHelpMinimumAlpha.
		desiredBreathHelpColor.a = Mathf.Max (breathBar.color.a, breathHelpMinimumAlpha);

		breathHelpIndicator.color = Color.Lerp (breathHelpIndicator.color, desiredBreathHelpColor, deltaTime * breathHelpLerpSpeed * (1f + anxiety * breathHelpLerpSpeed));
	}
	
	public void AdjustBreathForAnxiety (float anxiety) {
		// Anxiety is used as a [0,1] blend factor. The phase already running keeps its
		// phaseDuration, and new values apply from the next Start call.
		inhaleDuration = Mathf.Lerp (inhaleDurationNormal, inhaleDurationAnxiety, anxiety);
		holdDuration   = Mathf.Lerp (holdDurationNormal, holdDurationAnxiety, anxiety);
		exhaleDuration = Mathf.Lerp (exhaleDurationNormal, exhaleDurationAnxiety, anxiety);
		hold2Duration  = Mathf.Lerp (hold2DurationNormal, hold2DurationAnxiety, anxiety);
		audio.volume = anxiety;
	}
	
	public void StartForceInhale () {
		// A press outside Inhale records nothing.
		if (breathPhase != BreathPhase.Inhale) {
			forceInhaleStartTime = -1f;
		} else {
			forceInhaleStartTime = Time.time;
		}
	}
	
	public void StopForceInhale () {
		// A release during Hold is still judged, so letting go just after the inhale ends can
		// count.
		if (breathPhase != BreathPhase.Inhale && breathPhase != BreathPhase.Hold) {
			forceInhaleStartTime = -1f;
		} else {
			MaybeRewardBreathWithAnxietyDecrease (Time.time - forceInhaleStartTime, inhaleDuration);
			forceInhaleStartTime = -1f;
		}
	}
	
	public void StartForceExhale () {
		if (breathPhase != BreathPhase.Exhale) {
			forceExhaleStartTime = -1f;
		} else {
			forceExhaleStartTime = Time.time;
		}
	}
	
	public void StopForceExhale () {
		if (breathPhase != BreathPhase.Exhale && breathPhase != BreathPhase.Hold2) {
			forceExhaleStartTime = -1f;
		} else {
			MaybeRewardBreathWithAnxietyDecrease (Time.time - forceExhaleStartTime, exhaleDuration);
			forceExhaleStartTime = -1f;
		}
	}
	
	public void MaybeRewardBreathWithAnxietyDecrease (float forcedBreathTime, float correctBreathTime) {
		// This measures relative error against the expected length. For example, with an expected
		// 4 s and a held 3.6 s, the error is 0.1; under a threshold of 0.2 the reward is
		// InverseLerp(0, 4, 3.6) = 0.9 times correctBreathAnxietyDecrease. Holding longer than the
		// expected length gives a factor of 1.
		if (Mathf.Abs ((forcedBreathTime - correctBreathTime) / correctBreathTime) < correctBreathLengthThreshold) {
			float reward = Mathf.InverseLerp (0, correctBreathTime, forcedBreathTime) * correctBreathAnxietyDecrease;
			Debug.Log ("Decreasing Anxiety by " + reward.ToString ());
			BreathBarFeedback.Instance.CorrectBreathFeedBack ();
			BreathKeyHelper.Instance.RegisterCorrectBreath();
			AnxietyManager.Instance.AddRelaxation (reward);
		}
	}
}
