/*
 * Runs a five-second on-screen countdown that keeps the linked Timer reset and paused, then hides
 * itself and resumes the Timer; nothing counts until Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour {

	// Private vars
	protected bool started = false;
	protected float time = 0.0f;
	// Other objects
	public Timer timer;

	// Properties
	public bool IsTriggered {
		get{ return started; }
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(!started)
			return;
		time -= Time.deltaTime;
		if(time<=0) {
			Hide();
		}
		else if(time<=1.0f) {
			// In the last second the digits give way to "Go!"; before that the whole seconds show,
			// so a time of 3.7 displays 3.
			GetComponentInChildren<Text>().text = "Go!";
		}
		else
			GetComponentInChildren<Text>().text = ((int)time)+string.Empty;
	}

	public virtual void Hide ()
	{
		GetComponent<Animator>().SetBool("Start", false);
		started = false;
		timer.Resume ();
	}

	public void Show () {
		GetComponent<Animator>().SetBool("Start", true);
		started = true;
		time = 5.0f;
		timer.Reset ();
		timer.Pause();
	}
}
