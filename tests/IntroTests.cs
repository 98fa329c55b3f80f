/*
 * Tests for the intro scene, driven through the Play helper, which reloads a scene with a fixed
 * random seed and steps simulated time, so every assertion is tied to a point on the scene's
 * timeline. Each test starts with Play.Load because scene, quit flag and played sounds are shared
 * static state in EnginePlayer. The tests cover the order and fades of the text panels, which keys
 * skip a panel or the whole sequence, the fade to MainScene, quitting, and the camera orbit and
 * cube light colours.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests {
	[Fact]
	public void PanelsShowTheirLinesInOrderFadingInAndOut () {
		// Timeline of the first panel: fading in at 0.5 s, fully visible at 2 s, fading out at 3.5
		// s, and destroyed by 5 s while the second line shows.
		Play.Load ("IntroScene");
		Play.Wait (0.5f);
		CanvasGroup first = Play.Find<FadingPanel> ().GetComponent<CanvasGroup> ();
		Assert.InRange (first.alpha, 0.1f, 0.9f);
		Assert.True (Play.OnScreen ("A forest at dusk."));
		Play.Wait (1.5f);
		Assert.Equal (1f, first.alpha);
		Play.Wait (1.5f);
		Assert.InRange (first.alpha, 0.1f, 0.9f);
		Play.Wait (1.5f);
		// A destroyed Unity object converts to false, so this checks that the first panel was
		// removed, not just hidden.
		Assert.False (first);
		Assert.True (Play.OnScreen ("Your breath is short."));
		Assert.False (Play.OnScreen ("A forest at dusk."));
	}

	/// <summary>
	/// Takes the last FadingPanel in SceneObjects order, which these tests treat as the panel most
	/// recently shown.
	/// </summary>
	static FadingPanel Newest () { return EnginePlayer.SceneObjects.Select (o => o.GetComponent<FadingPanel> ()).Last (p => p != null); }

	[Fact]
	public void SpaceSkipsAPanelButNotFromTheFifthOnNorTheLastWhereReturnEndsTheIntroOnce () {
		Play.Load ("IntroScene");
		Play.Wait (0.1f);
		var sequence = Play.Find<FadingPanelSequence> ();
		Play.Press ("Space");
		Assert.Equal (1, sequence.currentPanelNumber);
		Play.Wait (0.3f);
		Assert.True (Play.OnScreen ("Your breath is short."));
		for (int i = 0; i < 5; i++) Play.Press ("Space");
		// One press reached panel 1, and five more stop at 4, so a press no longer advances the
		// sequence once it is at panel 4.
		Assert.Equal (4, sequence.currentPanelNumber);
		Assert.NotEqual (FadingPanel.PanelState.Disappear, Newest ().panelState);
		Play.Wait (4.5f);
		Assert.Equal (5, sequence.currentPanelNumber);
		// Forcing the flag on shows that even with skipping allowed, Space neither fades the last
		// panel nor replaces it.
		sequence.canSkipPanel = true;
		FadingPanel last = Newest ();
		Play.Press ("Space");
		Assert.NotEqual (FadingPanel.PanelState.Disappear, last.panelState);
		Assert.Same (last, Newest ());
		Assert.Equal ("IntroScene", EnginePlayer.scene);
		// Late in the last panel, Return must end the sequence once: the fade is not started again.
		Play.Wait (2.75f);
		Play.Press ("Return");
		Play.Wait (1.85f);
		// With volume at 1 before Return, a reading of 0.2 or less after 1.85 s means a single
		// fade has run well past its midpoint.
		Assert.InRange (AudioManager.Instance.globalVolume, 0f, 0.2f);
	}

	[Fact]
	public void ReturnSkipsTheSequenceThenPictureAndVolumeFadeOutAndMainSceneLoads () {
		Play.Load ("IntroScene");
		Play.Wait (2);
		CanvasGroup picture = Play.Named ("Picture").GetComponent<CanvasGroup> ();
		Assert.Equal (1f, picture.alpha, 3);
		Assert.Equal (1f, AudioManager.Instance.globalVolume, 3);
		Play.Press ("Return");
		Play.Wait (1);
		// One second after Return, picture and volume are both about half, and the music source
		// follows the global volume.
		Assert.InRange (picture.alpha, 0.4f, 0.6f);
		Assert.InRange (AudioManager.Instance.globalVolume, 0.4f, 0.6f);
		Assert.Equal (AudioManager.Instance.globalVolume, Play.Named ("IntroMusic").GetComponent<AudioSource> ().volume, 2);
		Assert.Equal ("IntroScene", EnginePlayer.scene);
		Play.Wait (1.1f);
		Assert.Equal ("MainScene", EnginePlayer.scene);
	}

	[Theory]
	[InlineData ("IntroScene")]
	[InlineData ("MainScene")]
	public void EscapeQuits (string scene) {
		// Load resets the quit flag, so a quit left over from an earlier test cannot pass this
		// one.
		Play.Load (scene);
		Play.Wait (0.1f);
		Assert.False (EnginePlayer.quit);
		Play.Press ("Escape");
		Assert.True (EnginePlayer.quit);
	}

	[Fact]
	public void TheCameraOrbitsTheOriginAndTheCubesGlowOppositeTheMainCube () {
		Play.Load ("IntroScene");
		Transform camera = Play.Named ("Camera").transform;
		Play.Wait (0.1f);
		Assert.Equal (1f, camera.GetComponent<Camera> ().depth);
		Vector3 before = camera.position;
		Play.Wait (1);
		Assert.InRange (camera.position.magnitude, 15f, 50f);
		Assert.True (Vector3.Distance (before, camera.position) > 0.1f);
		// Rotating +Z gives the camera's forward vector, and a dot product of -1 with its position
		// direction means it looks straight at the origin.
		Vector3 looking = camera.rotation * new Vector3 (0, 0, 1);
		Assert.Equal (-1f, Vector3.Dot (looking, camera.position.normalized), 3);

		Play.Find<SENBDLMainCube> ().glowColor = new Color (1, 0, 0);
		Play.Wait (0.1f);
		Assert.Equal (new Color (1, 0, 0).ToString (), Play.Named ("MainCube").GetComponent<Light> ().color.ToString ());
		foreach (GameObject cube in EnginePlayer.SceneObjects.Where (o => o.name == "OrbitingCube")) {
			// Opposite of red, moved 10% toward white: (0.1, 1, 1), times the pulse.
			Color c = cube.GetComponent<Light> ().color;
			// Checking g > 0 first keeps the ratio below from dividing by zero.
			Assert.True (c.g > 0);
			Assert.Equal (0.1f, c.r / c.g, 3);
			Assert.Equal (c.g, c.b, 3);
		}
	}
}
