/*
 * Drives the example game through a scripted player. Each test clears or keeps the stored
 * preferences, registers the scenes, boots the splash scene and moves simulated time forward with
 * Player.Run, then clicks objects by name and inspects the scene through FindObjectOfType and the
 * text Player.Show returns. StartMenu and StartRound bring the game to the main menu or to a
 * running tutorial round. The helpers below find marbles by type and column and force their values
 * so that a match is certain. Random.InitState(1) fixes the deal, so tests that pick marbles by
 * name or by multiplier see the same board on every run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the example's scenes as the program plays them, then the rules they rest on.
/// </summary>
public class GameTests {

	// A first run, up to the main menu.
	private static void StartMenu() {
		PlayerPrefs.DeleteAll();
		Random.InitState(1);
		Scenes.Register();
		Player.Boot("Splash");
		// 1.1 seconds takes the splash on to the main menu, which every caller expects to find.
		Player.Run(1.1f);
	}

	// A round of the tutorial, once its countdown is over.
	private static GameLogic StartRound() {
		StartMenu();
		Player.Click("Tutorial");
		// The countdown shows 4, 3, 2, 1 and Go! a second apiece, so 5.1 seconds leaves the round
		// past it with the clock running.
		Player.Run(5.1f);
		return Object.FindObjectOfType<GameLogic>();
	}

	private static Bead[] Beads {
		// Looked up again on each use, since matched marbles turn null and refills take their
		// place.
		get { return Object.FindObjectOfType<GameLogic>().GetComponentsInChildren<Bead>(); }
	}

	private static Bead Bottom(int column) {
		// The Normal marble is the bottom one of its column, the only one there that takes a
		// click.
		return Beads.First(b => b.Type == Bead.BeadType.Normal && b.Column == column);
	}

	private static Bead Slot(int slot) {
		// Matches both Hint and HintBackground, the kinds ranked from Hint onwards, so it finds a
		// dragon's slot of either kind.
		return Beads.First(b => b.Type >= Bead.BeadType.Hint && b.Column == slot);
	}

	private static Bead Named(string name) {
		return Beads.First(b => b.name == name);
	}

	private static int Count(int column) {
		// Only kinds up to Skeleton count, so the dragon's slots are left out and a freshly dealt
		// column counts 10.
		return Beads.Count(b => b.Type <= Bead.BeadType.Skeleton && b.Column == column);
	}

	private static void Click(params Bead[] beads) {
		foreach (Bead bead in beads)
			Assert.True(Player.Click(bead.name));
	}

	// Gives the beads values that add up to 7, clicks them and returns the points they made.
	private static int Match(params Bead[] beads) {
		int before = Object.FindObjectOfType<GameLogic>().GameScore;
		foreach (Bead bead in beads)
			bead.Value = bead == beads[0] ? 8 - beads.Length : 1;
		Click(beads);
		return Object.FindObjectOfType<GameLogic>().GameScore - before;
	}

	// A clickable marble with or without a multiplier, outside the given column.
	private static Bead Clickable(bool multiplier, int notColumn = -1) {
		// && binds tighter than ||, so this takes a bottom marble outside notColumn or any
		// dragon's marble, then keeps the one with the asked multiplier; the default -1 excludes
		// no column.
		return Beads.First(b => (b.Type == Bead.BeadType.Normal && b.Column != notColumn || b.Type == Bead.BeadType.Hint) && b.IsMultiplier == multiplier);
	}

	private static void SetAll(int value) {
		foreach (Bead bead in Beads)
			bead.Value = value;
	}

	private static string Log(System.Action action) {
		TextWriter console = System.Console.Out;
		var log = new StringWriter();
		// The game's console output goes to the buffer while the action runs, and the old writer
		// is put back afterwards.
		System.Console.SetOut(log);
		action();
		System.Console.SetOut(console);
		return log.ToString();
	}

	private static bool Shows(string text) {
		return Player.Show().Contains(text);
	}

	private static Button SettingsButton(string name) {
		// The settings menu's buttons are picked out by object name among its children.
		return Object.FindObjectOfType<SettingsMenu>().settingsMenu.GetComponentsInChildren<Button>().First(b => b.name == name);
	}

	[Fact]
	public void StartUpLoadsTheMenuOnlyWhenAskedAndKeepsTheSettingsAlive() {
		PlayerPrefs.DeleteAll();
		Scenes.Register();
		Player.Boot("Splash");
		// With load switched off, two seconds at the splash still leave no main menu.
		Object.FindObjectOfType<Loader>().load = false;
		Player.Run(2);
		Assert.Null(Object.FindObjectOfType<MainMenu>());

		StartMenu();
		GlobalSettings settings = Object.FindObjectOfType<GlobalSettings>();
		Assert.NotNull(Object.FindObjectOfType<MainMenu>());
		Assert.True(PlayGameServices.isSignedIn());
		Player.Click("Tutorial");
		Assert.NotNull(Object.FindObjectOfType<GameLogic>());
		// The GlobalSettings found at the menu must outlive the switch to the game scene as the
		// very same object.
		Assert.Same(settings, Object.FindObjectOfType<GlobalSettings>());
	}

	[Fact]
	public void FirstRunStoresTheDefaultsAndALaterRunKeepsWhatWasStored() {
		StartMenu();
		// A first run stores Sound and Music on, BestScore and LevelsPlayed at zero, and a
		// tutorial time of 3.
		Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { "Sound", "Music", "BestScore", "LevelsPlayed" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(3f, PlayerPrefs.GetFloat("TutorialTime"));

		PlayerPrefs.SetInt("Sound", 0);
		PlayerPrefs.SetInt("BestScore", 42);
		// Booting again without DeleteAll is a later run, so stored values win: Sound reads off,
		// the best score 42, and Music keeps its stored 1.
		Player.Boot("Splash");
		Player.Run(0.1f);
		GlobalSettings settings = Object.FindObjectOfType<GlobalSettings>();
		Assert.False(settings.Sound);
		Assert.True(settings.Music);
		Assert.Equal(42, settings.BestScore);
	}

	[Fact]
	public void MainMenuFadesItsCoverShowsPlayAndLogsTheScreen() {
		string log = Log(StartMenu);
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		float alpha = menu.loadingPlaceholder.GetComponent<Image>().color.a;
		// After StartMenu's 1.1 seconds the cover is midway through fading, and one second later
		// it is switched off.
		Assert.InRange(alpha, 0.5f, 0.99f);
		Assert.True(menu.playBtn.activeSelf);
		Assert.Contains("Analytics: screen MainMenu", log);
		Player.Run(1);
		Assert.False(menu.loadingPlaceholder.activeSelf);
	}

	[Fact]
	public void PlayAndTutorialClickAndLoadTheGame() {
		StartMenu();
		Player.Click("Tutorial");
		Assert.NotNull(Object.FindObjectOfType<GameLogic>());
		Assert.True(Shows("Sound(Clone) ~ Click"));

		StartMenu();
		// Run(1) lets the cover finish fading before Play is pressed; pressing brings it back
		// opaque and hides Play, and 0.02 seconds later the game scene is loaded.
		Player.Run(1);
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		menu.playBtn.GetComponent<Button>().onClick.Invoke();
		Assert.True(menu.loadingPlaceholder.activeSelf);
		Assert.Equal(1f, menu.loadingPlaceholder.GetComponent<Image>().color.a);
		Assert.False(menu.playBtn.activeSelf);
		Player.Run(0.02f);
		Assert.NotNull(Object.FindObjectOfType<GameLogic>());
	}

	[Fact]
	public void RoundStartDealsTheBoardAndCountsDownWithTheClockHeld() {
		StartMenu();
		Player.Click("Tutorial");
		Player.Run(0.5f);
		GameLogic logic = Object.FindObjectOfType<GameLogic>();
		for (int column = 0; column < 5; column++) {
			Assert.Equal(10, Count(column));
			Assert.NotEqual(7, Bottom(column).Value);
			// Each column has a bottom marble other than 7 and exactly one 7 among its ten.
			Assert.Single(Beads, b => b.Type <= Bead.BeadType.Skeleton && b.Column == column && b.Value == 7);
		}
		Assert.Equal(5, Beads.Count(b => b.Type == Bead.BeadType.Normal));
		Assert.Equal(2, Beads.Count(b => b.Type == Bead.BeadType.Hint));
		Assert.Equal(2, Beads.Count(b => b.Type == Bead.BeadType.HintBackground));
		Assert.All(logic.shuffles, s => Assert.True(s.IsVisible && s.gameObject.activeSelf));

		// Each second shows the next count while the clock holds at 90; after Go! the countdown
		// stops and time starts to run.
		foreach (string text in new[] { "4", "3", "2", "1", "Go!" }) {
			Assert.Equal(text, logic.countDown.GetComponentInChildren<Text>().text);
			Assert.Equal(90f, logic.timer.RemainingTime);
			Player.Run(1);
		}
		Assert.False(logic.countDown.IsTriggered);
		Assert.True(logic.timer.RemainingTime < 90f);
	}

	[Fact]
	public void MakingSevenClearsTheMarblesDropsTheColumnsAndRefillsTheSlot() {
		StartRound();
		Bead first = Bottom(0), second = Bottom(1), hint = Slot(1), background = Slot(0), next = Named("bead 1-0");
		first.Value = 3;
		second.Value = 2;
		hint.Value = 2;
		// Clicking first twice deselects it; first and second make 3 + 2 = 5, short of 7, so
		// second stays selected; the hint's 2 brings it to 7 and clears all three.
		Click(first, first);
		Assert.False(first.GetComponent<Animator>().GetBool("Selected"));
		Click(first, second);
		Assert.True(second.GetComponent<Animator>().GetBool("Selected"));
		Click(hint);

		Assert.True(first == null && second == null && hint == null);
		// Columns 0 and 1 each lose one marble and column 2 keeps its ten.
		Assert.Equal(new[] { 9, 9, 10 }, new[] { Count(0), Count(1), Count(2) });
		Assert.Equal(Bead.BeadType.Normal, next.Type);
		// The background slot turns into the hint for slot 1 once the used hint is gone.
		Assert.Equal(Bead.BeadType.Hint, background.Type);
		Assert.Equal(1, background.Column);
		RectTransform rect = next.GetComponent<RectTransform>();
		// The new bottom marble starts above its resting place and slides down: after 0.2 seconds
		// offsetMin.y + offsetMax.y reaches 2 × -535 = -1070.
		Assert.True(rect.offsetMin.y + rect.offsetMax.y > 2 * -535);
		Player.Run(0.2f);
		Assert.Equal(2 * -535, rect.offsetMin.y + rect.offsetMax.y, 3);

		// Over 7 cancels the selection; a marble above the bottom one takes no click.
		Bead third = Bottom(2), fourth = Bottom(3), above = Named("bead 1-4");
		third.Value = 5;
		fourth.Value = 6;
		// 5 + 6 = 11 overshoots; Click still asserts that each of the three clicks was taken, and
		// column 2 keeps all ten marbles.
		Click(third, fourth, above);
		Assert.False(third.GetComponent<Animator>().GetBool("Selected") || fourth.GetComponent<Animator>().GetBool("Selected"));
		Assert.False(above.GetComponent<Animator>().GetBool("Selected"));
		Assert.Equal(10, Count(2));
	}

	[Fact]
	public void ScoreAddsTheMultiplierSevenAndClosedColumnBonuses() {
		GameLogic logic = StartRound();
		// Two plain marbles from different places give 7; Clickable(false) is looked up again for
		// the excluded column and returns the same marble, since nothing changed in between.
		Assert.Equal(7, Match(Clickable(false), Clickable(false, Clickable(false).Column)));
		Assert.True(Shows("\"+7\""));
		// Both the +7 popup and the scoreboard's first digit show the points; the popup is gone a
		// second later.
		Assert.True(Shows("Digit 0 \"7\""));
		Player.Run(1);
		Assert.False(Shows("Score Popup"));

		// A multiplier marble in the match adds 14 on top of the 7.
		Assert.Equal(7 + 14, Match(Clickable(true), Clickable(false, Clickable(true).Column)));
		// After that match a lone plain marble earns 7 + 14, and the one after it 7 + 28.
		Assert.Equal(7 + 14, Match(Clickable(false)));
		Assert.Equal(7 + 28, Match(Clickable(false)));

		// The last marble of a column closes it.
		int column = Enumerable.Range(0, 5).First(c => !Named("bead 9-" + c).IsMultiplier);
		while (Count(column) > 1)
			Match(Bottom(column));
		// Matching that last marble with one from another column closes the column and adds 14 to
		// the 7.
		Assert.Equal(7 + 14, Match(Bottom(column), Clickable(false, column)));

		// The scoreboard keeps four digits, lowest first: 12345 reads 2345 once the list is
		// reversed.
		logic.scoreboard.SetScore(12345);
		Assert.Equal("2345", string.Concat(logic.scoreboard.digits.Reverse().Select(d => d.text)));
	}

	[Fact]
	public void EmptyingAColumnDropsItsTotem() {
		GameLogic logic = StartRound();
		while (Count(2) > 0)
			Match(Bottom(2));
		// Only the totem of the emptied column is set Completed, and the totem sound plays.
		Assert.True(logic.totems.GetComponentsInChildren<Totem>()[2].GetComponent<Animator>().GetBool("Completed"));
		Assert.False(logic.totems.GetComponentsInChildren<Totem>()[1].GetComponent<Animator>().GetBool("Completed"));
		Assert.True(Shows("~ Totem"));
	}

	[Fact]
	public void EachShuffleButtonWorksOnceAndDealsTheDragonsMarblesAnew() {
		StartRound();
		// Taken before shuffling so that the old slots can be checked for removal afterwards.
		Bead[] slots = Beads.Where(b => b.Type >= Bead.BeadType.Hint).ToArray();
		Assert.True(Player.Click("Shuffle 3"));
		Assert.True(Shows("Flame 0a {Trigger}"));
		// Shuffle 3 leaves no 7 in column 3, so the only 7s left are the one in each of the other
		// four columns.
		Assert.DoesNotContain(Beads, b => b.Type <= Bead.BeadType.Skeleton && b.Column == 3 && b.Value == 7);
		Assert.Equal(4, Beads.Count(b => b.Value == 7));
		Player.Run(0.1f);
		Assert.True(Shows("Flame 1b {Trigger}"));
		Assert.All(slots, s => Assert.True(s != null));
		Player.Run(0.2f);
		// The old slots remain through the second flame and are gone by 0.3 seconds, replaced by
		// two new hints.
		Assert.All(slots, s => Assert.True(s == null));
		Assert.Equal(2, Beads.Count(b => b.Type == Bead.BeadType.Hint));
		Player.Run(0.3f);
		// A used button takes no more clicks, while the others still do.
		Assert.False(Player.Click("Shuffle 3"));
		Assert.True(Player.Click("Shuffle 4"));
	}

	[Fact]
	public void TutorialHintShowsAfterTheWaitPointsAtAMoveAndAMatchHidesIt() {
		GameLogic logic = StartRound();
		Animator hint = logic.hintText.GetComponent<Animator>();
		Text text = logic.hintText.GetComponentInChildren<Text>();
		SetAll(6);
		// bead 1-0 keeps its 1 through the match below, so a 6 + 1 move stays on the board for the
		// hint to point at.
		Named("bead 1-0").Value = 1;
		Assert.True(hint.GetBool("Show"));
		Match(Bottom(0), Bottom(1));
		Assert.False(hint.GetBool("Show"));
		// After a match the hint stays hidden for 2.9 seconds and shows again by 3.1.
		Player.Run(2.9f);
		Assert.False(hint.GetBool("Show"));
		Player.Run(0.2f);
		Assert.True(hint.GetBool("Show"));
		Assert.Equal("Click on the marbles to make 7\u0003\u0003", text.text);
		RectTransform pointer = logic.hintText.GetComponentsInChildren<Image>()[1].GetComponent<RectTransform>();
		float x = pointer.offsetMax.x;
		Player.Run(0.5f);
		// The pointer image moves while the hint shows.
		Assert.NotEqual(x, pointer.offsetMax.x);

		// The bottoms of columns 0 and 1 now hold 1 and 6, a match; with slot 1 set to 1, the next
		// hint names the dragon's marbles.
		Click(Bottom(0), Bottom(1));
		Slot(1).Value = 1;
		Player.Run(3.1f);
		Assert.Equal("Use the dragon's marbles too", text.text);

		Click(Slot(1), Bottom(2));
		// With every marble at 6 no sum makes 7, so the hint turns to shuffling and the first
		// shuffle button's hint animation is set.
		SetAll(6);
		Player.Run(3.1f);
		Assert.Equal("Shuffle the dragon's marbles", text.text);
		Assert.True(logic.shuffles[0].GetComponent<Animator>().GetBool("ShowHint"));

		// A canvas between 10:16 and 2:3 places the shuffle buttons between their heights at those ratios.
		RectTransform canvas = logic.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		canvas.offsetMin = new Vector2(0, 0);
		// 640 by 1000 is a ratio of 0.64, inside that range, and places the first button at 90.
		canvas.offsetMax = new Vector2(640, 1000);
		Assert.Equal(90f, logic.shuffles[0].GetYPosition());
	}

	[Fact]
	public void ClockShowsWholeSecondsFillsTheDialAndWarnsNearTheEnd() {
		GameLogic logic = StartRound();
		Player.Run(30);
		float left = logic.timer.RemainingTime;
		// Between 59.8 and 60 seconds left the clock shows 60, so the shown whole second is never
		// cut down to 59.
		Assert.InRange(left, 59.8f, 60f);
		Assert.True(Shows("Time \"60\""));
		// The dial fills with the elapsed share, so 59.9 seconds left gives (90 - 59.9) / 90 ≈
		// 0.334.
		Assert.Equal((90 - left) / 90, logic.timer.GetComponentInChildren<Image>().fillAmount, 3);
		// At 10.2 seconds left there is no warning; at 9.8 seconds the warning sound plays.
		Player.Run(left - 10.2f);
		Assert.False(Shows("~ TimeDanger"));
		Player.Run(0.4f);
		Assert.True(Shows("~ TimeDanger"));
	}

	[Fact]
	public void TimeUpShowsTheReasonThenDropsTheTotemsAndOpensTheDialog() {
		GameLogic logic = StartRound();
		// One match before time runs out, so the stored best score below is not zero.
		Match(Bottom(0));
		string log = Log(() => Player.Run(90));
		Assert.Equal("Time's up", logic.gameOverReason.GetComponentInChildren<Text>().text);
		Assert.True(logic.gameOverReason.IsTriggered);
		Assert.Contains("User Logged in", log);
		// The round's end stores the best score, counts the level played and sets the tutorial
		// time to 5.7.
		Assert.Equal(logic.GameScore, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelsPlayed"));
		Assert.Equal(5.7f, PlayerPrefs.GetFloat("TutorialTime"), 3);

		// 5.5 seconds later every totem has dropped and the end dialog shows the final score.
		Player.Run(5.5f);
		Assert.All(logic.totems.GetComponentsInChildren<Animator>(), a => Assert.True(a.GetBool("Completed")));
		Assert.True(Shows("Final Score \"" + logic.GameScore + "\""));
		Assert.True(Shows("Game Over \"Game Over\""));
		Assert.True(Shows("End Dialog {Show}"));
	}

	[Fact]
	public void RoundEndsWonWithTheTimeBonusOrWithNoMovesOnceTheShufflesAreUsed() {
		GameLogic logic = StartRound();
		// Each column is emptied while it still slides from the match before.
		for (int i = 0; i < 10; i++) {
			// Ten passes of these matches clear all of columns 0 to 3, two columns per match, and
			// all but the last marble of column 4, matched alone nine times.
			Match(Bottom(0), Bottom(1));
			Match(Bottom(2), Bottom(3));
			if (i < 9)
				Match(Bottom(4));
		}
		Bead last = Bottom(4);
		last.Value = 7;
		// The win adds 7 for every remaining second, rounded up: 40.3 seconds left gives 7 × 41 =
		// 287.
		last.GetComponent<Button>().onClick.Invoke();
		int score = logic.GameScore;
		Player.Run(0.02f);
		Assert.Equal("You Won!", logic.gameOverReason.GetComponentInChildren<Text>().text);
		Assert.Equal(score + 7 * (int)System.Math.Ceiling(logic.timer.RemainingTime), logic.GameScore);

		// StartRound creates a new GameLogic, so it is looked up again below rather than through
		// logic.
		StartRound();
		for (int i = 0; i < 5; i++)
			Player.Click("Shuffle " + i);
		Player.Run(0.6f);
		SetAll(6);
		Player.Run(0.02f);
		Assert.Equal("No moves", Object.FindObjectOfType<GameLogic>().gameOverReason.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void ClicksAreIgnoredDuringTheCountdownAndAfterTheRoundEnds() {
		StartMenu();
		Player.Click("Tutorial");
		// One second in, the countdown is still running; Click still reports each click as taken,
		// but no marble goes and no points are scored.
		Player.Run(1);
		GameLogic logic = Object.FindObjectOfType<GameLogic>();
		Match(Bottom(0), Bottom(1));
		Assert.Equal(10, Count(0));
		// 100 seconds end the round, after which clicks again change nothing.
		Player.Run(100);
		Match(Bottom(2), Bottom(3));
		Assert.Equal(10, Count(2));
		Assert.Equal(0, logic.GameScore);
	}

	[Fact]
	public void RestartDealsANewBoardRaisesTheTotemsAndCountsDownAgain() {
		GameLogic logic = StartRound();
		// 96 seconds cover the 90-second clock and the 5.5-second end animation, so the end
		// dialog's Restart can be clicked.
		Player.Run(96);
		Bead old = Bottom(0);
		Assert.True(Player.Click("Restart"));
		Assert.True(old == null);
		// 54 is 50 column marbles plus the dragon's four slots.
		Assert.Equal(54, Beads.Length);
		Assert.All(logic.totems.GetComponentsInChildren<Animator>(), a => Assert.False(a.GetBool("Completed")));
		Assert.False(logic.timer.overlay.activeSelf);
		Assert.False(Shows("Game Over \"Game Over\""));
		Assert.Equal(90f, logic.timer.RemainingTime);
		Assert.True(logic.countDown.IsTriggered);
		Player.Run(5.1f);
		Assert.True(logic.timer.RemainingTime < 90f);
	}

	[Fact]
	public void SettingsMenuTogglesSoundAndMusicAndOffersTheLeaderboardOrExit() {
		StartMenu();
		GlobalSettings settings = Object.FindObjectOfType<GlobalSettings>();
		// The same Settings button opens the panel and closes it again.
		Player.Click("Settings");
		Assert.True(Shows("Settings Panel {Show}"));
		Player.Click("Settings");
		Assert.False(Shows("Settings Panel {Show}"));

		Player.Click("Sound");
		Assert.False(settings.Sound);
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		// Switching sound off swaps the button's sprites for their OFF variants.
		Assert.Equal("btn_Sound_OFF_hi", SettingsButton("Sound").spriteState.highlightedSprite.name);
		Player.Click("Music");
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Assert.Equal("btn_Music_OFF_dwn", SettingsButton("Music").spriteState.pressedSprite.name);
		// Music shows as muted while off and plays again once switched back on.
		Assert.True(Shows("Music ~ Background Music (muted)"));
		Player.Click("Music");
		Assert.True(Shows("Music ~ Background Music\n"));

		settings.BestScore = 99;
		// Leaderboard logs a line with the placeholder id; from the menu Exit takes no click.
		Assert.Contains("YOUR_LEADERBOARD_ID: ", Log(() => Player.Click("Leaderboard")));
		Assert.False(Player.Click("Exit"));
		Player.Click("Tutorial");
		Player.Run(0.1f);
		// In the game it is the other way round, and Exit returns to the main menu.
		Assert.False(Player.Click("Leaderboard"));
		Assert.True(Player.Click("Exit"));
		Assert.NotNull(Object.FindObjectOfType<MainMenu>());
	}

	[Fact]
	public void EachSoundPlaysOnItsOwnPlayerUntilItEndsAndNoneWithSoundOff() {
		StartMenu();
		Player.Click("Settings");
		Player.Click("Settings");
		// Each click gets its own Sound(Clone) player, so two clicks show two; split pieces minus
		// one counts the occurrences.
		Assert.Equal(2, Player.Show().Split("Sound(Clone) ~ Click").Length - 1);
		Player.Run(0.5f);
		// Both are gone half a second later.
		Assert.False(Shows("Sound(Clone)"));
		Player.Click("Sound");
		Player.Click("Settings");
		// With sound off, a click starts no player.
		Assert.False(Shows("Sound(Clone)"));
		Player.Run(200);
		// Background music still plays after 200 seconds.
		Assert.True(Shows("Music ~ Background Music"));
	}

	[Fact]
	public void MenuPanelHidesAndShowsAndTheGameSwitchesOnItsObjects() {
		StartMenu();
		Player.Click("HideMenu");
		// A hidden menu panel takes no Tutorial click until it is shown again.
		Assert.False(Player.Click("Tutorial"));
		Player.Click("ShowMenu");
		Assert.True(Player.Click("Tutorial"));
		Assert.True(Object.FindObjectOfType<GameLogic>().totems.activeSelf);
	}

	[Fact]
	public void LevelSetsTheTutorialWaitClampedAtLevelTen() {
		StartMenu();
		GlobalSettings settings = Object.FindObjectOfType<GlobalSettings>();
		settings.Level = 4;
		// Level 4 gives a wait of 13.8 seconds; level 12 gives the same 30 as level 10, while
		// Level itself keeps 12.
		Assert.Equal(13.8f, settings.TutorialWaitTime, 3);
		settings.Level = 12;
		Assert.Equal(30f, settings.TutorialWaitTime);
		Assert.Equal(12, settings.Level);
	}
}
