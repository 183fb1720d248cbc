/*
 * Starts a game from the play menu. TryToStartGame maps the mode name to a game mode and saves it.
 * If that mode has a saved game, it pushes the continue button. Otherwise ToStartGame clears the
 * mode's continue data and loads a new scene: the map for campaign, or a random unlocked world for
 * the other two modes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayMenu : MonoBehaviour {

    public MenuButton continue_button;
    // Use this for initialization
    void Start () {

        // The continue button starts hidden and unclickable.
        continue_button.renderer.enabled = false;
        continue_button.collider.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {

	}

    string GetUnlockedWorld()
    {
        List<string> lst = new List<string>();

        lst.Add("game_screen_forest");

        if (PlayerPrefs.GetInt("UnlockAztec", 0) > 0)
            lst.Add("game_screen_aztec");

        if (PlayerPrefs.GetInt("UnlockDragon",0) > 0 )
            lst.Add("game_screen_dragon");

        // Forest is always in the list, so it is never empty. With both worlds unlocked, each of
        // the three is picked with equal chance.
        return lst[Random.Range(0, lst.Count)];
    }

    public void ToStartGame(string needreset)
    {
        if (needreset == "reset")
        {
            SaveGame.RemoveContinue(SaveGame.GetGameMode());
        }

        // A saved game takes precedence over the mode's usual starting scene.
        if (SaveGame.IsContinue() == true)
        {
            Loading.LoadScene_static(SaveGame.GetContinueScene());
        }
        else
        {
            switch (SaveGame.GetGameMode())
            {
                case Board.GAME_MODE_CAMPAIGN:      Loading.LoadScene_static("map_screen");  break;
                case Board.GAME_MODE_NOLIMIT:      Loading.LoadScene_static(GetUnlockedWorld());  break;
                case Board.GAME_MODE_FREEPLAY:      Loading.LoadScene_static(GetUnlockedWorld());  break;
            }
        }
    }


    public void TryToStartGame(string gamemode)
    {
        // Mode names other than the three listed leave the mode at 0, which matches none of the
        // cases in ToStartGame.
        int new_gamemode =0;
        if (gamemode == "campaign") new_gamemode = Board.GAME_MODE_CAMPAIGN;
        if (gamemode == "nolimit") new_gamemode = Board.GAME_MODE_NOLIMIT;
        if (gamemode == "freeplay") new_gamemode = Board.GAME_MODE_FREEPLAY;

        SaveGame.SetGameMode(new_gamemode);
       
        if (SaveGame.IsContinue(new_gamemode)) 
            continue_button.Push();  
        else 
            ToStartGame("reset");
    }
}
