/*
 * StartLoading loads the MainMenu scene asynchronously through a coroutine, but only when load is
 * true.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {

	public bool load;

	IEnumerator LoadMainMenu () {
		yield return Application.LoadLevelAsync("MainMenu");
	}

	public void StartLoading () {
		if (load) StartCoroutine(LoadMainMenu());
	}
}
