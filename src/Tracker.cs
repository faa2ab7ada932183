using UnityEngine;

public class Tracker : MonoBehaviour {
	public GoogleAnalyticsV3 googleAnalytics;

	void Start () {
		// Logs this GameObject's name, so renaming the object changes the reported screen.
		googleAnalytics.LogScreen(gameObject.name);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
