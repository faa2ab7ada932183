using UnityEngine;

public class Flame : MonoBehaviour {

	// linked-list
	// the tail flame must appear after the head flame
	public Flame tailFlame;

	public void TriggerFlame() {
		GetComponentInChildren<Animator>().SetBool("Trigger", true);
	}

	/// <summary>
	/// Starts only the next flame. The chain stops where tailFlame is null.
	/// </summary>
	public void TriggerTail() {
		if(tailFlame!=null)
			tailFlame.TriggerFlame ();
	}

	public void Done() {
		GetComponentInChildren<Animator>().SetBool("Trigger", false);
	}
}
