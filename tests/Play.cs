using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// Loads the scenes as the example builds them and plays them as its commands do.
static class Play {
	public static void Load (string scene) {
		UnityEngine.Random.InitState (3);
		EnginePlayer.quit = false;
		Scenes.Register ();
		EnginePlayer.LoadScene (scene);
		EnginePlayer.soundsPlayed.Clear ();
	}

	/// MainScene with the opening hints skipped at the second one: movement is unlocked.
	public static void LoadMainAfterHints () {
		Load ("MainScene");
		Game.Wait (5.6f);
		Game.Run ("press Space");
		Game.Wait (0.6f);
	}

	public static void Wait (float seconds) { Game.Wait (seconds); }
	public static void Press (string key) { Game.Run ("press " + key); }

	/// Steps frames until the condition holds; false when it didn't within the time.
	public static bool WaitFor (Func<bool> condition, float seconds) {
		for (float t = 0; t < seconds; t += Game.FrameTime) {
			if (condition ()) return true;
			EnginePlayer.Step (Game.FrameTime);
		}
		return condition ();
	}

	public static T Find<T> () where T : Component {
		return EnginePlayer.SceneObjects.Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c != null);
	}

	public static GameObject Named (string name) { return EnginePlayer.SceneObjects.FirstOrDefault (o => o.name == name); }
	public static int Played (string clip) { return EnginePlayer.soundsPlayed.Count (s => s.Item1 == clip); }
	public static bool OnScreen (string text) { return Game.TextsOnScreen ().Contains (text); }
	public static AnxietyManager Anxiety { get { return AnxietyManager.Instance; } }
}
