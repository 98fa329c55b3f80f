using System.Linq;
using UnityEngine;
using Xunit;

public class AnxietyTests {
	[Fact]
	public void AnxietyRisesWhileUnlockedAndItsSmoothedValueDrivesBreathAndHeartbeat () {
		Play.Load ("MainScene");
		Play.Wait (2);
		Assert.Equal (0.2f, Play.Anxiety.AnxietyAmount);
		Play.LoadMainAfterHints ();
		float start = Play.Anxiety.AnxietyAmount;
		Play.Wait (10);
		// Ten seconds add 0.05, a rise of 0.005 per second, compared to three decimal places.
		Assert.Equal (start + 0.05f, Play.Anxiety.AnxietyAmount, 3);
		Play.Anxiety.AnxietyAmount = 1.5f;
		// Setting 1.5 reads back as 1, so the setter caps the amount at 1.
		Assert.Equal (1f, Play.Anxiety.AnxietyAmount);
		Play.Wait (1);
		float smoothed = Play.Anxiety.SmoothedAnxietyAmount;
		// One second after the jump to 1, the smoothed value still lags, between 0.65 and 0.8.
		Assert.InRange (smoothed, 0.65f, 0.8f);
		Assert.Equal (smoothed, BreathManager.Instance.audio.volume);
		// The heart rate maps the smoothed value linearly from 60 to 150; for example 0.7 gives 60
		// + 90 × 0.7 = 123.
		Assert.Equal (Mathf.Lerp (60, 150, smoothed), HeartBeatManager.Instance.heartRate, 3);
	}

	[Fact]
	public void APanelFadingOutBringsAnxietyDownToTheInitialButNotUp () {
		Play.LoadMainAfterHints ();
		GameManager.Instance.lastZoneMissingSequence.StartSequence ();
		Assert.True (Play.Anxiety.isMovementLocked);
		Play.Anxiety.AnxietyAmount = 0.9f;
		// After 4.2 seconds the panel sequence has brought 0.9 down to the initial 0.2; below
		// that, 0.05 is left as it is.
		Play.Wait (4.2f);
		Assert.Equal (0.2f, Play.Anxiety.AnxietyAmount);
		Play.Anxiety.AnxietyAmount = 0.05f;
		Play.Wait (4.5f);
		Assert.Equal (0.05f, Play.Anxiety.AnxietyAmount);
	}

	/// <summary>
	/// Keeps the second item of each logged sound, used here as its volume, for the sounds whose
	/// names start with HeartBeat.
	/// </summary>
	static float[] HeartBeats () { return EnginePlayer.soundsPlayed.Where (s => s.Item1.StartsWith ("HeartBeat")).Select (s => s.Item2).ToArray (); }

	[Fact]
	public void TheHeartbeatsRateAndVolumeFollowAnxietyAndTheVeinsPulse () {
		Play.LoadMainAfterHints ();
		ScreenOverlay veins = Play.Find<ScreenOverlay> ();
		EnginePlayer.soundsPlayed.Clear ();
		float highest = 0;
		for (int frame = 0; frame < 600; frame++) {
			Play.Wait (Game.FrameTime);
			highest = Mathf.Max (highest, veins.intensity);
		}
		float[] calm = HeartBeats ();
		Assert.All (calm, volume => Assert.InRange (volume, 0.15f, 0.3f));
		Assert.True (highest < 0.3f);

		Play.Anxiety.AnxietyAmount = 1;
		Play.Wait (6);
		EnginePlayer.soundsPlayed.Clear ();
		highest = 0;
		for (int frame = 0; frame < 600; frame++) {
			Play.Wait (Game.FrameTime);
			highest = Mathf.Max (highest, veins.intensity);
			Assert.True (veins.intensity >= Play.Anxiety.SmoothedAnxietyAmount);
		}
		float[] anxious = HeartBeats ();
		Assert.All (anxious, volume => Assert.InRange (volume, 0.99f, 1f));
		// The same 600 frames hold more than 1.6 times as many beats, which shows the rate has
		// risen.
		Assert.True (anxious.Length > calm.Length * 1.6f);
		Assert.True (highest > 1.5f);
	}

	[Fact]
	public void AttacksComeRaiseAnxietyAndAreKilledByAPanelSequenceOrStopped () {
		Play.LoadMainAfterHints ();
		float before = 0;
		// before holds the amount from the last frame without an attack, so the next assert
		// measures only the jump when one spawns.
		Assert.True (Play.WaitFor (() => {
			if (Play.Named ("AnxietyAttack(Clone)") != null) return true;
			before = Play.Anxiety.AnxietyAmount;
			return false;
		}, 41));
		Assert.Equal (before + 0.25f, Play.Anxiety.AnxietyAmount, 2);
		// Positions are compared through ToString, that is, rounded to two decimals.
		Assert.Equal (Play.Anxiety.transform.position.ToString (), Play.Named ("AnxietyAttack(Clone)").transform.position.ToString ());
		Play.Wait (3.1f);
		Assert.Null (Play.Named ("AnxietyAttack(Clone)"));

		Assert.True (Play.WaitFor (() => Play.Named ("AnxietyAttack(Clone)") != null, 41));
		GameManager.Instance.lastZoneMissingSequence.StartSequence ();
		Play.Wait (Game.FrameTime);
		Assert.Null (Play.Named ("AnxietyAttack(Clone)"));

		Assert.True (Play.WaitFor (() => Play.Named ("AnxietyAttack(Clone)") != null, 50));
		AnxietyAttackManager.Instance.StopAnxietyAttacks ();
		Play.Wait (Game.FrameTime);
		// After StopAnxietyAttacks, no attack appears for 41 seconds.
		Assert.False (Play.WaitFor (() => Play.Named ("AnxietyAttack(Clone)") != null, 41));
	}
}
