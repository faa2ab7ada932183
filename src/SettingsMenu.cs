/*
 * Drives a settings panel whose child buttons are matched by name. Start shows Leaderboard only in
 * the main menu and Exit only in game, and syncs the Sound and Music buttons with GlobalSettings.
 * Each toggle flips its setting, plays a click, then updates that button's animator On flag and
 * its highlighted and pressed sprites. ToggleMenu flips open and pushes it to every child
 * animator's Show flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

	public enum Type { MAIN_MENU, IN_GAME }

	public GameObject settingsMenu;
	public Type type;

	private bool open;
	private Button[] buttons;
	private GlobalSettings settings;

	void Awake()
	{
		settings = FindObjectOfType<GlobalSettings> ();
	}

	// Use this for initialization
	void Start () {
		// buttons is cached here, so the toggle methods rely on Start having run. Buttons already
		// inactive at this point are not collected by GetComponentsInChildren.
		buttons = settingsMenu.GetComponentsInChildren<Button> ();
		foreach (Button button in buttons)
		{
			if (button.gameObject.name.Equals ("Leaderboard"))
				button.gameObject.SetActive(type == Type.MAIN_MENU);
			else if (button.gameObject.name.Equals ("Exit"))
				button.gameObject.SetActive(type == Type.IN_GAME);
			else if (button.gameObject.name.Equals ("Sound"))
			{
				button.gameObject.GetComponent<Animator>().SetBool("On", settings.Sound);		
				SwapImagesSound(button);
			}
			else if (button.gameObject.name.Equals ("Music"))
			{
				button.gameObject.GetComponent<Animator>().SetBool("On", settings.Music);
				SwapImagesMusic(button);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ToggleMenu()
	{
		settings.PlaySound (GlobalSettings.SoundType.Click);
		// open starts false, so the first call shows the menu.
		open = !open;
		Animator[] animators = settingsMenu.GetComponentsInChildren<Animator> ();
		foreach (Animator animator in animators)
		{
			animator.SetBool("Show", open);
		}
	}

	public void OpenLeaderboard()
	{
		settings.PlaySound (GlobalSettings.SoundType.Click);
		// When the user is not signed in, the click still sounds but nothing opens.
		if (PlayGameServices.isSignedIn ()) {			
			Debug.Log ("********************** User Logged in");
			PlayGameServices.showLeaderboards ();
		}
	}

	public void Exit()
	{
		settings.PlaySound (GlobalSettings.SoundType.Click);
		Application.LoadLevel ("MainMenu");
	}

	public void ToggleSoundFX()
	{
		// The setting is flipped first, so the sprites chosen below match the new value.
		settings.Sound = !settings.Sound;
		settings.PlaySound (GlobalSettings.SoundType.Click);

		foreach (Button button in buttons)
			if (button.gameObject.name.Equals ("Sound"))
		{
			button.gameObject.GetComponent<Animator>().SetBool("On", settings.Sound);		
			SwapImagesSound(button);
		}
	}
	
	public void ToggleMusic()
	{
		settings.Music = !settings.Music;
		settings.PlaySound (GlobalSettings.SoundType.Click);

		foreach (Button button in buttons)
			if (button.gameObject.name.Equals ("Music"))
		{
			button.gameObject.GetComponent<Animator>().SetBool("On", settings.Music);		
			SwapImagesMusic(button);
		}
	}

	private void SwapImagesMusic(Button btn)
	{
		SpriteState ss = btn.spriteState;
		// Sprites are loaded by name from a Resources folder, and only the highlighted and pressed
		// states change with the setting.
		ss.highlightedSprite = Resources.Load<Sprite> (settings.Music ? "btn_Music_hi" : "btn_Music_OFF_hi");
		ss.pressedSprite = Resources.Load<Sprite> (settings.Music ? "btn_Music_dwn" : "btn_Music_OFF_dwn");
		btn.spriteState = ss;
	}

	private void SwapImagesSound(Button btn)
	{
		SpriteState ss = btn.spriteState;
		ss.highlightedSprite = Resources.Load<Sprite> (settings.Sound ? "btn_Sound_hi" : "btn_Sound_OFF_hi");
		ss.pressedSprite = Resources.Load<Sprite> (settings.Sound ? "btn_Sound_dwn" : "btn_Sound_OFF_dwn");
		btn.spriteState = ss;
	}
}
