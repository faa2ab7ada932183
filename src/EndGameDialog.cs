using UnityEngine;
using UnityEngine.UI;

public class EndGameDialog : MonoBehaviour {

	public GameObject overlay;
	public Timer timer;
	public GameObject totems;
	public GameObject gameOverText;
	public GameLogic gameLogic;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	// called when the button is pushed
	public void Restart() {
		gameLogic.settings.PlaySound(GlobalSettings.SoundType.Click);
		gameLogic.Start ();
		// Inactive Totem children are not found, so they are not raised.
		Totem[] childNodes = totems.GetComponentsInChildren<Totem>();
		foreach(Totem t in childNodes) {
			t.Raise();
		}
		// Hide the overlay
		this.gameObject.GetComponent<Animator>().SetBool("Show", false);
		overlay.SetActive(false);
		// Hide the game over sign
		gameOverText.GetComponent<RectTransform>().localScale = Vector3.zero;
		gameOverText.SetActive(false);
		// Reset the timer
		timer.Reset ();
	}
}
