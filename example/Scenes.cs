/*
 * Builds each scene by making GameObjects, adding components and setting their public fields, then
 * wiring the fields that point to other objects. EnginePlayer.LoadScene runs a builder with its
 * loading flag set, so no Awake runs during the build. Every value set here is therefore in place
 * before the components wake, root by root, once the builder returns. Make, UI, Label, Fader,
 * PanelPrototype and Sequence are the shared building steps. Objects passed to MakePrototype stay
 * out of the running scene, and the scripts that hold them later make copies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// Builds IntroScene and MainScene from the scripts of src/, wired as their fields say, with blank
/// placeholder art and named sound clips. Values are short, so that a game plays in a few minutes.
public static class Scenes {
	public static void Register () {
		// Registering overwrites any earlier builder of the same name.
		EnginePlayer.scenes["IntroScene"] = BuildIntro;
		EnginePlayer.scenes["MainScene"] = BuildMain;
	}

	static GameObject Make (string name, Transform parent, params Type[] components) {
		// With a null parent the object stays a root, which is what LoadScene later wakes.
		var o = new GameObject (name, components);
		o.transform.SetParent (parent, false);
		return o;
	}

	static GameObject UI (string name, Transform parent, params Type[] components) {
		// The RectTransform comes first, so any UI part carries one before the other components
		// are added in the order given.
		var o = Make (name, parent, typeof (RectTransform));
		foreach (Type t in components) o.AddComponent (t);
		return o;
	}

	static Text Label (string name, Transform parent, string text) {
		Text label = UI (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static CanvasGroupFader Fader (string name, Transform parent) {
		GameObject o = UI (name, parent, typeof (CanvasGroup));
		// Starts invisible; the fader's fields are set to 1 s in and out, up to alpha 1.
		o.GetComponent<CanvasGroup> ().alpha = 0;
		var fader = o.AddComponent<CanvasGroupFader> ();
		fader.fadeInAlpha = 1;
		fader.fadeInDuration = 1;
		fader.fadeOutDuration = 1;
		return fader;
	}

	static GameObject PanelPrototype (bool withSkipHints) {
		// No parent and marked as a prototype, so neither the panel nor its labels appear until a
		// sequence copies it.
		GameObject o = UI ("Panel", null, typeof (CanvasGroup));
		var panel = o.AddComponent<FadingPanel> ();
		panel.durationAppear = 1;
		panel.durationStay = 2;
		panel.durationDisappear = 1;
		panel.panelText = Label ("Text", o.transform, "");
		// Only the intro's panels carry skip hints; MainScene passes false.
		if (withSkipHints) {
			panel.skipHintObject = Label ("SkipHint", o.transform, "Return: skip the intro").gameObject;
			panel.skipPanelHintObject = Label ("SkipPanelHint", o.transform, "Space: next line").gameObject;
		}
		return EnginePlayer.MakePrototype (o);
	}

	static FadingPanelSequence Sequence (string name, string lines, GameObject prototype, Transform root) {
		var sequence = Make (name, null).AddComponent<FadingPanelSequence> ();
		// 4.5 s, against a panel's 1 + 2 + 1 = 4 s of appearing, staying and disappearing.
		sequence.panelDelay = 4.5f;
		sequence.panelsText = lines;
		sequence.panelPrototype = prototype;
		sequence.panelsRoot = root;
		return sequence;
	}

	static void BuildIntro () {
		GameObject camera = Make ("Camera", null, typeof (CameraDepthChanger), typeof (SENBDLCameraAnimation));
		camera.GetComponent<CameraDepthChanger> ().depthValue = 1;
		camera.GetComponent<CameraDepthChanger> ().changeMoment = CameraDepthChanger.ChangeCameraMoment.OnStart;
		Make ("MainCube", null, typeof (Renderer), typeof (Light), typeof (SENBDLMainCube)).GetComponent<SENBDLMainCube> ().glowColor = new Color (1f, 0.5f, 0.1f);
		for (int i = 0; i < 3; i++) {
			// For i = 0, 1 and 2 the cubes sit at x = -4, 0 and 4, at height 2 and depth 3.
			Make ("OrbitingCube", null, typeof (Renderer), typeof (Light), typeof (SENBDLGlowingOrbitingCube)).transform.position = new Vector3 (4 * i - 4, 2, 3);
		}
		Make ("AudioManager", null, typeof (AudioManager));
		AudioSource music = Make ("IntroMusic", null, typeof (AudioSource), typeof (IntroAudio)).GetComponent<AudioSource> ();
		music.clip = new AudioClip ("IntroMusic");
		// Played during the build, so IntroMusic is already in soundsPlayed at volume 1 before any
		// frame, and the first show lists it.
		music.Play ();

		GameObject canvas = UI ("Canvas", null);
		CanvasGroupFader picture = Fader ("Picture", canvas.transform);
		FadingPanelSequence sequence = Sequence ("IntroSequence",
			"A forest at dusk.\nYour breath is short.\nBreathe in. Hold. Breathe out.\nSomewhere are places of peace.\nFind them all.\nThen find the way out.",
			PanelPrototype (true), UI ("Panels", picture.transform).transform);
		sequence.canSkipSequence = true;
		// Return and Space are key names that the press command accepts, as is Escape below.
		sequence.skipKey = KeyCode.Return;
		sequence.canSkipPanel = true;
		sequence.skipPanelKey = KeyCode.Space;

		var intro = Make ("IntroManager", null).AddComponent<IntroManager> ();
		intro.introSequence = sequence;
		intro.keyExit = KeyCode.Escape;
		intro.fadeInDuration = 2;
		intro.fadeOutDuration = 2;
		intro.faderGroup = picture;
	}

	static void BuildMain () {
		// The forest: terrain, a few trees inside the ring of peace zones, and the end zone behind the wall.
		GameObject terrain = Make ("Terrain", null, typeof (BoxCollider));
		// NameToLayer hands out indexes in first-asked order and keeps them across loads; the zone
		// manager below names the same two layers.
		terrain.layer = LayerMask.NameToLayer ("Terrain");
		terrain.transform.position = new Vector3 (0, -1, 0);
		// Half-extents are half the scale, so this box spans y -2 to 0 and its top is the ground
		// at 0.
		terrain.transform.localScale = new Vector3 (200, 2, 200);
		for (int i = 0; i < 4; i++) {
			GameObject tree = Make ("Tree", null, typeof (BoxCollider));
			tree.layer = LayerMask.NameToLayer ("Vegetation");
			// Four trees at 30, 120, 210 and 300 degrees, 22 units from the centre, standing from
			// y 0 to 8.
			tree.transform.position = Quaternion.Euler (new Vector3 (0, 90 * i + 30, 0)) * new Vector3 (0, 4, 22);
			tree.transform.localScale = new Vector3 (2, 8, 2);
		}
		GameObject wall = Make ("Wall", null, typeof (Renderer), typeof (BoxCollider), typeof (TeleportingWall));
		wall.transform.position = new Vector3 (0, 1, 60);
		wall.transform.localScale = new Vector3 (12, 6, 12);
		// Triggers fire once per entry. The player's half-width is 0.5, so walking along z the
		// wall fires at z 53.5, and the end zone, sharing its centre, at 57.5.
		wall.GetComponent<BoxCollider> ().isTrigger = true;
		GameObject endZone = Make ("EndGameZone", null, typeof (Renderer), typeof (BoxCollider), typeof (EndGameZone));
		endZone.transform.position = new Vector3 (0, 1, 60);
		endZone.transform.localScale = new Vector3 (4, 4, 4);
		endZone.GetComponent<BoxCollider> ().isTrigger = true;
		Transform start = Make ("StartPosition", null).transform;
		// At y 1 the player's 2-high controller rests on the ground at 0.
		start.position = new Vector3 (0, 1, 0);

		GameObject canvas = UI ("Canvas", null);
		Transform panels = UI ("Panels", canvas.transform).transform;

		// The player
		GameObject player = Make ("Player", null, typeof (CharacterController), typeof (vp_FPPlayerEventHandler));
		player.transform.position = start.position;
		// Fields are set after AddComponent but before Awake, which reads initialAnxiety. At 0.005
		// a second with nothing else acting, 0.2 reaches 0.6 in 80 s.
		var anxiety = player.AddComponent<AnxietyManager> ();
		anxiety.initialAnxiety = 0.2f;
		anxiety.anxietyPerSecond = 0.005f;
		anxiety.smoothingSpeed = 1;
		anxiety.peaceZoneRelaxation = 0.3f;

		GameObject bar = UI ("BreathBar", canvas.transform, typeof (CanvasGroup));
		var breath = Make ("Breath", player.transform, typeof (AudioSource)).AddComponent<BreathManager> ();
		breath.startBreathingDelay = 0;
		breath.inhaleDurationNormal = 3;
		breath.holdDurationNormal = 0.5f;
		breath.exhaleDurationNormal = 3;
		breath.hold2DurationNormal = 1;
		breath.inhaleDurationAnxiety = 1.5f;
		breath.exhaleDurationAnxiety = 1.5f;
		breath.hold2DurationAnxiety = 0.2f;
		breath.shortBreathMinTime = 20;
		breath.shortBreathMaxTime = 40;
		breath.shortBreathMaxAnxiety = 0.6f;
		breath.shortBreathAnxietyDamage = 0.2f;
		breath.shortBreathAnxietyMultiplierPerPeaceZone = 0.5f;
		breath.soundInhale = new AudioClip ("Inhale");
		breath.soundExhale = new AudioClip ("Exhale");
		breath.breathCanvasGroup = bar.GetComponent<CanvasGroup> ();
		breath.breathBar = UI ("Bar", bar.transform).AddComponent<Image> ();
		breath.breathBarAlphaMin = 0.2f;
		breath.breathBarAlphaMax = 0.8f;
		breath.breathBarLengthNormal = 300;
		breath.breathBarLengthAnxiety = 120;
		breath.breathBarLenghtMinimum = 20;
		breath.breathBarLerpSpeed = 3;
		breath.breathBarLerpSpeedAnxiety = 6;
		breath.breathBarControlMinAlphaAdded = 0.2f;
		breath.breathBarControlAlphaMultiplier = 1.5f;
		breath.correctBreathLengthThreshold = 0.25f;
		breath.correctBreathAnxietyDecrease = 0.1f;
		breath.breathHelpIndicator = UI ("Help", bar.transform).AddComponent<RawImage> ();
		breath.breathHelpMinimumAlpha = 0.3f;
		breath.breathHelpValid = new Color (0.2f, 1f, 0.4f);
		breath.breathHelpInvalid = new Color (1f, 0.3f, 0.2f);
		breath.breathHelpLerpSpeed = 2;

		var keys = bar.AddComponent<BreathKeyHelper> ();
		// Mouse0 and Mouse1 are key names that press, hold and release accept.
		keys.inhaleKey = KeyCode.Mouse0;
		keys.exhaleKey = KeyCode.Mouse1;
		keys.inhaleHint = Label ("InhaleHint", bar.transform, "Hold Mouse0: breathe in").gameObject;
		keys.exhaleHint = Label ("ExhaleHint", bar.transform, "Hold Mouse1: breathe out").gameObject;
		keys.inhaleHint.SetActive (false);
		// The hints start hidden; BreathKeyHelper shows them while fewer than 3 correct breaths
		// are registered.
		keys.exhaleHint.SetActive (false);
		keys.correctBreathsToHideHints = 3;
		CanvasGroupFader feedback = Fader ("Feedback", bar.transform);
		// Overrides the 1 s that Fader set, so the flash fades in half the time.
		feedback.fadeOutDuration = 0.5f;
		feedback.gameObject.AddComponent<Image> ();
		feedback.gameObject.AddComponent<BreathBarFeedback> ();

		// A child of the player, with depth 2 against the intro camera's 1.
		GameObject camera = Make ("PlayerCamera", player.transform, typeof (CameraDepthChanger), typeof (Tonemapping), typeof (TonemappingGrayFader), typeof (ScreenOverlay));
		camera.GetComponent<CameraDepthChanger> ().depthValue = 2;
		var gray = camera.GetComponent<TonemappingGrayFader> ();
		gray.startGray = 0.02f;
		gray.endGray = 0.4f;
		gray.fadeSpeedMultiplier = 1;

		var heart = Make ("Heart", player.transform, typeof (AudioSource)).AddComponent<HeartBeatManager> ();
		// Chained: the current rate and the normal rate both start at 60.
		heart.heartRate = heart.heartRateNormal = 60;
		heart.heartRateAnxiety = 150;
		heart.soundHeartBeats = new[] { new AudioClip ("HeartBeat1"), new AudioClip ("HeartBeat2") };
		// The overlay is the ScreenOverlay on the player's own camera.
		heart.veinsOverlay = camera.GetComponent<ScreenOverlay> ();
		heart.veinsBeatThreshold = 0.3f;
		heart.veinsBeatIntensityBoost = 0.5f;
		heart.veinsBeatThresholdMax = 0.8f;
		heart.veinsBeatIntensityBoostMax = 1;

		var feet = Make ("Feet", player.transform, typeof (AudioSource)).AddComponent<JumpLandSoundPlayer> ();
		feet.jumpSound = new AudioClip ("Jump");
		feet.landSound = new AudioClip ("Land");

		var fog = Make ("Fog", null).AddComponent<LockPosition> ();
		fog.transform.position = new Vector3 (0, 30, 5);
		// Fog is a root object and reaches the player only through lockedObject.
		fog.lockedObject = player.transform;
		fog.lockX = fog.lockZ = true;
		fog.lockMoment = LockMoment.LateUpdate;

		// The game
		GameObject panel = PanelPrototype (false);
		var game = Make ("GameManager", null).AddComponent<GameManager> ();
		game.startPosition = start;
		game.endWall = wall;
		game.collectAllSequence = Sequence ("CollectAllSequence", "Every place of peace is found.\nThe way out is open.", panel, panels);
		game.lastZoneMissingSequence = Sequence ("LastZoneMissingSequence", "One place of peace is left.\nThe radar knows where.", panel, panels);
		game.endGameSequence = Sequence ("EndGameSequence",
			"You are out of the forest.\nYour breath is calm.\nThe fear is gone, for now.\nIt will come back.\nYou know how to breathe.\nThank you for playing.", panel, panels);
		game.endGameDelay = 6;
		game.keyExit = KeyCode.Escape;

		// Built like a scene object, but marked as a prototype further down. LoadScene wakes only
		// roots still in the scene after the build, so this zone never runs itself.
		GameObject zone = Make ("PeaceZone", null, typeof (BoxCollider));
		zone.transform.localScale = new Vector3 (3, 3, 3);
		zone.GetComponent<BoxCollider> ().isTrigger = true;
		var peace = zone.AddComponent<PeaceZone> ();
		peace.center = Make ("Center", zone.transform).transform;
		// Raised 1.5, half the zone's height of 3.
		peace.center.localPosition = new Vector3 (0, 1.5f, 0);
		peace.fxCollectPrototype = EnginePlayer.MakePrototype (Make ("CollectFx", null, typeof (Lifespan)));
		peace.fxCollectPrototype.GetComponent<Lifespan> ().life = 2;
		peace.soundCollect = new AudioClip ("Collect");
		var zones = Make ("PeaceZoneManager", null).AddComponent<PeaceZoneManager> ();
		zones.peaceZonesToSpawn = 3;
		zones.peaceZonePrototype = EnginePlayer.MakePrototype (zone);
		// Zones spawn 15 to 30 units out, at least 10 apart, and the layer names match those given
		// to the terrain and trees above.
		zones.peaceZoneSpawnRadiusMin = 15;
		zones.peaceZoneSpawnRadiusMax = 30;
		zones.peaceZoneSpawnHeight = 20;
		zones.peaceZoneRadius = 1.5f;
		zones.peaceZoneHeight = 3;
		zones.peaceZoneMinimumDistance = 10;
		zones.terrainLayerName = "Terrain";
		zones.vegetationLayerName = "Vegetation";
		zones.counterFader = Fader ("Counter", canvas.transform);
		// The counter's Text shares the fader object, so the counter's alpha hides or shows it.
		zones.counterText = zones.counterFader.gameObject.AddComponent<Text> ();

		var hints = Make ("HintManager", null).AddComponent<HintManager> ();
		hints.initialHintDelay = 1;
		hints.hintDuration = 4;
		// Three hints, one per line.
		hints.hints = "Hold Mouse0 to breathe in, Mouse1 to breathe out.\nKeep to the rhythm of the bar.\nFind the places of peace: the radar grows near one.";
		GameObject hint = UI ("Hint", null, typeof (CanvasGroup));
		var hintPanel = hint.AddComponent<HintPanel> ();
		hintPanel.durationAppear = 0.5f;
		hintPanel.durationStay = 2.5f;
		hintPanel.durationDisappear = 0.5f;
		hintPanel.hintText = Label ("Text", hint.transform, "");
		hintPanel.skipHintObject = Label ("SkipHint", hint.transform, "Space: skip").gameObject;
		// The hint prototype has no parent; copies go under the canvas through hintsRoot.
		hints.hintPrototype = EnginePlayer.MakePrototype (hint);
		hints.hintsRoot = canvas.transform;
		hints.skipKey = KeyCode.Space;
		hints.inhibitSkipBeforeHint = true;
		hints.inhibitSkipBeforeHintNumber = 1;

		var radar = UI ("Radar", canvas.transform, typeof (RawImage)).AddComponent<PeaceZoneRadar> ();
		radar.referenceTransform = player.transform;
		radar.distanceNear = 5;
		radar.distanceFar = 40;
		radar.sizeNear = 200;
		radar.sizeFar = 50;
		radar.alphaNear = 1;
		// From 5 units near to 40 far, the radar goes from size 200 at alpha 1 to size 50 at alpha
		// 0.2.
		radar.alphaFar = 0.2f;

		var blink = UI ("Subliminal", canvas.transform, typeof (Text)).AddComponent<RandomBlinkText> ();
		blink.initialDelay = 20;
		blink.minBlinkDelay = 10;
		blink.maxBlinkDelay = 20;
		blink.minBlinkDelayAnxiety = 3;
		blink.maxBlinkDelayAnxiety = 6;
		blink.blackDuration = 0.3f;
		blink.whiteDuration = 0.1f;
		blink.lines = "you are lost\nkeep breathing\nit is only fear\nnobody is here";
		// Tab is a key name that the press command accepts.
		blink.keyToggleSubliminalText = KeyCode.Tab;
		blink.subliminalTextEnabled = true;

		var title = UI ("Title", canvas.transform, typeof (CanvasGroup)).AddComponent<GameStartTitle> ();
		title.delayBeforeFade = 3;
		title.fadeOutDuration = 2;
		title.maximumVerticalStretch = 3;
		Label ("TitleText", title.transform, "B R E A T H E");

		var attacks = Make ("AnxietyAttackManager", null).AddComponent<AnxietyAttackManager> ();
		attacks.attackMinTime = 20;
		// An attack comes every 20 to 40 s and adds 0.25 anxiety, and each attack object lasts 3
		// s.
		attacks.attackMaxTime = 40;
		attacks.attackAnxietyIncrease = 0.25f;
		attacks.attackPrototype = EnginePlayer.MakePrototype (Make ("AnxietyAttack", null, typeof (Renderer), typeof (Lifespan)));
		attacks.attackPrototype.GetComponent<Lifespan> ().life = 3;

		// Each scene makes its own AudioManager, and LoadScene destroys the old roots before
		// building, so one exists at a time.
		Make ("AudioManager", null, typeof (AudioManager));
	}
}
