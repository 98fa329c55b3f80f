/*
 * Tests for separate MainScene parts: the blinking subliminal text and its Tab toggle, jump and
 * landing sounds raised through the controller's events, the LockPosition follower, the
 * tonemapping grey fader, the CanvasGroup fader and the spawn ring gizmo. Each test loads the
 * scene afresh and checks values at fixed simulated times. Where no exact time is expected,
 * Play.WaitFor polls frame by frame up to a limit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests {
	[Fact]
	public void SubliminalLinesBlinkAfterTheInitialDelayAtGapsThatFollowAnxiety () {
		Play.LoadMainAfterHints ();
		Play.Anxiety.AnxietyAmount = 1;
		Text text = Play.Find<RandomBlinkText> ().GetComponent<Text> ();
		// LoadMainAfterHints ends at 6.2 s, so the first blink is expected between 19.8 s and 20.1
		// s of scene time and lasts under 0.3 s.
		Play.Wait (13.6f);
		Assert.False (text.enabled);
		Play.Wait (0.3f);
		Assert.True (text.enabled);
		// The shown line must be one of the newline-separated entries of lines.
		Assert.Contains (text.text, Play.Find<RandomBlinkText> ().lines.Split ('\n'));
		Play.Wait (0.3f);
		Assert.False (text.enabled);
		float since = Time.time;
		Assert.True (Play.WaitFor (() => text.enabled, 6.1f));
		// At full anxiety the gap to the next blink falls between 2.9 s and 6.1 s.
		Assert.InRange (Time.time - since, 2.9f, 6.1f);
	}

	[Fact]
	public void TabTogglesTheSubliminalMessages () {
		Play.Load ("MainScene");
		Play.Wait (1);
		Text text = Play.Find<RandomBlinkText> ().GetComponent<Text> ();
		Play.Press ("Tab");
		Assert.True (Play.OnScreen ("SUBLIMINAL MESSAGES: OFF"));
		// Waiting 4.1 s lets the toggle notice pass before watching for blinks, and none occur
		// over the next 25 s.
		Play.Wait (4.1f);
		Assert.False (Play.WaitFor (() => text.enabled, 25));
		Play.Press ("Tab");
		Assert.True (Play.OnScreen ("SUBLIMINAL MESSAGES: ON"));
		Play.Wait (4.1f);
		Assert.False (text.enabled);
		Assert.True (Play.WaitFor (() => text.enabled, 21));
	}

	[Fact]
	public void JumpAndLandingSoundThroughTheControllersEventsButNotAFallAlone () {
		Play.Load ("MainScene");
		Play.Wait (0.1f);
		var handler = Play.Find<vp_FPPlayerEventHandler> ();
		// Raising FallImpact without a jump plays no landing sound. Only the jump command's
		// landing counts, and a later bare fall adds nothing.
		handler.Raise ("FallImpact", 1f);
		Assert.Equal (0, Play.Played ("Land"));
		Game.Run ("jump");
		Assert.Equal (1, Play.Played ("Jump"));
		Assert.Equal (1, Play.Played ("Land"));
		handler.Raise ("FallImpact", 1f);
		Assert.Equal (1, Play.Played ("Land"));
	}

	[Fact]
	public void LockPositionFollowsItsTargetOnTheLockedAxesWithItsOffset () {
		Play.Load ("MainScene");
		Play.Wait (0.1f);
		Transform fog = Play.Named ("Fog").transform, player = Play.Anxiety.transform;
		player.position = new Vector3 (10, 5, 3);
		Play.Wait (Game.FrameTime);
		// The fog sits at the player plus (0, 25, 5): (10, 5, 3) becomes (10, 30, 8).
		Assert.Equal (new Vector3 (10, 30, 8).ToString (), fog.position.ToString ());
		fog.GetComponent<LockPosition> ().SimpleLockAllOn (player);
		Play.Wait (Game.FrameTime);
		// After SimpleLockAllOn the offset is zero on every axis, so the fog matches the player
		// exactly.
		Assert.Equal (player.position.ToString (), fog.position.ToString ());
	}

	[Fact]
	public void TheToneFadesInSnapsAndSwitchesItselfOffThenFadesBack () {
		Play.Load ("MainScene");
		Assert.Equal (2f, Play.Named ("PlayerCamera").GetComponent<Camera> ().depth);
		Play.Wait (0.05f);
		var fader = Play.Find<TonemappingGrayFader> ();
		var tone = Play.Find<Tonemapping> ();
		// Shortly after load the grey is near its dark start. The fader raises it to 0.4 and
		// disables itself, then StartFinalFade brings it back to 0.02.
		Assert.InRange (tone.middleGrey, 0.02f, 0.05f);
		Assert.True (Play.WaitFor (() => !fader.enabled, 10));
		Assert.Equal (0.4f, tone.middleGrey);
		fader.StartFinalFade ();
		Assert.True (Play.WaitFor (() => !fader.enabled, 10));
		Assert.Equal (0.02f, tone.middleGrey);
	}

	[Fact]
	public void CanvasGroupFaderFadesOrShowsAndHidesAtOnce () {
		Play.Load ("MainScene");
		Play.Wait (0.1f);
		CanvasGroupFader fader = PeaceZoneManager.Instance.counterFader;
		CanvasGroup group = fader.GetComponent<CanvasGroup> ();
		// A duration of 0 sets alpha straight to 1 without a fade.
		fader.FadeIn (0);
		Assert.Equal (1f, group.alpha);
		fader.FadeOut (2);
		Play.Wait (1);
		Assert.InRange (group.alpha, 0.45f, 0.55f);
		Play.Wait (1.1f);
		Assert.Equal (0f, group.alpha);
		Assert.Equal (CanvasGroupFader.FadeState.Idle, fader.fadeState);
		// Fading out a group already at alpha 0 leaves the fader Idle, so no new fade starts.
		fader.FadeOut (2);
		Assert.Equal (CanvasGroupFader.FadeState.Idle, fader.fadeState);
	}

	[Fact]
	public void TheGizmoDrawsTheSpawnRing () {
		Play.Load ("MainScene");
		// Clearing first means only lines from this gizmo call are inspected.
		EnginePlayer.linesDrawn.Clear ();
		PeaceZoneManager.Instance.OnDrawGizmosSelected ();
		Vector3[] ends = EnginePlayer.linesDrawn.SelectMany (l => new[] { l.Item1, l.Item2 }).ToArray ();
		Assert.All (ends, p => Assert.True (p.y == 0 || p.y == 20));
		// Rounded horizontal distances give exactly two radii, 15 and 30, the inner and outer
		// edges of the ring at heights 0 and 20.
		Assert.Equal (new[] { 15.0, 30.0 }, ends.Select (p => Math.Round (new Vector3 (p.x, 0, p.z).magnitude, 2)).Distinct ().OrderBy (r => r));
		Assert.Contains (EnginePlayer.linesDrawn, l => l.Item1.y == 0 && l.Item2.y == 20);
	}
}
