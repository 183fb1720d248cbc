using UnityEngine;

public class MusicController : MonoBehaviour {
	public AudioClip music = null;	// Set for music audia clip group
	private float defvol;

	// Use this for initialization
	void Start () {
		if (audio != null) {
			defvol = audio.volume;
			SwitchMusic(music);
			Update ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Restarts only if a clip is already assigned, and then plays music, the clip SwitchMusic
		// set last.
		if (PlayerPrefsM.music > 0 && !audio.isPlaying && audio.clip != null) {
			audio.clip = music;
			audio.Play();
			audio.volume = defvol;
		} else if (PlayerPrefsM.music == 0 && audio.isPlaying) {
			audio.Stop();
			audio.volume = 0;
		}
	}

	public void SwitchMusic(AudioClip n) {
		if (audio.clip != n) {
			if (n == null)
			audio.Stop();
			audio.clip = n;
			music = n;
			if (PlayerPrefsM.music != 0 && audio.clip != null)
				audio.Play();
		}
	}
}
