/*
 * Turns on every object listed in activeObjects when the component wakes.
 */
using UnityEngine;

public class ActivateObjects : MonoBehaviour {

	public GameObject[] activeObjects;

	void Awake () {
		foreach (GameObject o in activeObjects) {
			o.SetActive(true);
		}
	}

	void Update () {
	}
}
