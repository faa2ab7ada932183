/*
 * When gameLogic is set, Done clears the Click flag and resumes hint animation.
 */
using UnityEngine;

public class Hint : MonoBehaviour {

	public GameLogic gameLogic;

	public void Done() {
		if (gameLogic != null)
		{
			GetComponent<Animator>().SetBool("Click", false);
			gameLogic.ResumeHintAnimation();
		}
	}
}
