/*
 * Done destroys the parent object, taking this object with it.
 */
using UnityEngine;

public class ScoreAnimation : MonoBehaviour {

	public void Done() {
		Destroy (gameObject.transform.parent.gameObject);
	}
}
