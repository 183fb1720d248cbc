/*
 * Scales the attached audio source's volume by PlayerPrefsM.sound, applies it again whenever that
 * value changes, and plays the clip on start if autoplay is set.
 */
using UnityEngine;

public class SfxController : MonoBehaviour {
	
	public AudioClip sfx;
	public bool autoplay = false;
	private int prevsndvol;
	private float defsnd;
	
	// Use this for initialization
	void Start () {
		if(audio != null) {
			prevsndvol = PlayerPrefsM.sound;
			// The volume set in the editor is kept, so each rescale starts from it rather than
			// from the last scaled result.
			defsnd = audio.volume;
			audio.volume = defsnd * PlayerPrefsM.sound;
			PlayerPrefsM.sound = prevsndvol;
			audio.clip = sfx;
			if(autoplay) {
				audio.Play();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(audio != null && prevsndvol != PlayerPrefsM.sound) {
			prevsndvol = PlayerPrefsM.sound;
			audio.volume = defsnd * PlayerPrefsM.sound;
			PlayerPrefsM.sound = prevsndvol;
		}
	}
}
