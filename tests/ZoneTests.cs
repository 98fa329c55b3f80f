/*
 * Tests for the peace zones of MainScene: where the manager places them, collecting them by
 * walking in, the radar that tracks the nearest zone, the invisible wall, and the end zone that
 * leads back to the intro. Game.Goto moves the player to a named object and returns a status
 * message that some tests assert on. Collecting a zone can lock movement for a while, so tests
 * that collect several zones wait for the lock to clear between visits. Counts and counter text
 * come from PeaceZoneManager.Instance, and the scene load fixes the random seed, so zone positions
 * are the same on every run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZoneTests {
	[Fact]
	public void ZonesSpawnOnTheTerrainInsideTheRingApartAndOffTheVegetation () {
		Play.Load ("MainScene");
		Play.Wait (0.1f);
		Vector3[] zones = PeaceZoneManager.Instance.peaceZones.Select (z => z.transform.position).ToArray ();
		Vector3[] trees = EnginePlayer.SceneObjects.Where (o => o.name == "Tree").Select (o => o.transform.position).ToArray ();
		// Exactly three zones, each on ground level, 15 to 30 units from the origin (the gizmo's
		// ring), at least 10 apart, and outside a 2.5-unit square around every tree on x and z.
		Assert.Equal (3, zones.Length);
		foreach (Vector3 zone in zones) {
			Assert.Equal (0f, zone.y);
			Assert.InRange (zone.magnitude, 15f, 30f);
			// Equals skips the zone itself when comparing it with the others.
			Assert.All (zones.Where (other => !Equals (other, zone)), other => Assert.True (Vector3.Distance (zone, other) >= 10));
			Assert.All (trees, tree => Assert.True (Math.Abs (tree.x - zone.x) > 2.5f || Math.Abs (tree.z - zone.z) > 2.5f));
		}
	}

	[Fact]
	public void WalkingIntoZonesCollectsEachOnceAndTheLastTwoStartTheirSequences () {
		Play.LoadMainAfterHints ();
		Play.Anxiety.AnxietyAmount = 0.8f;
		PeaceZone first = PeaceZoneManager.Instance.peaceZones[0];
		Assert.Equal ("Reached PeaceZone.", Game.Goto ("PeaceZone"));
		Assert.Equal (1, Play.Played ("Collect"));
		Assert.Equal (1, PeaceZoneManager.Instance.peaceZonesFound);
		// Collecting at anxiety 0.8 lowers it by roughly 0.3.
		Assert.InRange (Play.Anxiety.AnxietyAmount, 0.5f, 0.52f);
		Assert.True (Play.Named ("CollectFx(Clone)"));
		Play.Wait (1);
		Assert.True (Play.OnScreen ("1/3"));
		Assert.False (Play.Anxiety.isMovementLocked);
		// The collected zone stays in the list as a destroyed object, so !z finds it. Calling
		// Collect on it again leaves the count at 1.
		PeaceZone collected = PeaceZoneManager.Instance.peaceZones.First (z => !z);
		collected.Collect ();
		Assert.Equal (1, PeaceZoneManager.Instance.peaceZonesFound);
		Play.Wait (1.1f);
		Assert.Null (Play.Named ("CollectFx(Clone)"));

		Game.Goto ("PeaceZone");
		// The second zone locks movement while its message shows, releases it within 10 s, and
		// keeps the wall active.
		Assert.True (Play.Anxiety.isMovementLocked);
		Play.Wait (1);
		Assert.True (Play.OnScreen ("One place of peace is left."));
		Assert.True (Play.WaitFor (() => !Play.Anxiety.isMovementLocked, 10));
		Assert.True (Play.Named ("Wall").activeSelf);

		Game.Goto ("PeaceZone");
		Play.Wait (1.1f);
		Assert.True (Play.OnScreen ("Every place of peace is found."));
		Assert.Equal ("3/3", PeaceZoneManager.Instance.counterText.text);
		// After the third zone the counter reads 3/3 but is faded out, and the wall is off.
		Assert.Equal (0f, Play.Named ("Counter").GetComponent<CanvasGroup> ().alpha);
		Assert.False (Play.Named ("Wall").activeSelf);
	}

	[Fact]
	public void TheRadarsSizeAndAlphaFollowTheNearestZone () {
		Play.LoadMainAfterHints ();
		RawImage radar = Play.Named ("Radar").GetComponent<RawImage> ();
		float distance;
		PeaceZone nearest = PeaceZoneManager.Instance.GetNearest (Play.Anxiety.transform, out distance);
		// InverseLerp clamps to 0..1 between 5 and 40 units. For example, a distance of 22.5 gives
		// 0.5, which means a size of 125 and an alpha of 0.6.
		float factor = Mathf.InverseLerp (5, 40, distance);
		Assert.Equal (Mathf.Lerp (200, 50, factor), radar.rectTransform.sizeDelta.x, 3);
		Assert.Equal (Mathf.Lerp (1, 0.2f, factor), radar.color.a, 3);
		// An offset of 3.5 sideways and 1 up puts the player under 5 units away, so the factor
		// clamps to 0, with full size and alpha.
		Play.Anxiety.transform.position = nearest.transform.position + new Vector3 (3.5f, 1, 0);
		Play.Wait (Game.FrameTime);
		Assert.Equal (200f, radar.rectTransform.sizeDelta.x);
		Assert.Equal (1f, radar.color.a);
	}

	[Fact]
	public void TheInvisibleWallSendsThePlayerBackToTheStartWhileZonesAreMissing () {
		Play.LoadMainAfterHints ();
		Assert.False (Play.Named ("Wall").GetComponent<Renderer> ().enabled);
		Assert.False (Play.Named ("EndGameZone").GetComponent<Renderer> ().enabled);
		Play.Wait (5);
		// With zones still missing, the end zone sends the player back to (0, 1, 0), leaves the
		// grey low and does not lock movement.
		Assert.Equal ("Sent to (0.00, 1.00, 0.00).", Game.Goto ("EndGameZone"));
		Assert.InRange (Play.Find<Tonemapping> ().middleGrey, 0.02f, 0.03f);
		Assert.False (Play.Anxiety.isMovementLocked);
	}

	[Fact]
	public void TheEndZoneStartsTheEndingWhichReturnsToTheIntro () {
		Play.LoadMainAfterHints ();
		for (int i = 0; i < 3; i++) {
			// Each collection can lock movement, so the test waits for the lock to clear before
			// the next Goto.
			Assert.True (Play.WaitFor (() => !Play.Anxiety.isMovementLocked, 10));
			Game.Goto ("PeaceZone");
		}
		Assert.True (Play.WaitFor (() => !Play.Anxiety.isMovementLocked, 10));
		// Entering the end zone locks movement and hides the breath bar.
		Assert.Equal ("Movement is locked.", Game.Goto ("EndGameZone"));
		Assert.Equal (0f, Play.Named ("BreathBar").GetComponent<CanvasGroup> ().alpha);
		Play.Wait (0.5f);
		Assert.True (Play.OnScreen ("You are out of the forest."));
		Play.Press ("Tab");
		Assert.False (Play.Find<RandomBlinkText> ().GetComponent<Text> ().enabled);
		// After Tab turns blinking off, the second ending line appears about 18.3 s in, with the
		// grey fader running.
		Play.Wait (17.8f);
		Assert.True (Play.OnScreen ("You know how to breathe."));
		Assert.True (Play.Find<TonemappingGrayFader> ().enabled);
		Play.Wait (4);
		Assert.InRange (Play.Find<Tonemapping> ().middleGrey, 0f, 0.1f);
		Play.Wait (5);
		Assert.True (Play.Anxiety.isMovementLocked);
		Play.Wait (2);
		Assert.InRange (AudioManager.Instance.globalVolume, 0.4f, 0.6f);
		// Halfway through the final fade, the listener volume equals the global volume, and about
		// 4 s later the intro scene is loaded.
		Assert.Equal (AudioManager.Instance.globalVolume, AudioListener.volume);
		Play.Wait (4);
		Assert.Equal ("IntroScene", EnginePlayer.scene);
	}
}
