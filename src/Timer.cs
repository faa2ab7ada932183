/*
 * Runs a 90-second game clock that starts paused and counts down only after Resume. Each frame it
 * redraws its number texts, dial fill and animator time until time reaches zero. DropEndOfGame
 * drops every Totem, plays a sound, shows the overlay and pauses, at most once per Reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	private const float InitialTime = 90;

	// The tick image
	private Image clockDial;
	private Text[] clockText;

	// Remaining time
	private float time;
	private bool isPaused;
	private bool triggered;
	private Time startedTime;

	private GlobalSettings settings;

	public GameObject totems, overlay;

	public bool IsTriggered 
	{
		get { return triggered; }
	}

	public bool IsPaused 
	{
		get { return isPaused; }
	}

	public float RemainingTime
	{
		get { return time; }
	}

	void Awake () {
		settings = FindObjectOfType<GlobalSettings> ();
		isPaused = true;

		// Get all the components for setting time and progress
		clockText = GetComponentsInChildren<Text> ();
		// clockDial is the Image at or above the first Text, so the clock needs at least one Text
		// child.
		clockDial = clockText[0].gameObject.GetComponentInParent<Image> ();
	}

	public void Start()
	{

		Reset ();
	}

	void Update () {
		// Nothing to do once time is up
		if (IsUp())
			return;

		if (!isPaused)
			time -= Time.deltaTime;

		// progress rises from 0 to 1 as time falls; for example, 45 seconds left gives a fill of
		// 0.5.
		var progress = (InitialTime - time) / InitialTime;

		foreach (var text in clockText) {
			// Ceil shows 0.2 seconds as 1.
			text.text = ((int)Mathf.Ceil(time)) + string.Empty;
		}
		clockDial.fillAmount = progress;

		gameObject.GetComponentInChildren<Animator> ().SetInteger ("time", (int)(Mathf.Ceil (time)));
	}

	public bool IsUp()
	{
		return time <= 0;
	}
	
	public void Reset() 
	{
		time = InitialTime;
		clockDial.fillAmount = 0;

		gameObject.GetComponentInChildren<Animator> ().SetInteger ("time", 0);

		triggered = false;
	}

	public void Pause()
	{
		isPaused = true;
	}

	public void Resume()
	{
		isPaused = false;
	}

	public void DropEndOfGame()
	{
		// triggered blocks a second drop until Reset clears it.
		if (triggered) return;

		Totem[] fallingObjects = totems.GetComponentsInChildren<Totem>();

		foreach (Totem fallingObject in fallingObjects)
		{
			fallingObject.Drop();
		}

		settings.PlaySound(GlobalSettings.SoundType.Totem);

		overlay.SetActive(true);
		Pause ();
		triggered = true;
	}

	public void TimeDanger() 
	{
		if (!isPaused)
			settings.PlaySound (GlobalSettings.SoundType.TimeDanger);
	}
}
