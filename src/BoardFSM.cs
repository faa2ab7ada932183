using UnityEngine;

/// <summary>
/// The menu's visibility is just mainMenuDummy's active flag, so it must be assigned.
/// </summary>
public class BoardFSM : MonoBehaviour {
	public GameObject mainMenuDummy;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// Méthodes publiques
	public void HideMenu() {
		mainMenuDummy.SetActive(false);
	}
	
	public void ShowMenu() {
		mainMenuDummy.SetActive(true);
	}
}
