/*
 * Dispatches pause-menu and end-of-game button commands to the shared Board, the save data, the ad
 * service and the scene loader. pausebuttons takes a command string. Depending on the case, it
 * changes the board state or pause flag, clears the saved continue for the current mode, closes
 * the menu through closebtn when that button is shown, may show an ad, and loads a scene. Start
 * must run before any command, because it caches Board.instance and the menu_pause object. Update
 * sends the back key to the "backmenu" command while the board is paused.
 */
using UnityEngine;

public class BtnAction : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it stays null until a BtnAction has started.
    /// </summary>
    public static BtnAction instance;

    public MenuButton closebtn;

    GameObject pausem;

    bool undo;
    Board board;

    private static System.Collections.Generic.Dictionary<string, int> ui;

    public void pausebuttons(string cobject)
    {

        Debug.Log(cobject);

        // Read once before the switch. The close button counts as shown when its first child's
        // renderer is visible to a camera, and each case pushes closebtn only in that case.
        bool closeshown = ( closebtn.transform.GetChild(0).renderer.isVisible );
        // METHOD SEND COMMAND WHEN PUSH BUTTON
        switch (cobject)
        {
            case "giveup":
                // Only a running game moves to GS_PUTUP. In any other state, giving up just closes
                // the menu and unpauses.
                if(board.state == Board.GS_GAME) board.state = Board.GS_PUTUP;
                if( closeshown ) closebtn.Push();
                board.pause = false ;
                break;
            case "backtogame":
                board.pause = false ;
                break;
            case "newdeal":
                SaveGame.RemoveContinue( SaveGame.GetGameMode() );
                if( closeshown ) closebtn.Push();
                board.Restart() ;
                if( UnityAd.instance != null && UnityAd.instance.hasAdSimple() ) {
                    UnityAd.instance.ShowAdSimple();
                }
                break;
            case "restart":
                Debug.Log("RESTART");
                SaveGame.RemoveContinue( SaveGame.GetGameMode() );
                // The encoded id of the current level is stored under LevelCode and saved before
                // Restart, so the key names the level being restarted.
                PlayerPrefs.SetString("LevelCode",board.EncodeLevelId(board.LevelCode));
                PlayerPrefs.Save ();
                if( closeshown ) closebtn.Push();
                if( UnityAd.instance != null && UnityAd.instance.hasAdSimple() ) {
                    UnityAd.instance.ShowAdSimple();
                }
                board.Restart() ;
                break;
            case "backmenu":
                // Sets the loading screen's static state and fade flag before the scene load
                // below.
                Loading.state = 1;
                Loading.fading = true ;
                if( closeshown ) {
                    // When the menu is shown, it is shifted by a fixed offset, closed, and the
                    // board is saved through its savegame. When it is not shown, an ad may play
                    // instead.
                    pausem.transform.Translate( new Vector3( -1.145502f, 0.01286707f, 1.451609f ) );
                    closebtn.Push();
                    board.savegame.Save(board);
                } else {
                    if( UnityAd.instance != null && UnityAd.instance.hasAdSimple() ) {
                        UnityAd.instance.ShowAdSimple();
                    }
                }
                // Returns to the scene stored in prev_scene, or to "menu" when none is stored.
                Loading.LoadScene_static( PlayerPrefs.GetString("prev_scene","menu") ) ;
                break;
            case "nextlevel":
                SaveGame.RemoveContinue( SaveGame.GetGameMode() );

                if( UnityAd.instance != null && UnityAd.instance.hasAdSimple() ) {
                    UnityAd.instance.ShowAdSimple();
                }

                // In campaign mode the level index goes up by one. For example, from 16 it becomes
                // 17, which is past the limit, so the player goes to map_screen with the next
                // world set.
                if( SaveGame.GetGameMode() == Board.GAME_MODE_CAMPAIGN )
                {
                    int idx = SaveGame.GetCampaignLevelIdx() + 1 ;
                    if( idx <= 16 ) {
                        PlayerPrefs.SetString( "LevelCode", StarManager.GetLevelGenCode( Application.loadedLevelName, idx ) ) ;
                        SaveGame.SetCampaignLevelIdx( idx ) ;
                        Loading.LoadScene_static( PlayerPrefs.GetString("prev_scene","menu") ) ;
                    }
                    else {
                        PlayerPrefs.SetString( "prev_scene", "menu" ) ;
                        string next_world = SaveGame.GetWorldName( Application.loadedLevelName ) ;
                        // Worlds rotate forest to dragon to aztec to forest. Any other name is
                        // passed on unchanged.
                        if( next_world == "forest" ) {
                            next_world = "dragon" ;
                        } else if( next_world == "dragon" ) {
                            next_world = "aztec" ;
                        } else if( next_world == "aztec" ) {
                            next_world = "forest" ;
                        }
                        PlayerPrefs.SetString( "next_scene", next_world );
                        PlayerPrefs.Save ();

                        Loading.LoadScene_static( "map_screen" ) ;
                    }
                } else if( SaveGame.GetGameMode() == Board.GAME_MODE_NOLIMIT ) {
                    // No-limit mode reloads the current scene, and free play goes back to the
                    // menu.
                    Loading.LoadScene_static(Application.loadedLevelName);              
                } else if( SaveGame.GetGameMode() == Board.GAME_MODE_FREEPLAY ) {
                    Loading.LoadScene_static("menu");
                }
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        board = Board.instance;
        pausem = GameObject.Find("menu_pause");
    }

    // Update is called once per frame
    void Update()
    {
        // The back press acts only while paused, and it takes the same path as the "backmenu"
        // button.
        if (Board.instance.pause && Control.back_press) {
            pausebuttons("backmenu");
        }
    }
}
