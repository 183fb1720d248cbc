/*
 * Maps each numbered pause-menu button to a command string passed to
 * BtnAction.instance.pausebuttons, with the command chosen by the current game mode from
 * SaveGame.GetGameMode(). Start deactivates the objects listed for the current mode, so one menu
 * layout serves campaign, no-limit and freeplay.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public GameObject[] hide_campaign;
	public GameObject[] hide_nolimit;
	public GameObject[] hide_freeplay;

	public void Button0() {	// BACK TO GAME
		BtnAction.instance.pausebuttons("backtogame");
	}

	public void Button1() {	// RESTART/GIVEUP/RESTART
		// A mode matching none of the three cases sends nothing.
		switch(SaveGame.GetGameMode()) {
			case Board.GAME_MODE_CAMPAIGN: BtnAction.instance.pausebuttons("restart"); break;
			case Board.GAME_MODE_NOLIMIT: BtnAction.instance.pausebuttons("giveup"); break;
			case Board.GAME_MODE_FREEPLAY: BtnAction.instance.pausebuttons("restart"); break;
		}
	}

	public void Button2() {	// RESET OF RESET AND CLOSED GAME
		switch(SaveGame.GetGameMode()) {
			case Board.GAME_MODE_CAMPAIGN: BtnAction.instance.pausebuttons("backmenu"); break;
			case Board.GAME_MODE_NOLIMIT: BtnAction.instance.pausebuttons("backmenu"); break;
			case Board.GAME_MODE_FREEPLAY: BtnAction.instance.pausebuttons("newdeal"); break;
		}
	}

	public void Button3() {
		// Only freeplay has a fourth action here; in the other modes this button does nothing.
		switch(SaveGame.GetGameMode()) {
			case Board.GAME_MODE_CAMPAIGN: break;
			case Board.GAME_MODE_NOLIMIT: break;
			case Board.GAME_MODE_FREEPLAY: BtnAction.instance.pausebuttons("backmenu"); break;
		}
	}

	public void Button4() {
	}

	public void Button5() {
	}

	public void Button6() {
	}

	// hide the buttons not used in the current game mode.
	void Start() {
		// The mode is read once at start, so a later mode change does not re-hide objects.
		switch(SaveGame.GetGameMode()) {
			case Board.GAME_MODE_CAMPAIGN:
				foreach(GameObject go in hide_campaign)
					go.SetActive(false);
				break;
			case Board.GAME_MODE_NOLIMIT:
				foreach(GameObject go in hide_nolimit)
					go.SetActive(false);
				break;
			case Board.GAME_MODE_FREEPLAY:
				foreach(GameObject go in hide_freeplay)
					go.SetActive(false);
				break;
		}
	}

};
