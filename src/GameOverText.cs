using UnityEngine;

/// <summary>
/// Holds an empty loading hook that does nothing.
/// </summary>
public class GameOverText : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartLoading() {
	}
}
