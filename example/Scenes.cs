/*
 * Builds the game's three scenes in code: Register maps each scene name to a builder, which the
 * player runs on a load before waking the new active roots. Each builder makes objects with Make
 * and its helpers, links components through their public fields, adds click listeners, and gives
 * animators events that send a method after a parameter changes or the object turns active.
 * Holders such as Sounds, Prefabs, Totems and Overlay are switched off after their children exist,
 * so those scripts get no Awake until something turns them on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code: every object, field, button and animation event the scripts use.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Must run before Player.Boot, which looks the builder up by name and throws for a name never
	/// registered; registering a name again replaces its builder.
	/// </summary>
	public static void Register() {
		SceneManager.Register("Splash", SplashScene);
		SceneManager.Register("MainMenu", MainMenuScene);
		SceneManager.Register("Game", GameScene);
	}

	// GlobalSettings lives through every load, with its sound seed under an inactive holder child.
	private static void SplashScene() {
		GameObject settingsObject = Make("GlobalSettings", null, typeof(GlobalSettings));
		GlobalSettings settings = settingsObject.GetComponent<GlobalSettings>();
		GameObject holder = Make("Sounds", settingsObject);
		// The seed stays activeSelf under this inactive holder, so it never runs Awake, Start or
		// Update itself, yet an Instantiate copy of it is an active root that is woken.
		holder.SetActive(false);
		settings.seedSound = Make("Sound", holder, typeof(Sound), typeof(AudioSource));
		settings.seedSound.GetComponent<Sound>().player = settings.seedSound.GetComponent<AudioSource>();
		settings.clips = Enum.GetNames(typeof(GlobalSettings.SoundType)).Select(name => new AudioClip(name, 0.5f)).ToArray();
		settings.backgroundMusic = new AudioClip("Background Music", 120);

		GameObject loader = Make("Loader", null, typeof(Loader), typeof(Animator));
		loader.GetComponent<Loader>().load = true;
		// When the Loader first turns active, StartLoading is sent one second later: the first
		// animator step, at time 0.02, schedules it for 1.02, which comes due on frame 51.
		loader.GetComponent<Animator>().OnActive("StartLoading", 1);
	}

	private static void MainMenuScene() {
		GameObject canvas = MakeCanvas();
		MainMenu menu = Make("Main Menu", canvas, typeof(MainMenu)).GetComponent<MainMenu>();
		GameObject panel = Make("Menu", canvas);
		menu.playBtn = MakeButton("Play", panel, menu.StartGame).gameObject;
		// Hidden at build; Player.Click finds only active buttons, so Play cannot be clicked until
		// something turns it on.
		menu.playBtn.SetActive(false);
		MakeButton("Tutorial", panel, menu.StartTutorial);

		BoardFSM board = Make("Board", canvas, typeof(BoardFSM)).GetComponent<BoardFSM>();
		board.mainMenuDummy = panel;
		MakeButton("HideMenu", canvas, board.HideMenu);
		MakeButton("ShowMenu", canvas, board.ShowMenu);

		MakeSettings(canvas, SettingsMenu.Type.MAIN_MENU);
		MakeTracker(canvas, "MainMenu");
		menu.loadingPlaceholder = Make("Loading", canvas, typeof(Image));
	}

	private static void GameScene() {
		GameObject canvas = MakeCanvas();
		GameObject prefabs = Make("Prefabs", null);
		// With this root off, the seeds below it run no scripts; Instantiate copies each seed's
		// own active flag, which stays true, so clones come out active.
		prefabs.SetActive(false);
		GameLogic logic = Make("Board", canvas, typeof(GameLogic)).GetComponent<GameLogic>();

		logic.beadSeed = Make("Bead", prefabs, typeof(Bead), typeof(Animator), typeof(Button), typeof(Text));
		Place(logic.beadSeed, 0, 0, 301, 300);
		logic.beadSeed.GetComponent<Button>().onClick.AddListener(logic.beadSeed.GetComponent<Bead>().Click);
		logic.scoreSeed = Make("Score Popup", prefabs);
		GameObject points = Make("Points", logic.scoreSeed, typeof(Text), typeof(Animator), typeof(ScoreAnimation));
		// Done is sent to Points one second after its Start parameter becomes true or 1; setting
		// the same value again schedules nothing.
		points.GetComponent<Animator>().OnParameter("Start", 1, "Done", 1);

		// The totems are kept inactive in the scene; ActivateObjects switches them on.
		logic.totems = Make("Totems", canvas);
		for (int i = 0; i < 5; i++)
			Make("Totem " + i, logic.totems, typeof(Totem), typeof(Animator));
		// Switched off only after the five totems exist, so none of their scripts has woken;
		// turning Totems on later runs their Awake.
		logic.totems.SetActive(false);
		Make("Activator", canvas, typeof(ActivateObjects)).GetComponent<ActivateObjects>().activeObjects = new[] { logic.totems };

		logic.shuffles = new Shuffle[5];
		for (int i = 0; i < 5; i++) {
			Button button = MakeButton("Shuffle " + i, canvas, null, typeof(Shuffle), typeof(Animator));
			Shuffle shuffle = logic.shuffles[i] = button.GetComponent<Shuffle>();
			button.onClick.AddListener(shuffle.Click);
			shuffle.columnIndex = i;
			shuffle.gameLogic = logic;
			// Centres run from -528 to 528 in steps of 264; with 200-wide buttons that leaves 64
			// between neighbours, e.g. i = 0 spans -628 to -428.
			Place(button.gameObject, -528 + 264 * i, 0, 200, 200);
			button.GetComponent<Animator>().OnParameter("Start", 1, "Done", 0.5f);
		}

		// Two chains of flames; GameLogic holds their heads.
		logic.flames = new Flame[2];
		for (int i = 0; i < 2; i++)
			logic.flames[i] = MakeFlame("Flame " + i + "a", canvas, MakeFlame("Flame " + i + "b", canvas, null));

		logic.scoreboard = Make("Scoreboard", canvas, typeof(Score)).GetComponent<Score>();
		logic.scoreboard.digits = new Text[4];
		for (int i = 3; i >= 0; i--)
			logic.scoreboard.digits[i] = Make("Digit " + i, logic.scoreboard.gameObject, typeof(Text)).GetComponent<Text>();

		GameObject timer = Make("Timer", canvas, typeof(Timer), typeof(Animator));
		Make("Time", Make("Dial", timer, typeof(Image)), typeof(Text));
		// TimeDanger is sent in the same frame's animator step when the time integer changes to
		// 10; it fires again only after time leaves 10 and comes back.
		timer.GetComponent<Animator>().OnParameter("time", 10, "TimeDanger", 0);
		logic.timer = timer.GetComponent<Timer>();

		logic.hintText = Make("Hint Text", canvas, typeof(Animator));
		Make("Text", Make("Bubble", logic.hintText, typeof(Image)), typeof(Text));
		GameObject pointer = Make("Pointer", logic.hintText, typeof(Image), typeof(Animator), typeof(Hint));
		pointer.GetComponent<Hint>().gameLogic = logic;
		pointer.GetComponent<Animator>().OnParameter("Click", 1, "Done", 0.3f);

		logic.countDown = MakeBanner<CountDown>("Count Down", canvas, logic.timer);
		logic.gameOverReason = MakeBanner<GameOverReason>("Game Over Reason", canvas, logic.timer);

		GameObject sign = Make("Game Over", canvas, typeof(GameOverText), typeof(Text));
		sign.GetComponent<Text>().text = "Game Over";
		sign.SetActive(false);
		GameObject overlay = Make("Overlay", canvas, typeof(GameOverOverlay), typeof(Animator));
		overlay.GetComponent<Animator>().OnActive("TriggerGameOver", 0.5f);
		GameObject dialog = Make("End Dialog", overlay, typeof(EndGameDialog), typeof(Animator));
		Make("Final Score", dialog, typeof(Text));
		EndGameDialog endGameDialog = dialog.GetComponent<EndGameDialog>();
		MakeButton("Restart", dialog, endGameDialog.Restart);
		GameOverOverlay gameOverOverlay = overlay.GetComponent<GameOverOverlay>();
		gameOverOverlay.text = endGameDialog.gameOverText = sign;
		gameOverOverlay.dlg = dialog;
		gameOverOverlay.gameLogic = endGameDialog.gameLogic = logic;
		endGameDialog.overlay = logic.timer.overlay = overlay;
		endGameDialog.timer = logic.timer;
		endGameDialog.totems = logic.timer.totems = logic.totems;
		// Turned off last, after every link is set, so its later activation both wakes its scripts
		// and schedules TriggerGameOver half a second on, as each off-to-on switch does.
		overlay.SetActive(false);

		MakeSettings(canvas, SettingsMenu.Type.IN_GAME);
		MakeTracker(canvas, "Game");
	}

	private static GameObject Make(string name, GameObject parent, params Type[] components) {
		// RectTransform goes first so it becomes components[0], the transform; the GameObject
		// constructor skips a second RectTransform in the list, and setting a parent takes the
		// object out of the root list.
		GameObject gameObject = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
		if (parent != null)
			gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	private static Button MakeButton(string name, GameObject parent, UnityAction click, params Type[] components) {
		// Button is the first component after the transform, so GetComponent<Button> returns this
		// one; a null click leaves it with no listener.
		Button button = Make(name, parent, new[] { typeof(Button) }.Concat(components).ToArray()).GetComponent<Button>();
		if (click != null)
			button.onClick.AddListener(click);
		return button;
	}

	private static void Place(GameObject gameObject, float x, float y, float width, float height) {
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		rect.offsetMin = new Vector2(x - width / 2, y - height / 2);
		rect.offsetMax = new Vector2(x + width / 2, y + height / 2);
	}

	private static GameObject MakeCanvas() {
		GameObject canvas = Make("Canvas", null, typeof(Canvas));
		Place(canvas, 0, 0, 1080, 1920);
		return canvas;
	}

	private static Flame MakeFlame(string name, GameObject parent, Flame tail) {
		GameObject flame = Make(name, parent, typeof(Flame), typeof(Animator));
		flame.GetComponent<Flame>().tailFlame = tail;
		flame.GetComponent<Animator>().OnParameter("Trigger", 1, "TriggerTail", 0.1f);
		// When Trigger becomes true or 1, TriggerTail is sent after 0.1 seconds and Done after
		// 0.5; a flame with a null tail still receives the TriggerTail message.
		flame.GetComponent<Animator>().OnParameter("Trigger", 1, "Done", 0.5f);
		return flame.GetComponent<Flame>();
	}

	private static T MakeBanner<T>(string name, GameObject parent, Timer timer) where T : CountDown {
		GameObject banner = Make(name, parent, typeof(T), typeof(Animator));
		Make("Text", banner, typeof(Text));
		banner.GetComponent<T>().timer = timer;
		return banner.GetComponent<T>();
	}

	private static void MakeSettings(GameObject parent, SettingsMenu.Type type) {
		SettingsMenu menu = Make("Settings Menu", parent, typeof(SettingsMenu)).GetComponent<SettingsMenu>();
		menu.type = type;
		menu.settingsMenu = Make("Settings Panel", parent, typeof(Animator));
		// The Settings button sits on the parent, not in the panel, so turning the panel off does
		// not hide it, while the four buttons below go with the panel.
		MakeButton("Settings", parent, menu.ToggleMenu);
		MakeButton("Leaderboard", menu.settingsMenu, menu.OpenLeaderboard);
		MakeButton("Sound", menu.settingsMenu, menu.ToggleSoundFX, typeof(Animator));
		MakeButton("Music", menu.settingsMenu, menu.ToggleMusic, typeof(Animator));
		MakeButton("Exit", menu.settingsMenu, menu.Exit);
	}

	private static void MakeTracker(GameObject parent, string screen) {
		GameObject tracker = Make(screen, parent, typeof(Tracker), typeof(GoogleAnalyticsV3));
		tracker.GetComponent<Tracker>().googleAnalytics = tracker.GetComponent<GoogleAnalyticsV3>();
	}
}
