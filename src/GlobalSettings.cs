using UnityEngine;
using GooglePlayGames;

public class GlobalSettings : MonoBehaviour {
	// Sound sample
	public GameObject seedSound;

	// private vars
	public enum SoundType{Select, Deselect, Match, Seven, Rolling, Shuffle, Totem, RemoveBead, Score, TimeDanger, Click, TapDown}
	private const int MinTimeTutorial = 3;
	private const int MaxTimeTutorial = 30;
	private const int MaxLevelTutorial = 10;

	private bool _sound = false;
	private bool _music = false;
	private bool _isTutorial = true;

	// sounds
	public AudioClip[] clips;
	public AudioClip backgroundMusic;
	private Sound musicPlayer;			// the music player

	private bool forceInit = false;			// Forcer la re-initialisation

	void Awake() {
		string init = PlayerPrefs.GetString("Initialized");

		// Defaults are written only on first run, when there is no "Initialized" key, or when
		// forceInit is set. Later runs keep the stored values.
		if(forceInit || init.Length == 0) {
			// Initialize the global settings
			PlayerPrefs.SetInt("Sound", 1);
			PlayerPrefs.SetInt("Music", 1);
			PlayerPrefs.SetInt("BestScore", 0);
			PlayerPrefs.SetInt("LevelsPlayed", 0);
			// Starts at the minimum wait, which matches level 0.
			PlayerPrefs.SetFloat("TutorialTime", MinTimeTutorial);
			PlayerPrefs.SetString("Initialized", "true");
			PlayerPrefs.Save ();
			Debug.Log("Initializd storage: " + PlayerPrefs.GetFloat("TutorialTime"));
		}

		// for prowess, the tutorial is for now true
		_isTutorial = true;

		// Authentication failed: Sign Out from Play Service to avoid Play Service Internal Error
		GPGManager.authenticationFailedEvent += (string error) => {
			PlayGameServices.signOut();
		};

		// authenticate with the Play Games Services.
		PlayGameServices.authenticate();

		// Survives scene loads. The music player is a child of this object, so it survives too.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () {
		// the default setting on startup
		Sound = PlayerPrefs.GetInt("Sound")==1;
		// Assigning Music also starts or mutes the background track.
		Music = PlayerPrefs.GetInt("Music")==1;
	}
	
	
	// Accessors
	public bool IsTutorial {
		get{ return _isTutorial; }
	}
	
	// Le temps d'attente est déterminé par le niveau
	public float TutorialWaitTime {
		get{ return PlayerPrefs.GetFloat ("TutorialTime"); }
	}
	
	public int BestScore {
		get { return PlayerPrefs.GetInt("BestScore");}
		set {
			PlayerPrefs.SetInt("BestScore", value);
			PlayerPrefs.Save ();
			// The score is always saved locally but reaches the leaderboard only when signed in.
			if(PlayGameServices.isSignedIn()) {
				Debug.Log("********************** User Logged in");
				PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", value);
			} else {
				Debug.Log("********************** User not Logged in");
			}
		}
	}
	
	public int Level {
		get { return PlayerPrefs.GetInt("LevelsPlayed");}
		set {
			// Levels are clamped to 0..10 and mapped linearly onto 3..30 seconds. Level 4 gives 3
			// + 27*0.4 = 13.8 s, and anything above 10 stays at 30. LevelsPlayed itself is stored
			// unclamped.
			float levelFraction = Mathf.Clamp( value, 0, MaxLevelTutorial ) / (float)MaxLevelTutorial;
			float waitTime = Mathf.Lerp( MinTimeTutorial,
			                   		 MaxTimeTutorial,  
			                   		 levelFraction );
			PlayerPrefs.SetFloat("TutorialTime", waitTime);
			PlayerPrefs.SetInt("LevelsPlayed", value);
			PlayerPrefs.Save ();
		}
	}

	public bool Music {
		get{ return _music; }
		set {
			_music = value;
			PlayerPrefs.SetInt("Music", value ? 1 : 0);
			PlayerPrefs.Save ();
			if(_music)
				PlayMusic();
			else
				StopMusic();
		}
	}
	
	public bool Sound {
		get{ return _sound; }
		// Only new effects are blocked. Effects already playing finish.
		set {
			_sound = value; 
			PlayerPrefs.SetInt("Sound", value ? 1 : 0);
			PlayerPrefs.Save ();			
		}
	}

	// Play the background music
	public void PlayMusic() {
		if(Music==true && backgroundMusic!=null && seedSound!=null) {
			// Created once and then reused. Muting leaves the track playing, so unmuting resumes
			// wherever it is.
			if(musicPlayer==null) {
				// copie du son
				GameObject s = Instantiate(seedSound) as GameObject;
				s.transform.parent = transform;
				s.name = "Music";
				musicPlayer = s.GetComponent<Sound>();
				musicPlayer.PlayMusic(backgroundMusic);
				musicPlayer.player.volume = 0.25f;
			}
			else {
				musicPlayer.UnmuteMusic();
			}
		}
	}

	// Stop the background music
	public void StopMusic() {
		if(musicPlayer!=null)
			musicPlayer.MuteMusic();
	}

	// Play specific sound
	public void PlaySound(SoundType sound) {
		if(Sound==false || seedSound==null) 
			return;

		int clipIndex = (int)sound;
		// Clips are indexed by SoundType order. A short array or an empty slot just plays nothing.
		if(clipIndex>=clips.Length || clips[clipIndex]==null)
			return;
		// Each effect gets its own copy, which destroys itself once the clip ends.
		GameObject s = Instantiate(seedSound) as GameObject;
		s.transform.parent = transform;
		s.GetComponent<Sound>().Play(clips[clipIndex]);
	}
}
