// Stand-in for the Google Analytics plug-in: screen views are logged to the console.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {

	public void LogScreen(string title) {
		Debug.Log("Analytics: screen " + title);
	}
}
