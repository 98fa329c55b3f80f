/*
 * Tests for the opening of MainScene: the hint panels that show while movement is locked, the
 * calming of anxiety during them, the counter fading in, and the title fading away. Times are
 * measured from Play.Load. The hints switch from locked to playable at the third hint, and
 * skipping the second hint unlocks movement at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OpeningTests {
	[Fact]
	public void HintsShowOneByOneWhileLockedThenTheGameStarts () {
		Play.Load ("MainScene");
		Play.Wait (1.6f);
		Assert.True (Play.Anxiety.isMovementLocked);
		Assert.True (Play.OnScreen ("Hold Mouse0 to breathe in, Mouse1 to breathe out."));
		Assert.False (Play.OnScreen ("Space: skip"));
		// On the first hint Space does nothing: the hint stays and no skip prompt is shown.
		Play.Press ("Space");
		Assert.Equal (HintPanel.HintState.Stay, Play.Find<HintPanel> ().hintState);
		Play.Anxiety.AnxietyAmount = 0.9f;
		Play.Wait (3.1f);
		// Anxiety set to 0.9 during the hints is brought down to 0.2 within 3.1 s.
		Assert.Equal (0.2f, Play.Anxiety.AnxietyAmount, 3);
		Play.Wait (0.8f);
		Assert.True (Play.OnScreen ("Keep to the rhythm of the bar."));
		Assert.True (Play.OnScreen ("Space: skip"));
		Assert.True (Play.Anxiety.isMovementLocked);
		CanvasGroup counter = Play.Named ("Counter").GetComponent<CanvasGroup> ();
		Assert.Equal (0f, counter.alpha);
		Play.Wait (4);
		Assert.True (Play.OnScreen ("Find the places of peace: the radar grows near one."));
		Assert.False (Play.Anxiety.isMovementLocked);
		Assert.InRange (counter.alpha, 0.3f, 0.7f);
		// Space hides the last hint; the game started when it appeared and starts no second chain of attacks.
		Play.Wait (0.3f);
		Play.Press ("Space");
		var attacks = new HashSet<GameObject> ();
		// The condition always returns false, so WaitFor runs the full 39 s and gathers every
		// attack clone seen. The HashSet counts each one once across frames, so a single entry
		// means one attack chain.
		Play.WaitFor (() => { attacks.UnionWith (EnginePlayer.SceneObjects.Where (o => o.name == "AnxietyAttack(Clone)")); return false; }, 39);
		Assert.Single (attacks);
	}

	[Fact]
	public void SkippingAHintFromTheSetOneStartsTheGameAtOnce () {
		Play.Load ("MainScene");
		// At 5.6 s the second hint is on screen, and Space there skips it and starts play
		// immediately.
		Play.Wait (5.6f);
		Play.Press ("Space");
		Assert.False (Play.Anxiety.isMovementLocked);
		Assert.Equal (HintPanel.HintState.Disappear, Play.Find<HintPanel> ().hintState);
		Play.Wait (5);
		Assert.Null (Play.Find<HintPanel> ());
	}

	[Fact]
	public void TheTitleFadesOutStretchingAndSwitchesItselfOff () {
		Play.Load ("MainScene");
		GameObject title = Play.Named ("Title");
		// At 3.5 s the title is partly faded and stretched to about 1.5 times its height. By 7.1 s
		// it has deactivated its own object.
		Play.Wait (3.5f);
		Assert.InRange (title.GetComponent<CanvasGroup> ().alpha, 0.7f, 0.8f);
		Assert.InRange (title.transform.localScale.y, 1.4f, 1.6f);
		Play.Wait (3.6f);
		Assert.False (title.activeSelf);
	}
}
