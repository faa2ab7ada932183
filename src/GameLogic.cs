/*
 * Runs a make-seven marble puzzle on five columns of marbles plus a row of four hint marbles,
 * where the player selects marbles whose values must add up to exactly 7. ProcessClick collects
 * selections in moveQueue and scores a finished 7 with GetScore. It then removes each marble
 * through MoveColumnDown or MoveHints, which start short timed slides that FixedUpdate advances.
 * FixedUpdate waits until no slide is running before it checks for a cleared board, no possible 7
 * (IsGameOver) or an expired timer, then shows the result, saves the best score and raises the
 * level. IsGameOver also picks the tutorial hint type, and RetrieveMovePosition fills the pointer
 * stops that UpdateHintPositions walks through.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
	/// <summary>
	/// Which tutorial hint IsGameOver last found: a 7 from the bottom marbles alone, one that also
	/// needs hint slots 1 and 2, or only a shuffle. None hides the hint in ShowHint and resets its
	/// wait timer.
	/// </summary>
	private enum HintType
	{
		None,
		SimpleMove,
		HintMove,
		ShuffleMove
	}

	/// <summary>
	/// Marbles in click order; CheckMove sums their values, and the queue is emptied once the sum
	/// reaches or passes 7.
	/// </summary>
	private List<Bead> moveQueue;

	/// <summary>
	/// Round totals, reset in Start; GetScore raises them and uses them as exponents, so each later
	/// seven or closed column earns twice the previous bonus.
	/// </summary>
	private int sevensCleared;
	private int columnsClosed;
	public int GameScore { get { return gameScore; } }
	private int gameScore;

	/// <summary>
	/// Per column: whether its marbles are still sliding down one row, and the Time.time at which
	/// that slide began.
	/// </summary>
	private bool[] needsAnimation = new bool[5];
	private float[] animationParams = new float[5];
	/// <summary>
	/// Per hint slot: slide direction (+1 rightward, -1 leftward, 0 idle) and the slide's start
	/// time.
	/// </summary>
	private int[] hintsAnimation = new int[4];
	private float[] hintsAnimationParams = new float[4];

	/// <summary>
	/// While true, IsGameOver reports no game over, so the hint rebuild in ShufflePostAnimation can
	/// finish first.
	/// </summary>
	private bool shuffleInProcess;
	private bool isHintShown;
	private float lastMoveTime;
	/// <summary>
	/// Seconds without a match before the tutorial hint appears; replaced in Start by
	/// settings.TutorialWaitTime.
	/// </summary>
	private float waitingTimeForHint = 3.0f;

	private HintType hintType;

	/// <summary>
	/// Canvas points the tutorial pointer visits in turn; filled by IsGameOver and
	/// RetrieveMovePosition, cleared by ShowHint(None).
	/// </summary>
	private List<Vector2> tutorialStopPositions;
	private int tutorialCurrentStep;
	private float tutorialCurrentTime;

	public GlobalSettings settings;
	private bool showTutorial = true;

	private static readonly int multiplierThreshold = 20;

	private static readonly int[] columnsPositions = new int[] { -528, -264, 0, 264, 528 };
	/// <summary>
	/// Row centres from the bottom up; Awake overwrites entries from index 2, so only the first two
	/// keep these values.
	/// </summary>
	private static readonly int[] rowsPositions = new int[]{-535, -305, -107, 17, 139, 263, 390, 513, 642, 761};
	/// <summary>
	/// Six slide positions for four hint slots: slot i rests at index i + 1, while indices 0 and 5
	/// are where new hint marbles appear before sliding in.
	/// </summary>
	private static readonly Vector2[] hintPositions = new Vector2[]
	{
		new Vector2(-594.0f, -223 -2*350), new Vector2(-370, -159-2*350), new Vector2(-119, -138-2*350),
		new Vector2(130, -138-2*350), new Vector2(379, -159-2*350), new Vector2(594, -223-2*350)
	};

	/// <summary>
	/// Each entry is a way to make 7 as (value, count) pairs, e.g. (1, 3), (2, 2) means three 1s
	/// and two 2s. IsPossibleMove returns the first entry that fits, so this order decides which
	/// move the tutorial shows.
	/// </summary>
	private static readonly IList<KeyValuePair<int, int>>[] solutions =
	{
	    new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 7) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 5), new KeyValuePair<int, int>(2, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 4), new KeyValuePair<int, int>(3, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 3), new KeyValuePair<int, int>(2, 2) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 3), new KeyValuePair<int, int>(4, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 2), new KeyValuePair<int, int>(2, 1), new KeyValuePair<int, int>(3, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 2), new KeyValuePair<int, int>(5, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 1), new KeyValuePair<int, int>(2, 3) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 1), new KeyValuePair<int, int>(2, 1), new KeyValuePair<int, int>(4, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 1), new KeyValuePair<int, int>(3, 2) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 1), new KeyValuePair<int, int>(6, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(2, 2), new KeyValuePair<int, int>(3, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(2, 1), new KeyValuePair<int, int>(5, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(3, 1), new KeyValuePair<int, int>(4, 1) },
		new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(7, 1) },
	};

	public GameObject beadSeed;
	public GameObject totems;
	public Shuffle[] shuffles;
	public Flame[] flames;
	public Score scoreboard;
	public GameObject scoreSeed;
	public Timer timer;
	public GameObject hintText;
	public CountDown countDown;
	public GameOverReason gameOverReason;

	/// <summary>
	/// Per column, marbles from the bottom up; index 0 is the only Normal one, and removing it
	/// shifts the rest down.
	/// </summary>
	private List<GameObject>[] beads = new List<GameObject>[5];
	/// <summary>
	/// Only slots 1 and 2 are Hint type and can join a move; slots 0 and 3 are HintBackground
	/// marbles that refill them.
	/// </summary>
	private GameObject[] hints = new GameObject[4];

	private Vector2 beadSize = new Vector2(301.0f, 300.0f);

	/// <summary>
	/// Builds the column lists, measures the seed marble and respaces rows 2..9 from row 1 using a
	/// spacing that depends on the canvas aspect ratio. For example, a spacing of 120 gives row 2 =
	/// -305 + 120 = -185 and row 3 = -65. Row 1 is never overwritten, so repeating this on the
	/// shared static array gives the same rows for the same canvas.
	/// </summary>
	private void Awake()
	{
		moveQueue = new List<Bead>();
		for (int i = 0; i < beads.Length; ++i)
			beads[i] = new List<GameObject>();

		RectTransform beadRect = beadSeed.GetComponent<RectTransform>();
		beadSize = beadRect.offsetMax - beadRect.offsetMin;

		float stepSeparation = GetStepSeparation();
		for (int i = 2; i < rowsPositions.Length; i++) {
			rowsPositions[i] = (int)(rowsPositions[i - 1] + stepSeparation);
		}

		settings = (GlobalSettings)FindObjectOfType(typeof(GlobalSettings));
		if (settings != null) {
			showTutorial = settings.IsTutorial;
		}
	}

	/// <summary>
	/// Resets a round: old marbles are destroyed, animations, counters and the tutorial are
	/// cleared, a new board and hint row are built, and the countdown is shown with the timer
	/// paused. The loop also restarts shuffles[0..4], so that array needs at least five entries.
	/// </summary>
	public void Start ()
	{
		Bead[] existingBeads = gameObject.GetComponentsInChildren<Bead>();
		foreach (Bead existingBead in existingBeads)
			Destroy(existingBead.gameObject);

		for (int i = 0; i < needsAnimation.Length; i++) {
			needsAnimation[i] = false;
			animationParams[i] = 0.0f;

			shuffles[i].Start();
			beads[i].Clear();
		}
		lastMoveTime = Time.time;

		waitingTimeForHint = settings.TutorialWaitTime;

		tutorialStopPositions = new List<Vector2>();
		for (int i = 0; i < hintsAnimation.Length; i++) {
			hintsAnimation[i] = 0;
			hintsAnimationParams[i] = 0.0f;
		}

		hintType = HintType.None;
		ShowHint(hintType);

		sevensCleared = 0;
		columnsClosed = 0;
		gameScore = 0;
		moveQueue.Clear();
		GenerateBoard();
		GenerateHints();

		countDown.Show();
		timer.Pause();
	}

	private void FixedUpdate ()
	{
		// &= does not short-circuit, so hint slides keep advancing while column slides run; anim
		// is true only when both are idle.
		bool anim = true;
		anim &= UpdateAnimations();
		anim &= UpdateHintsAnimations();

		UpdateScore();

		// End checks wait for every slide to finish. IsGameOver runs only when the board is not
		// clear, and it refreshes hintType and the pointer stops each step.
		if (anim && (IsLevelClear() || IsGameOver() || timer.IsUp()))
		{
			// The IsTriggered flags stop the result, best score and level increase from repeating
			// on later steps.
			if (!gameOverReason.IsTriggered && !timer.IsTriggered) {
				hintType = HintType.None;
				ShowHint(hintType);

				if (IsLevelClear()) {

					gameOverReason.Show("You Won!");
					// Win bonus is 7 per started second left: 12.3 s rounds up to 13, giving +91.
					gameScore += 7 * (int)Mathf.Ceil(timer.RemainingTime);
					UpdateScore();

				}
				else {
					gameOverReason.Show(timer.IsUp() ? "Time's up" : "No moves");
				}

				if (GameScore > settings.BestScore) {
					settings.BestScore = GameScore;
				}

				// The level rises whether the round was won or lost.
				settings.Level++;
			}
		}
		else {
			// The hint appears only after waitingTimeForHint seconds since lastMoveTime, which
			// ShowHint(None) resets.
			if (!timer.IsPaused && showTutorial && !isHintShown && Time.time - lastMoveTime > waitingTimeForHint) {
				ShowHint(hintType);
			}

			if(!timer.IsPaused && showTutorial && isHintShown) {
				UpdateHintPositions();
			}
		}
	}

	/// <summary>
	/// Builds each column from the top row down, inserting at 0 so index 0 ends up as row 0. Then
	/// one marble in rows 1..9 of each column becomes a 7; Random.Range excludes Count, and index 0
	/// is never picked, so no 7 starts clickable.
	/// </summary>
	public void GenerateBoard()
	{
		for (int column = 0; column < beads.Length; ++column) {
			List<GameObject> currentColumn = beads[column];
			currentColumn.Clear();
			for (int row = rowsPositions.Length - 1; row >= 0; --row) {
				GameObject bead = (GameObject)Instantiate(beadSeed);
				bead.transform.parent = transform;
				bead.name = "bead " + row + "-" + column;
				currentColumn.Insert(0, bead);

				Bead beadObj = bead.GetComponent<Bead>();
				// Only row 0 starts as Normal, the rows above it as Skeleton. MoveColumnDown turns the
				// new bottom marble Normal once the one below it is removed. Values are drawn from 1..6
				// (the upper bound is exclusive), and about 20% of marbles are multipliers.
				beadObj.SetUp(this, GetPosition(row, column), Random.Range (1, 7), column, row == 0 ? Bead.BeadType.Normal : Bead.BeadType.Skeleton, Random.Range (0, 100) < multiplierThreshold, beadSize);
			}

			int sevenIndex = Random.Range(1, currentColumn.Count);
			Bead sevenBead = currentColumn[sevenIndex].GetComponent<Bead>();
			sevenBead.Value = 7;
		}
	}

	/// <summary>
	/// Creates slots 0 and 1 at the left spawn point and slots 2 and 3 at the right one.
	/// MoveHints(1) and MoveHints(2) then fill slots 1 and 2 from their outer neighbours and spawn
	/// new outer marbles, so the row starts with the same slide-in as after a move.
	/// </summary>
	public void GenerateHints()
	{
		for (int i = 0; i < hints.Length; ++i) {
			hints[i] = GetHintBead(i, i < 2 ? hintPositions[0] : hintPositions[hintPositions.Length - 1]);
		}

		for (int i = 1; i < hints.Length - 1; ++i) {
			MoveHints(i);
		}
	}

	/// <summary>
	/// Removes a column's bottom marble; the column must be non-empty on entry. If the column is
	/// now empty its totem drops and no slide starts. Otherwise the new bottom marble becomes
	/// Normal and the column slides down for 0.2 s from now.
	/// </summary>
	public void MoveColumnDown (int column)
	{
		beads[column][0].GetComponent<Bead>().Destroy();
		beads[column].RemoveAt(0);

		if (beads[column].Count == 0) {
			Totem[] totemList = totems.GetComponentsInChildren<Totem>();
			totemList[column].Drop();
			settings.PlaySound(GlobalSettings.SoundType.Totem);
			needsAnimation[column] = false;
		}
		else {
			settings.PlaySound(GlobalSettings.SoundType.Rolling);

			beads[column][0].GetComponent<Bead>().UpdateType(Bead.BeadType.Normal);
			needsAnimation[column] = true;
			animationParams[column] = Time.time;
		}
	}

	/// <summary>
	/// Refills a used hint slot from its outer neighbour; only slots 1 and 2 have one. For slot 1
	/// the direction is +1: slot 0 moves in, sliding from position 1 to 2, and a new slot 0 slides
	/// from position 0 to 1. For slot 2 the direction is -1 and slot 3 feeds it from the right.
	/// </summary>
	public void MoveHints(int column)
	{
		int moveDirection = 1;
		if (column >= 2)
			moveDirection = -1;

		int hintColumn = column - moveDirection;
		hints[column].GetComponent<Bead>().Destroy();
		hints[column] = hints[hintColumn];
		hints[hintColumn] = GetHintBead(hintColumn, hintPositions[hintColumn + 1 - moveDirection]);

		// The marble taken from slot 0 or 3 was HintBackground; it now takes its new column and
		// becomes a clickable Hint.
		Bead hintBead = hints[column].GetComponent<Bead>();
		hintBead.UpdateColumn(column);
		hintBead.UpdateType(Bead.BeadType.Hint);

		hintsAnimation[column] = moveDirection;
		hintsAnimationParams[column] = Time.time;

		hintsAnimation[hintColumn] = moveDirection;
		hintsAnimationParams[hintColumn] = Time.time;
	}

	/// <summary>
	/// Below 7 the selection waits for more clicks; above 7 every selected marble is reset and
	/// nothing is scored; at exactly 7 the move is scored and its marbles are removed.
	/// </summary>
	public void ProcessClick (Bead bead)
	{
		if (countDown.IsTriggered || gameOverReason.IsTriggered || timer.IsTriggered) {
			return;
		}

		moveQueue.Add(bead);

		int moveResult = CheckMove();
		if (moveResult == 7) {
			settings.PlaySound(GlobalSettings.SoundType.Match);

			if (showTutorial) {
				hintType = HintType.None;
				ShowHint(hintType);
			}

			// GetScore must run before any removal, since it detects a closed column by that
			// column still holding exactly one marble.
			int score = GetScore(moveQueue);
			SpawnScore(bead, score, moveQueue.Count == 1);

			gameScore += score;

			// A Normal marble removes its column's bottom marble and a Hint marble refills its
			// slot; other types are only marked done.
			while (moveQueue.Count != 0)
			{
				Bead queuedBead = moveQueue[0];

				if (queuedBead.Type == Bead.BeadType.Normal) {
					MoveColumnDown(queuedBead.Column);
				}

				if (queuedBead.Type == Bead.BeadType.Hint) {
					MoveHints(queuedBead.Column);
				}

				queuedBead.PlayRemoveSound(settings.Sound);
				queuedBead.Done();
				moveQueue.RemoveAt(0);
			}
			moveQueue.Clear();
		}
		else if (moveResult > 7) {
			foreach (Bead queuedBead in moveQueue) {
				queuedBead.Reset();
			}
			moveQueue.Clear();
		}
	}

	/// <summary>
	/// Drops a deselected marble from the queue so it no longer counts toward the sum; ignored once
	/// the countdown, result or timer has triggered.
	/// </summary>
	public void RemoveSelection(Bead bead)
	{
		if (countDown.IsTriggered || gameOverReason.IsTriggered || timer.IsTriggered) {
			return;
		}

		moveQueue.Remove(bead);
	}

	/// <summary>
	/// Starts a hint reroll: flags the shuffle so IsGameOver cannot end the game meanwhile, turns
	/// any 7 in the given column into a random 1..6, and leaves the hint rebuild to
	/// ShufflePostAnimation.
	/// </summary>
	public void ShuffleHints(int column)
	{
		if (countDown.IsTriggered || gameOverReason.IsTriggered || timer.IsTriggered) {
			return;
		}

		shuffleInProcess = true;

		for (int i = 0; i < flames.Length; ++i)
			flames[i].TriggerFlame();

		if (beads[column].Count > 0) {
			foreach (GameObject bead in beads[column]) {
				Bead beadComp = bead.GetComponent<Bead>();

				if (beadComp.Value == 7) {
					beadComp.Value = Random.Range(1, 7);
					beadComp.Unselected();
				}
			}
		}

		settings.PlaySound(GlobalSettings.SoundType.Shuffle);

		// The coroutine is started by name, so renaming ShufflePostAnimation breaks this call
		// without a compile error.
		StartCoroutine("ShufflePostAnimation");
	}

	/// <summary>
	/// After 0.3 s, destroys all hint marbles, builds a new hint row, resets the tutorial hint and
	/// clears shuffleInProcess.
	/// </summary>
	public IEnumerator ShufflePostAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		Bead[] allBeads = gameObject.GetComponentsInChildren<Bead>();
		foreach (Bead hint in allBeads) {
			if (hint.Type == Bead.BeadType.Hint || hint.Type == Bead.BeadType.HintBackground) {
				Destroy(hint.gameObject);
			}
		}
		GenerateHints();
		if (showTutorial) {
			hintType = HintType.None;
			ShowHint(hintType);
		}
		shuffleInProcess = false;
	}

	/// <summary>
	/// Moves each marble of a sliding column from row r + 1 to row r over 0.2 s with smoothstep
	/// easing, keeping its current x. Example: 0.1 s in, t = 0.5 and smoothstep gives 0.5, so the
	/// marble is halfway. Returns true only when no column is sliding.
	/// </summary>
	private bool UpdateAnimations()
	{
		for (int c = 0; c < needsAnimation.Length; c++) {
			if (!needsAnimation[c])
				continue;

			for (int r = 0; r < beads[c].Count; r++) {

				RectTransform rect = beads[c][r].GetComponent<RectTransform>();
				Vector2 topRight = rect.offsetMax - beadSize / 2.0f;
				float ratio = GetSmoothedInterpolationStep(Mathf.Clamp01(GetInterpolationStep(animationParams[c], animationParams[c] + 0.2f, Time.time)));

				float newY = rowsPositions[r + 1] * (1.0f - ratio) + rowsPositions[r] * ratio;
				Bead bead = beads[c][r].GetComponent<Bead>();
				bead.UpdatePosition(new Vector2(topRight.x, newY), beadSize);

				if (ratio >= 1.0f) {
					needsAnimation[c] = false;
				}	
			}
		}

		for (int i = 0; i < needsAnimation.Length; ++i) {
			if (needsAnimation[i])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Slides each moving hint from position c - direction + 1 to c + 1 over 0.2 s: slot 1 moving
	/// right goes from 1 to 2, slot 2 moving left from 4 to 3. Returns true only when no hint slot
	/// is moving.
	/// </summary>
	private bool UpdateHintsAnimations()
	{
		for (int c = 0; c < hints.Length; c++) {
			if (hintsAnimation[c] == 0)
				continue;

			Vector2 start = hintPositions[c - hintsAnimation[c] + 1];
			Vector2 finish = hintPositions[c + 1];
			float t = Mathf.Clamp01(GetInterpolationStep(hintsAnimationParams[c], hintsAnimationParams[c] + 0.2f, Time.time));
			float ratio = GetSmoothedInterpolationStep(t);

			Bead hintBead = hints[c].GetComponent<Bead>();
			hintBead.UpdatePosition(Vector2.Lerp(start, finish, ratio), beadSize);

			if (ratio >= 1.0f) {
				hintsAnimation[c] = 0;
			}
		}

		for (int i = 0; i < hints.Length; ++i) {
			if (hintsAnimation[i] != 0)
				return false;
		}

		return true;
	}

	public void UpdateScore ()
	{
		scoreboard.SetScore(gameScore);
	}

	/// <summary>
	/// Creates a hint marble valued 1..6 at the given point; slots 1 and 2 become Hint, the others
	/// HintBackground.
	/// </summary>
	private GameObject GetHintBead(int column, Vector2 position)
	{
		GameObject bead = (GameObject)Instantiate(beadSeed);
		bead.transform.parent = transform;
		bead.name = "bead " + column;

		Bead beadObj = bead.GetComponent<Bead>();

		beadObj.SetUp(this, position, Random.Range(1, 7), column, column >= 1 && column <= 2 ? Bead.BeadType.Hint : Bead.BeadType.HintBackground, Random.Range(0, 100) < multiplierThreshold, beadSize);

		return bead;
	}

	/// <summary>
	/// Sum of the queued values; 0 when the queue is empty.
	/// </summary>
	public int CheckMove()
	{
		int score = 0;
		foreach (Bead b in moveQueue)
			score += b.Value;

		return score;
	}

	/// <summary>
	/// Shows a "+score" popup the size of a marble over the clicked one: at the bottom row of its
	/// column for a Normal marble, otherwise at its hint position.
	/// </summary>
	public void SpawnScore(Bead bead, int score, bool isSeven)
	{
		GameObject scoreObject = (GameObject)Instantiate(scoreSeed);
		scoreObject.transform.parent = transform;
		scoreObject.transform.localScale = Vector3.one;

		Text txt = scoreObject.GetComponentInChildren<Text>();
		txt.text = "+" + score;

		int column = bead.Column;
		float row = bead.Type == Bead.BeadType.Normal ? rowsPositions[0] : hintPositions[column + 1].y;
		float x = bead.Type == Bead.BeadType.Normal ? columnsPositions[column] : hintPositions[column + 1].x;

		RectTransform rt = scoreObject.GetComponent<RectTransform>();
		rt.offsetMin = new Vector2(x - beadSize.x / 2, row - beadSize.y / 2);
		rt.offsetMax = new Vector2(x + beadSize.x / 2, row + beadSize.y / 2);

		Animator anim = scoreObject.GetComponentInChildren<Animator>();
		anim.SetBool("Start", true);

		settings.PlaySound(GlobalSettings.SoundType.Score);
	}

	private bool IsLevelClear()
	{
		for (int i = 0; i < beads.Length; i++)
			if (beads[i].Count > 0) {
				return false;
			}

		return true;
	}

	/// <summary>
	/// Returns false while a 7 can still be made, checking the bottom marbles alone, then those
	/// plus hint slots 1 and 2, then any visible shuffle, and sets hintType for the case found.
	/// Example: bottoms 3, 4, 1, 1, 6 give two 1s and one each of 3, 4 and 6; the first fitting
	/// entry is (1, 1), (6, 1).
	/// </summary>
	private bool IsGameOver()
	{
		if (shuffleInProcess)
			return false;

		// Indexed by marble value 1..7; index 0 stays unused.
		int[] frequencies = new int[8];

		for (int c = 0; c < beads.Length; c++) {
			if (beads[c].Count > 0)
				frequencies[beads[c][0].GetComponent<Bead>().Value]++;
		}

		int indexSolution = IsPossibleMove(frequencies);
		if (indexSolution != -1) {
			RetrieveMovePosition(indexSolution, false);

			hintType = HintType.SimpleMove;
			return false;
		}

		// Hint values are added on top of the bottom-marble counts, so a mixed solution can be
		// found.
		for (int h = 1; h <= 2; h++) {
			frequencies[hints[h].GetComponent<Bead>().Value]++;
		}

		indexSolution = IsPossibleMove(frequencies);
		if (indexSolution != -1) {
			RetrieveMovePosition(indexSolution, true);

			hintType = HintType.HintMove;
			return false;
		}

		foreach (Shuffle shuffle in shuffles) {
			if (shuffle.IsVisible) {
				hintType = HintType.ShuffleMove;

				RectTransform shuffleRect = shuffle.gameObject.GetComponent<RectTransform>();
				Vector2 shuffleSize = shuffleRect.offsetMax - shuffleRect.offsetMin;

				RectTransform hintTextPosition = hintText.GetComponent<RectTransform>();
				Vector2 hintTextSize = hintTextPosition.offsetMax - hintTextPosition.offsetMin;

				float hintTextCentreY = hintTextPosition.offsetMax.y - hintTextSize.y/2;
				// A single pointer stop beside the shuffle, added only while the list is empty.
				float stopY = - hintTextCentreY + shuffle.GetYPosition() - 169.0f - 161.1f;
				if (tutorialStopPositions.Count == 0)
					tutorialStopPositions.Add(new Vector2(shuffleRect.offsetMax.x - shuffleSize.x/2, stopY));

				shuffle.ShowHint();
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the index of the first solutions entry whose every (value, count) is covered by
	/// frequencies, or -1 if none is.
	/// </summary>
	private int IsPossibleMove(int[] frequencies)
	{
		int index = 0;
		foreach (IList<KeyValuePair<int, int>> solution in solutions) {
			bool valid = true;
			foreach (KeyValuePair<int, int> keyValue in solution) {
				valid &= keyValue.Value <= frequencies[keyValue.Key];
			}

			if (valid)
				return index;

			index++;
		}
		return -1;
	}

	/// <summary>
	/// Picks concrete marbles for a solution and queues a pointer stop over each, in solution order
	/// rather than column order. For each (value, count) it scans columns left to right, taking
	/// unused bottom marbles of that value until the count is used up and skipping any that would
	/// push the total past 7; with useExtras it does the same over hint slots 1 and 2. It returns
	/// at once unless the tutorial is on and hintType is still None, so stops are built once per
	/// hint cycle.
	/// </summary>
	private void RetrieveMovePosition(int solutionIndex, bool useExtras)
	{
		if (!showTutorial || hintType != HintType.None) {
			return;
		}

		bool[] wasUsed = new bool[beads.Length];
		bool[] hintWasUsed = new bool[hints.Length];
		int currentMove = 0;

		int[] frequencies = new int[8];
		foreach (KeyValuePair<int, int> keyValue in solutions[solutionIndex]) {
			frequencies[keyValue.Key] = keyValue.Value;
		}

		RectTransform hintTextPosition = hintText.GetComponent<RectTransform>();
		Vector2 hintTextSize = hintTextPosition.offsetMax - hintTextPosition.offsetMin;
		float hintTextCentreY = hintTextPosition.offsetMax.y - hintTextSize.y/2;

		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransform canvasRect = canvas.GetComponent<RectTransform>();
		Vector2 canvasSize = canvasRect.offsetMax - canvasRect.offsetMin;
		// Offsets that place pointer stops relative to the hint text centre and the canvas height.
		float screenPosition = -(canvasSize.y/2 + hintTextCentreY);
		float difference = canvasSize.y / 2 - 1365.0f;

		foreach (KeyValuePair<int, int> keyValue in solutions[solutionIndex]) {
			for (int column = 0; column < beads.Length; column++) {
				if (beads[column].Count == 0 || wasUsed[column])
					continue;

				Bead beadComp = beads[column][0].GetComponent<Bead>();

				if (frequencies[keyValue.Key] == 0 || keyValue.Key != beadComp.Value || beadComp.Value + currentMove > 7)
					continue;

				wasUsed[column] = true;
				
				// Each stop sits a quarter of a marble below the centre of the column's bottom
				// row.
				tutorialStopPositions.Add(new Vector2(columnsPositions[column], screenPosition - difference + rowsPositions[0] - beadSize.y*0.25f));

				currentMove += beadComp.Value;
				frequencies[keyValue.Key]--;
			}
		}

		if (useExtras) {
			foreach (KeyValuePair<int, int> keyValue in solutions[solutionIndex]) {
				for (int i = 1; i <= 2; i++) {
					if (hintWasUsed[i])
						continue;

					Bead beadComp = hints[i].GetComponent<Bead>();

					if (frequencies[keyValue.Key] == 0 || keyValue.Key != beadComp.Value || beadComp.Value + currentMove > 7)
						continue;

					hintWasUsed[i] = true;
					tutorialStopPositions.Add(hintPositions[i + 1] + new Vector2(0, screenPosition - difference - beadSize.y*0.25f));
					
					currentMove += beadComp.Value;
					frequencies[keyValue.Key]--;
				}
			}
		}
	}

	/// <summary>
	/// Base 7, plus 7·2^m for m multipliers in the move, plus 7·2^sevensCleared if the move holds a
	/// 7, plus 7·2^columnsClosed if it empties a column; the counters are raised before use.
	/// Example: the first 7 of the round, a multiplier, scores 7 + 14 + 14 = 35.
	/// </summary>
	private int GetScore(List<Bead> moves)
	{
		int multiplierCount = 0;
		int score = 0;
		bool columnCleared = false;
		bool sevenCleared = false;

		foreach (Bead b in moves) {
			if (b.IsMultiplier) 
				multiplierCount++;

			if (b.Value == 7) {
				sevensCleared++;
				sevenCleared = true;
			}

			if (b.Type == Bead.BeadType.Normal && beads[b.Column].Count == 1) {
				columnsClosed++;
				columnCleared = true;
			}
		}

		score = 7;
		if (multiplierCount != 0)
			score += (int)(7 * Mathf.Pow(2, multiplierCount));

		if (sevenCleared)
			score += (int)(7 * Mathf.Pow(2, sevensCleared));

		if (columnCleared)
			score += (int)(7 * Mathf.Pow(2, columnsClosed));

		return score;
	}

	/// <summary>
	/// Sets the hint text for a found move type and shows it; None hides it and restarts the idle
	/// timer and the pointer tour. Callers set hintType to None before passing it, so IsGameOver
	/// can pick a fresh hint.
	/// </summary>
	private void ShowHint (HintType type) {
		isHintShown = true;

		Text hintTextContent = hintText.GetComponentInChildren<Text>();
		if (type == HintType.SimpleMove) {
			hintTextContent.text = "Click on the marbles to make 7\u0003\u0003";
		}
		else if (type == HintType.HintMove) {
			hintTextContent.text = "Use the dragon's marbles too";
		}
		else if (type == HintType.ShuffleMove) {
			hintTextContent.text = "Shuffle the dragon's marbles";
		}
		else {
			isHintShown = false;
			lastMoveTime = Time.time;

			tutorialStopPositions.Clear();
			tutorialCurrentStep = 0;
			tutorialCurrentTime = Time.time;
		}
		
		Animator anim = hintText.GetComponent<Animator>();
		anim.SetBool("Show", isHintShown);
	}

	/// <summary>
	/// Moves the pointer image, the second Image found under hintText, from the current stop to the
	/// next, wrapping to the first, over 1 s with smoothstep, and sets its Click flag on arrival.
	/// With one stop, start and finish are the same point. It holds there until ResumeHintAnimation
	/// advances the step.
	/// </summary>
	private void UpdateHintPositions()
	{
		if (tutorialCurrentStep >= tutorialStopPositions.Count)
			return;

		float t = Mathf.Clamp01(GetInterpolationStep(tutorialCurrentTime, tutorialCurrentTime + 1.0f, Time.time));
		float ratio = GetSmoothedInterpolationStep(t);

		Vector2 start = tutorialStopPositions[tutorialCurrentStep];
		Vector2 finish = tutorialStopPositions[(tutorialCurrentStep + 1) % tutorialStopPositions.Count];
		Vector2 point = Vector2.Lerp(start, finish, ratio);

		Image image = hintText.GetComponentsInChildren<Image>()[1];
		RectTransform imageRect = image.gameObject.GetComponent<RectTransform>();
		imageRect.offsetMax = new Vector2(point.x + 192, point.y + 64);
		imageRect.offsetMin = new Vector2(imageRect.offsetMax.x - 256, imageRect.offsetMax.y - 256);

		if (ratio >= 1.0f) {
			Animator anim = image.GetComponent<Animator>();
			anim.SetBool("Click", true);
		}
	}

	/// <summary>
	/// Advances to the next stop, wrapping around, and restarts the 1 s timer; does nothing when
	/// there are no stops.
	/// </summary>
	public void ResumeHintAnimation()
	{
		if (tutorialStopPositions.Count == 0)
			return;

		tutorialCurrentStep = (tutorialCurrentStep+1) % tutorialStopPositions.Count;
		tutorialCurrentTime = Time.time;
	}

	private Vector2 GetPosition(int row, int column)
	{
		return new Vector2(columnsPositions[column], rowsPositions[row]);
	}

	/// <summary>
	/// Linear position of x between a and b: 0 at a, 1 at b, not clamped.
	/// </summary>
	private float GetInterpolationStep(float a, float b, float x)
	{
		return (x - a) / (b - a);
	}

	private float GetSmoothedInterpolationStep(float t) 
	{
		return t * t * (3.0f - 2.0f * t); // smoothstep
	}

	/// <summary>
	/// Row spacing from the canvas aspect ratio, taken as width × 100 / height and truncated to an
	/// int. Inside one of three bands bounded by Shuffle's ASPECT_RATIO constants, spacing is
	/// interpolated across the band (142 to 120, 120 to 107, 107 to 92 as the ratio rises); outside
	/// every band contTransition stays 1 and 142 is returned. Example: halfway through the
	/// 120-to-107 band gives 113.5.
	/// </summary>
	private float GetStepSeparation()
	{
		Canvas canvas = gameObject.GetComponentInParent<Canvas>();
		RectTransform rectTransform = canvas.gameObject.GetComponent<RectTransform>();
		Vector2 size = rectTransform.offsetMax - rectTransform.offsetMin;
		int ratio = (int)(size.x * 100.0f / size.y);

		float contTransition = 1.0f;
		float minSep = 92.0f;
		float maxSep = 142.0f;
		if (ratio >= Shuffle.ASPECT_RATIO_2_3 && ratio <= Shuffle.ASPECT_RATIO_3_4) {
			contTransition = GetInterpolationStep(Shuffle.ASPECT_RATIO_2_3, Shuffle.ASPECT_RATIO_3_4, ratio);
			minSep = 107.0f;
			maxSep = 92.0f;
		}
		else if (ratio > Shuffle.ASPECT_RATIO_10_16 && ratio < Shuffle.ASPECT_RATIO_2_3) {
			contTransition = GetInterpolationStep(Shuffle.ASPECT_RATIO_10_16, Shuffle.ASPECT_RATIO_2_3, ratio);
			minSep = 120.0f;
			maxSep = 107.0f;
		}
		else if (ratio > Shuffle.ASPECT_RATIO_9_16 && ratio <= Shuffle.ASPECT_RATIO_10_16) {
			contTransition = GetInterpolationStep(Shuffle.ASPECT_RATIO_9_16, Shuffle.ASPECT_RATIO_10_16, ratio);
			minSep = 142.0f;
			maxSep = 120.0f;
		}
		return minSep*(1.0f - contTransition) + contTransition*maxSep;
	}
}
