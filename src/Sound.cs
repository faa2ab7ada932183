using UnityEngine;

public class Sound : MonoBehaviour {

	public AudioSource player;
	private bool playStarted = false;

	void Update () {
		if(player==null)
			return;
		// Only Play sets playStarted, so the looping music object stays alive.
		if(!playStarted)
			return;
		// if we are playing music, no auto-destroy
		if(!player.isPlaying) {
			Destroy(gameObject);
		}
	}
	
	// Play a clip: no loop
	public void Play(AudioClip clip) {
		if(player==null || clip==null) 
			return;
		player.clip = clip;
		player.Play();
		playStarted = true;
	}

	// Play music: loop
	public void PlayMusic(AudioClip clip) {
		if(player==null || clip==null) 
			return;
		player.clip = clip;
		player.loop = true;
		player.Play();
	}
	
	// Mute the background music
	public void MuteMusic() {
		// There is no null check here, so player must be assigned.
		player.mute = true;
	}

	// unmute the background sound
	public void UnmuteMusic() {
		player.mute = false;
	}

}
