/*
 * Runs the main menu. The loading placeholder fades out on start, and the play and tutorial
 * buttons play a click and then load the Game scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	// Play button
	public GameObject loadingPlaceholder, playBtn;

	private GlobalSettings settings;

	void Awake()
	{
		settings = FindObjectOfType<GlobalSettings> ();
	}

	// Use this for initialization
	void Start () {
		StartCoroutine( Fade(loadingPlaceholder,1.0F) );
		playBtn.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator Fade(GameObject obj, float aFadeOutTime) {
		float t = 0;
		while (t < 1) {
			yield return new WaitForEndOfFrame();
			// Clamping stops t at 1. With aFadeOutTime 1.0 at 60 fps, t rises about 0.017 per
			// frame, so alpha reaches 0 in about a second.
			t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
			Image img = obj.GetComponentInChildren<Image> ();
			Color c = img.color;
			img.color = new Color(c.r, c.g, c.b, 1 - t);
		}
		obj.SetActive (false);
	}

	public void StartGame()
	{
		settings.PlaySound (GlobalSettings.SoundType.Click);
		loadingPlaceholder.SetActive (true);
		// Fade left alpha at 0, so it is restored to fully opaque.
		Image img = loadingPlaceholder.GetComponentInChildren<Image>();
		Color c = img.color;
		img.color = new Color(c.r, c.g, c.b, 1.0f);
		playBtn.SetActive (false);
		Application.LoadLevelAsync ("Game");
	}

	public void StartTutorial()
	{
		settings.PlaySound (GlobalSettings.SoundType.Click);
		Application.LoadLevel ("Game");
	}
}
