/*
 * Checks the breathing cycle run by BreathManager in the main scene: the order and length of its
 * four phases, the inhale and exhale sounds, the breath bar and help colour, the feedback for
 * holding a key, the key hints from BreathKeyHelper, and ShortBreath. Record steps the engine one
 * frame at a time and takes a snapshot each time breathPhase changes, so a phase lasts from its
 * snapshot to the next one. Keys are simulated with "hold" and "release" commands sent through
 * Game.Run, and WaitForStart lines a test up with the first frame of a phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Phase = BreathManager.BreathPhase;

public class BreathTests {
	/// <summary>
	/// One snapshot taken when a new phase begins: the phase, the time, the smoothed anxiety, the
	/// bar width and the help indicator colour.
	/// </summary>
	class Change { public Phase phase; public float time, smoothed, barLength; public Color help; }

	static List<Change> Record (float seconds) {
		var changes = new List<Change> ();
		BreathManager breath = BreathManager.Instance;
		Phase last = breath.breathPhase;
		// The phase already running when recording starts is not logged; the first entry is the
		// first change after that.
		for (float t = 0; t < seconds; t += Game.FrameTime) {
			EnginePlayer.Step (Game.FrameTime);
			if (breath.breathPhase == last) continue;
			last = breath.breathPhase;
			changes.Add (new Change { phase = last, time = Time.time, smoothed = Play.Anxiety.SmoothedAnxietyAmount, barLength = breath.breathBar.rectTransform.sizeDelta.x, help = breath.breathHelpIndicator.color });
		}
		return changes;
	}

	/// <summary>
	/// Measures from the first Inhale snapshot to the next one; if there is no inhale, or it is the
	/// last entry, the index goes out of range and the test fails.
	/// </summary>
	static float InhaleLength (List<Change> changes, out Change inhale) {
		int i = changes.FindIndex (c => c.phase == Phase.Inhale);
		inhale = changes[i];
		return changes[i + 1].time - inhale.time;
	}

	[Fact]
	public void TheCycleFollowsAnxietyWithItsSoundsBarAndHelpColour () {
		Play.LoadMainAfterHints ();
		EnginePlayer.soundsPlayed.Clear ();
		List<Change> calm = Record (15);
		// Each phase is the next enum value, wrapping from 3 back to 0.
		for (int i = 1; i < calm.Count; i++) Assert.Equal (((int)calm[i - 1].phase + 1) % 4, (int)calm[i].phase);
		Change inhale;
		float length = InhaleLength (calm, out inhale);
		// The inhale lasts Lerp(3, 1.5, smoothed); for example, a smoothed value of 0.2 gives 2.7
		// seconds, checked to one decimal.
		Assert.Equal (Mathf.Lerp (3, 1.5f, inhale.smoothed), length, 1);
		Assert.Contains (EnginePlayer.soundsPlayed, s => s.Item1 == "Inhale" && Math.Abs (s.Item2 - inhale.smoothed) < 0.01f);
		Assert.Contains (EnginePlayer.soundsPlayed, s => s.Item1 == "Exhale");
		// hold is the snapshot right after the inhale, and exhaled is the third one after it.
		Change hold = calm[calm.IndexOf (inhale) + 1], exhaled = calm[calm.IndexOf (inhale) + 3];
		Assert.True (hold.barLength > inhale.barLength + 100);
		Assert.True (exhaled.barLength < hold.barLength - 100);
		Assert.True (inhale.help.r > inhale.help.g);
		Assert.True (hold.help.g > hold.help.r);
		Image bar = BreathManager.Instance.breathBar;
		// The bar's alpha is the smoothed anxiety clamped to the range 0.2 to 0.8.
		Assert.Equal (Mathf.Clamp (Play.Anxiety.SmoothedAnxietyAmount, 0.2f, 0.8f), bar.color.a, 2);

		Play.Anxiety.AnxietyAmount = 1;
		Play.Wait (8);
		List<Change> anxious = Record (5);
		// At full anxiety the inhale reaches its shortest length, 1.5 seconds.
		Assert.Equal (1.5f, InhaleLength (anxious, out inhale), 1);
		Assert.Equal (0.8f, bar.color.a, 2);
	}

	static void WaitForStart (Phase phase) {
		// First leaving the phase means that, if it is already running, the wait goes on to its
		// next start.
		Assert.True (Play.WaitFor (() => BreathManager.Instance.breathPhase != phase, 10));
		Assert.True (Play.WaitFor (() => BreathManager.Instance.breathPhase == phase, 10));
	}

	/// Holds the key from the start of the phase into the next; returns by how much anxiety fell.
	static float HoldThrough (string key, Phase phase) {
		WaitForStart (phase);
		Game.Run ("hold " + key);
		Assert.True (Play.WaitFor (() => BreathManager.Instance.breathPhase != phase, 10));
		// The amount is read on the first frame of the next phase, while the key is still held.
		float before = Play.Anxiety.AnxietyAmount;
		Game.Run ("release " + key);
		Play.Wait (Game.FrameTime);
		return before - Play.Anxiety.AnxietyAmount;
	}

	[Fact]
	public void HoldingTheKeyForThePhaseLowersAnxietyAndFlashesTheFeedbackButAWrongLengthDoesNot () {
		Play.LoadMainAfterHints ();
		CanvasGroup feedback = Play.Named ("Feedback").GetComponent<CanvasGroup> ();
		WaitForStart (Phase.Inhale);
		Game.Run ("hold Mouse0");
		Play.Wait (1);
		float before = Play.Anxiety.AnxietyAmount;
		Game.Run ("release Mouse0");
		Play.Wait (Game.FrameTime);
		// Holding the inhale key for only one second neither lowers anxiety nor shows the
		// feedback.
		Assert.True (Play.Anxiety.AnxietyAmount >= before);
		Assert.Equal (0f, feedback.alpha);

		// A hold that matches the exhale lowers anxiety by between 0.09 and 0.1, and the feedback
		// appears.
		Assert.InRange (HoldThrough ("Mouse1", Phase.Exhale), 0.09f, 0.1f);
		Assert.InRange (feedback.alpha, 0.9f, 1f);
		Play.Wait (0.6f);
		Assert.Equal (0f, feedback.alpha);
	}

	[Fact]
	public void TheKeyHintsShowInTheirPhaseUntilTheSetNumberOfCorrectBreaths () {
		Play.LoadMainAfterHints ();
		GameObject inhaleHint = BreathKeyHelper.Instance.inhaleHint, exhaleHint = BreathKeyHelper.Instance.exhaleHint;
		HoldThrough ("Mouse0", Phase.Inhale);
		Assert.False (inhaleHint.activeSelf);
		WaitForStart (Phase.Exhale);
		Assert.True (exhaleHint.activeSelf);
		HoldThrough ("Mouse1", Phase.Exhale);
		Assert.False (exhaleHint.activeSelf);
		WaitForStart (Phase.Inhale);
		Assert.True (inhaleHint.activeSelf);
		HoldThrough ("Mouse0", Phase.Inhale);
		// After these three matching holds, neither hint shows again for 12 seconds.
		Assert.False (Play.WaitFor (() => inhaleHint.activeSelf || exhaleHint.activeSelf, 12));
	}

	[Fact]
	public void ShortBreathsRaiseAnxietyByTheZonesFoundButNotWhenAnxiousOrLocked () {
		Play.LoadMainAfterHints ();
		BreathManager breath = BreathManager.Instance;
		AnxietyManager anxiety = Play.Anxiety;
		anxiety.AnxietyAmount = 0.3f;
		breath.ShortBreath ();
		// With no peace zones found, a short breath adds nothing.
		Assert.Equal (0.3f, anxiety.AnxietyAmount);
		PeaceZoneManager.Instance.peaceZonesFound = 2;
		breath.ShortBreath ();
		// With two zones found, it raises 0.3 to between 0.4 and 0.5.
		Assert.InRange (anxiety.AnxietyAmount, 0.4f, 0.5f);
		anxiety.AnxietyAmount = 0.6f;
		breath.ShortBreath ();
		Assert.Equal (0.6f, anxiety.AnxietyAmount);
		anxiety.AnxietyAmount = 0.3f;
		anxiety.LockMovement ();
		breath.ShortBreath ();
		// At 0.6 anxiety, or while movement is locked, a short breath leaves the amount unchanged.
		Assert.Equal (0.3f, anxiety.AnxietyAmount);
	}
}
