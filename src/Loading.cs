/*
 * Fades a full-screen image over each scene and loads the next one. State 0 runs the timer from 1
 * down to 0 to reveal the scene. State 1 runs it back up to 1 and then loads target_scene. Because
 * speed_factor is 2, each fade lasts about half a second. OnGUI uses the same timer for the
 * image's alpha and lowers the music as the image covers the screen. The static members let any
 * script start a load or check whether a fade is running.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	public Texture2D image;
	
	public static int state;
	static float timer;
	public static bool fading;
	
	static string target_scene;
	
	static float str_vol;

	// Use this for initialization
	void Start () {
		// Each scene starts fully covered, with timer 1 and state 0, and fades in. Clearing
		// target_scene lets the load calls work again.
		timer = 1;
		state = 0;
		if (Camera.main.audio != null) {
			// The camera's starting volume is kept so OnGUI can scale it by (1 - timer).
			str_vol = Camera.main.audio.volume;
		}

        fading = true;
        target_scene = null;

        // Every level's code and star limits are stored once, before any scene reads a level.
        if (!PlayerPrefs.HasKey("forest_level_1_code")) StarManager.SetStarRanges();
        StarManager.GetAllStarnum();
    }

    // Update is called once per frame
    void Update () {
		
		float speed_factor = 2;
	
		switch (state) {
		case 0:
			timer -= Time.deltaTime * speed_factor;
			fading = true;
		break;
		case 1:
			timer += Time.deltaTime * speed_factor;
			fading = true;
			if (timer>1) {
                // Before leaving a scene that is not a game scene, its name is saved as
                // prev_scene. A campaign jump into a game scene records the matching adventures
                // scene instead, so "game_screen_forest" stores "adventures_forest".
                if (Application.loadedLevelName != PlayerPrefs.GetString("prev_scene", string.Empty))
                {
                    if (Application.loadedLevelName.Contains("game_screen") == false)
                    {
                        if ((SaveGame.GetGameMode() == Board.GAME_MODE_CAMPAIGN) && target_scene.Contains("game_screen"))
                        {
                            string fake_prev = target_scene.Replace("game_screen", "adventures");
                            PlayerPrefs.SetString("prev_scene", fake_prev);
                            PlayerPrefs.Save();
                        }
                        else
                        {
                            PlayerPrefs.SetString("prev_scene", Application.loadedLevelName);
                            PlayerPrefs.Save();
                        }
                    }
                }

                Application.LoadLevel(target_scene);
			}
			break;
		}
		
		if (timer<0) {
			timer = 0;
			fading = false;
		}
		if (timer>1) {
			timer = 1;
			fading = false;
		}		
	}
	
	
	public static void LoadScene_static(string target) {
        // Only the first request after a scene starts counts, so repeated button presses during a
        // fade can't change the target.
        if (target_scene != null) return;
        
        target_scene = target;
        state = 1;
	}

	public void LoadScene(string target) {
        if (target_scene != null) return;

        target_scene = target;
        state = 1;
	}
	
	void OnGUI()
	{		
		// A depth of -1000 draws this GUI above the others. The matrix scales a fixed 1920-wide
		// layout to the screen.
		GUI.depth = -1000;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0),Quaternion.identity, new Vector3(GUIH.getScale(), GUIH.getScale(), 1));
		
		if (Camera.main.audio != null)
		{
			Camera.main.audio.volume = (1 - timer) * str_vol;
		}

		if (timer > 0)
		{
		 	 GUI.color = new Color(1, 1, 1, timer);
			 GUI.DrawTexture(GUIH.ARect(-1f, -1f, 1921f, 1441f, GUIH.ALIGN_CENTER), image);
		}
	}
}
