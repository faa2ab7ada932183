using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the main menu scene only when load is set.
/// </summary>
public class Loader : MonoBehaviour {

	public bool load;

	IEnumerator LoadMainMenu () {
		// The coroutine ends when the scene finishes loading.
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		yield return async;
	}

	public void StartLoading () {
		if (load) StartCoroutine(LoadMainMenu());
	}
}
