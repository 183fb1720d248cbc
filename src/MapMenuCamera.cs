/*
 * Moves the map camera between worlds by playing animation clips. A clip played forward moves one
 * world right, and the same clip played reversed moves back left. levelpos is the world on screen,
 * shared statically with MapMenu and Play. camerapos is the clip last used. Arrows are ignored
 * while a clip plays or after Play. Once Play is called, Update zooms in and loads the world's
 * game scene after Loading's fade ends.
 */
using UnityEngine;

public class MapMenuCamera : MonoBehaviour {

    public AnimationClip[] anims;
    /// <summary>
    /// This is the clip that was played last. Its speed sign shows whether the camera arrived by
    /// moving right (1) or left (-1).
    /// </summary>
    private int camerapos;

    [HideInInspector]
    public static int levelpos;
    bool play;

    public void ArrowLeft()
    {
        if (play) return;

        if (animation.isPlaying == false)
        {
            levelpos--;
            // Wraps levelpos around the clip count. With 3 clips, moving left from 0 gives (-1 +
            // 3) % 3 = 2.
            levelpos = (levelpos + anims.Length) % anims.Length;

            string anim = anims[camerapos].name;
            // If the last move was already leftward, this resets that clip and steps back one
            // clip. If the last move was rightward, the same clip is reversed, which returns the
            // camera to where that clip started.
            if (animation[anim].speed == -1) {
                animation[anims[camerapos].name].speed = 1;
                camerapos -= 1;
            }

            if (camerapos < 0)
                camerapos = anims.Length - 1;

            anim = anims[camerapos].name;
            // Starting at the clip's end with speed -1 plays it backwards.
            animation[anim].time = animation[anim].length;
            animation[anim].speed = -1;
            animation.Play(anim);
        }
    }

    public void ArrowRight()
    {
        if (play) return;

        if (animation.isPlaying == false)
        {
            levelpos++;
            levelpos = (levelpos + anims.Length) % anims.Length;

            string anim = anims[camerapos].name;
            // After a rightward move the next clip is used. After a leftward move the clip just
            // reversed plays forward again. For example, with camerapos 2 and speed 1 on 3 clips,
            // camerapos becomes 3, wraps to 0, and clip 0 plays forward.
            if (animation[anim].speed != -1)
            {
                camerapos += 1;
            }

            if (camerapos == anims.Length)
                camerapos = 0;

            anim = anims[camerapos].name;
            animation[anim].time = 0;
            animation[anim].speed = 1;
            animation.Play(anim);
        }
    }

    public void Play()
    {
        // Fades out to the shown world's game scene; Loading stores its level select as the way back.
        Loading.LoadScene_static(new string[] { "game_screen_forest", "game_screen_dragon", "game_screen_aztec" }[levelpos]);
        // Setting play blocks both arrows and starts the zoom in Update.
        play = true;
    }

     int  WorldFinished()
    {
        // Outside map_screen the map opens on world 0. Otherwise it returns 2 if all dragon levels
        // are won, else 1 if all forest levels are won, else 0. Dragon is checked first.
        if (Application.loadedLevelName != "map_screen")
        {
            return 0;
        }
        int user_won_forest = 0;
        int user_won_dragon = 0;
        for (int i = 1; i <= 16; ++i)
        {
            if (StarManager.GetLevelStarnum("forest", i) > 0)
                user_won_forest++;

            if (StarManager.GetLevelStarnum("dragon", i) > 0)
                user_won_dragon++;
        }

        if (user_won_dragon == 16)
            return 2;
        if (user_won_forest == 16)
            return 1;

        return 0;


     }
	// Use this for initialization
	void Start () {
        play = false;
        levelpos = WorldFinished();
        // Clip levelpos - 1 leads into world levelpos, so it is played forward to arrive there.
        // For world 0, camerapos is set to the last clip, so the first ArrowRight wraps to clip 0.
        camerapos = levelpos-1;
        if (camerapos >= 0)
        {
            string anim = anims[camerapos].name;
            animation[anim].time = 0;
            animation[anim].speed = 1;
            animation.Play(anim);
        }
        else
        {
            camerapos = anims.Length - 1;
        }
	}

	// Update is called once per frame
	void Update ()
    {
        if (play)
            Camera.main.fieldOfView = Camera.main.fieldOfView - Time.deltaTime * 10;

        // The scene loads only after Loading reports that no fade is running.
        if (play && !Loading.fading)
        {
            if(levelpos == 0 )
            {
                Application.LoadLevel("game_screen_forest");
            }
            if (levelpos == 1)
            {
                Application.LoadLevel("game_screen_dragon");
            }
            if (levelpos == 2)
            {
                Application.LoadLevel("game_screen_aztec");
            }
        }
	}
}
