using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public GameObject[] hide_campaign;
	public GameObject[] hide_nolimit;
	public GameObject[] hide_freeplay;

	public void Button0() {	// BACK TO GAME
		BtnAction.instance.pausebuttons("backtogame");
	}

	/// <summary>
	/// Mode 1 gives up instead of restarting; a mode outside 0 to 2 does nothing.
	/// </summary>
	public void Button1() {	// RESTART/GIVEUP/RESTART
		switch(SaveGame.GetGameMode()) {
			case 0: BtnAction.instance.pausebuttons("restart"); break;
			case 1: BtnAction.instance.pausebuttons("giveup"); break;
			case 2: BtnAction.instance.pausebuttons("restart"); break;
		}
	}

	public void Button2() {	// RESET OF RESET AND CLOSED GAME
		switch(SaveGame.GetGameMode()) {
			case 0: BtnAction.instance.pausebuttons("backmenu"); break;
			case 1: BtnAction.instance.pausebuttons("backmenu"); break;
			case 2: BtnAction.instance.pausebuttons("newdeal"); break;
		}
	}

	/// <summary>
	/// Only mode 2 uses this button.
	/// </summary>
	public void Button3() {
		switch(SaveGame.GetGameMode()) {
			case 0: break;
			case 1: break;
			case 2: BtnAction.instance.pausebuttons("backmenu"); break;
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
		// Mode 0 hides hide_campaign, 1 hide_nolimit, 2 hide_freeplay; every entry of the chosen
		// array must be set.
		switch(SaveGame.GetGameMode()) {
			case 0:
				foreach(GameObject go in hide_campaign)
					go.SetActive(false);
				break;
			case 1:
				foreach(GameObject go in hide_nolimit)
					go.SetActive(false);
				break;
			case 2:
				foreach(GameObject go in hide_freeplay)
					go.SetActive(false);
				break;
		}
	}

};
