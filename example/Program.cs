/*
 * Turns each typed line into calls on EnginePlayer, which advances the game a fixed 1/60 s frame
 * at a time. Main registers the scene builders, loads IntroScene, then feeds each line to Run
 * until input ends or the game sets EnginePlayer.quit. Run dispatches to Wait, key presses, Goto,
 * Jump or Show. Each of these returns a report, and an empty report prints nothing. Show drains
 * EnginePlayer.soundsPlayed, so each report lists only the sounds played since the one before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// The engine player's part: loads IntroScene and plays by typed commands, one a line, until the
/// input ends or the game quits. Also the first-person controller's part: goto and jump.
public static class Game {
	/// <summary>
	/// One frame per step, so wait 1 makes 60 steps.
	/// </summary>
	public const float FrameTime = 1f / 60;
	/// <summary>
	/// Units per second: 10 / 60 ≈ 0.167 units for each frame of a walk.
	/// </summary>
	public const float WalkSpeed = 10;
	const string Usage = "commands: wait SECONDS, press KEY, hold KEY, release KEY, goto NAME, jump, show";

	public static void Main () {
		Scenes.Register ();
		EnginePlayer.LoadScene ("IntroScene");
		Console.WriteLine ("IntroScene loaded; " + Usage);
		string line;
		// quit is tested first, so no further line is read once a step has quit the game.
		while (!EnginePlayer.quit && (line = Console.ReadLine ()) != null) {
			string answer = Run (line);
			if (answer != "") Console.WriteLine (answer);
		}
		if (EnginePlayer.quit) Console.WriteLine ("The game quit.");
	}

	public static string Run (string line) {
		// At most two parts, command and the rest, so a name with spaces stays whole as the
		// argument.
		string[] words = line.Trim ().Split (new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		// Trimmed because spaces between the command and the argument can stay at the front of the
		// second part.
		string argument = words.Length > 1 ? words[1].Trim () : "";
		float seconds;
		KeyCode key;
		switch (words[0]) {
		case "wait":
			// Invariant culture, so "0.5" parses the same on any locale; text that does not parse
			// breaks out to the usage message.
			if (!float.TryParse (argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) break;
			Wait (seconds);
			return "";
		case "press":
		case "hold":
		case "release":
			// Enum.TryParse also takes numbers such as "9", which IsDefined then rejects, so only
			// the named keys pass.
			if (!Enum.TryParse (argument, out key) || !Enum.IsDefined (typeof (KeyCode), key)) break;
			// press = down, one frame, up: the key is down during that frame, and the release
			// shows as up on the next step. hold and release each do only their half and step no
			// frame.
			if (words[0] != "release") EnginePlayer.Press (key);
			if (words[0] == "press") EnginePlayer.Step (FrameTime);
			if (words[0] != "hold") EnginePlayer.Release (key);
			return "";
		case "goto":
			return Goto (argument);
		case "jump":
			return Jump ();
		case "show":
			return Show ();
		}
		return "Can't read \"" + line.Trim () + "\"; " + Usage;
	}

	public static void Wait (float seconds) {
		// The bound is re-read each pass, and the loop stops early if the game quits: wait 0.05
		// rounds 3 frames, and wait 0.005 rounds to 0 frames.
		for (int frame = 0; frame < Math.Round (seconds / FrameTime) && !EnginePlayer.quit; frame++) EnginePlayer.Step (FrameTime);
	}

	/// Walks the player straight onto the nearest active object of that name, a frame at a time.
	public static string Goto (string name) {
		AnxietyManager player = AnxietyManager.Instance;
		// The player is whatever object holds AnxietyManager.Instance.
		if (!player) return "There is no player in " + EnginePlayer.scene + ".";
		// Only exact, active names count; of several, the one nearest in 3D is chosen.
		GameObject target = EnginePlayer.SceneObjects.Where (o => o.name == name && o.activeInHierarchy)
			.OrderBy (o => Vector3.Distance (o.transform.position, player.transform.position)).FirstOrDefault ();
		if (target == null) return "There is no " + name + " here.";
		while (true) {
			Vector3 from = player.transform.position, to = target.transform.position;
			// Height is ignored, so the walk stays level and arrival depends on horizontal
			// distance only.
			to.y = from.y;
			float distance = Vector3.Distance (from, to);
			if (distance < 0.01f) return "Reached " + name + ".";
			if (player.isMovementLocked) return "Movement is locked.";
			// Moves at most 0.167 units a frame and never past the target: 1 unit away takes 6
			// frames, the last one short.
			Vector3 step = from + (to - from).normalized * Math.Min (distance, WalkSpeed * FrameTime);
			player.transform.position = step;
			EnginePlayer.Step (FrameTime);
			// The frame may have loaded another scene or destroyed the player.
			if (EnginePlayer.quit || !player) return "The walk ended in " + EnginePlayer.scene + ".";
			// If the player is more than 0.01 from where it was put, something moved it during the
			// frame, and the walk stops there.
			if (Vector3.Distance (player.transform.position, step) > 0.01f) return "Sent to " + player.transform.position + ".";
		}
	}

	/// Raises the jump, then the landing, through the player's event handler.
	public static string Jump () {
		vp_FPPlayerEventHandler handler = EnginePlayer.SceneObjects.Select (o => o.GetComponent<vp_FPPlayerEventHandler> ()).FirstOrDefault (h => h != null);
		if (handler == null) return "There is no player in " + EnginePlayer.scene + ".";
		handler.Raise ("Jump");
		// The landing comes 30 frames after the jump.
		Wait (0.5f);
		handler.Raise ("FallImpact", 1f);
		return "";
	}

	/// The texts that are on screen: enabled, active and not faded to nothing.
	public static List<string> TextsOnScreen () {
		// A text counts when its colour alpha times every CanvasGroup alpha above it exceeds 0.01:
		// 1 × 0.5 × 0.01 = 0.005 is hidden.
		return EnginePlayer.SceneObjects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Text> ())
			.Where (t => t != null && t.enabled && t.text != "" && t.color.a * Alpha (t.transform) > 0.01f).Select (t => t.text).ToList ();
	}

	static float Alpha (Transform t) {
		float alpha = 1;
		// Walks from the object itself up to the root; the loop ends when parent is null.
		for (; t; t = t.parent) {
			CanvasGroup group = t.GetComponent<CanvasGroup> ();
			if (group != null) alpha *= group.alpha;
		}
		return alpha;
	}

	public static string Show () {
		var lines = new List<string> { "scene " + EnginePlayer.scene + ", time " + Time.time.ToString ("0.00", CultureInfo.InvariantCulture) };
		// The player line appears only while an AnxietyManager exists.
		if (AnxietyManager.Instance) {
			lines.Add (string.Format (CultureInfo.InvariantCulture, "player at {0}, anxiety {1:0.00} (smoothed {2:0.00}), breath {3}", AnxietyManager.Instance.transform.position,
				AnxietyManager.Instance.AnxietyAmount, AnxietyManager.Instance.SmoothedAnxietyAmount, BreathManager.Instance.breathPhase));
		}
		lines.AddRange (TextsOnScreen ().Select (t => "text: " + t));
		lines.Add ("sounds: " + string.Join (", ", EnginePlayer.soundsPlayed.Select (s => string.Format (CultureInfo.InvariantCulture, "{0} ({1:0.00})", s.Item1, s.Item2))));
		// Cleared after reading, so each show reports only the sounds since the previous show.
		EnginePlayer.soundsPlayed.Clear ();
		return string.Join (Environment.NewLine, lines);
	}
}
