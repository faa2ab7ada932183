/*
 * Shows a game-over reason for five seconds while the timer is paused. When the time runs out, it
 * hides the message and has the timer drop the end-of-game totems.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverReason : CountDown
{
	
	// Update is called once per frame
	void Update () {
		if (!started)
			return;
		
		time -= Time.deltaTime;
		
		if (time <= 0)
		{
			Hide();
		}
	}

	public void Show(string reason)
	{
		GetComponentInChildren<Text> ().text = reason;
		GetComponent<Animator> ().SetBool ("Start", true);
		started = true;
		time = 5f;
		timer.Pause ();
	}

	public override void Hide()
	{
		GetComponent<Animator> ().SetBool ("Start", false);
		started = false;
		timer.DropEndOfGame ();
	}
}
