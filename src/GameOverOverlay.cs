/*
 * Shows the end-of-game dialog by writing GameLogic's score into the dialog's Text, activating the
 * text object and setting the Animator's Show flag.
 */
using UnityEngine;

public class GameOverOverlay : MonoBehaviour {

	public GameObject text;
	public GameObject dlg;
	public GameLogic gameLogic;

	void Start () {

	}
	
	void Update () {
	
	}

	public void TriggerGameOver(){
		dlg.GetComponentInChildren<UnityEngine.UI.Text>().text = gameLogic.GameScore.ToString();
		text.SetActive (true);
		dlg.GetComponent<Animator> ().SetBool ("Show", true);
	}
}
