/*
 * Runs the end-of-round score screen. Start hides the objects listed for the current game mode.
 * Update keeps the Facebook share button's visibility in step with the board and congratulation
 * states, and sends a back press to Button1. The three button methods pass a command string,
 * chosen by game mode, to BtnAction.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ScoreMenu : MonoBehaviour {

	public GameObject btn_facebookshare;
	public MenuButton btn_facebookshare_finish;
	public GameObject btn_facebookshare_off;
	public GameObject[] hide_campaign;
	public GameObject[] hide_nolimit;
	public GameObject[] hide_freeplay;
	
	private void Update () {
		if (Board.instance.state == Board.GS_SHARE ) {
			if (btn_facebookshare_off.activeSelf) {
				btn_facebookshare_off.SetActive (false);
			}
			if (!btn_facebookshare.activeSelf) {
				btn_facebookshare.SetActive (true);
			}
		}
		// A back press only counts once the congratulation sequence is past state 2.
		if (Board.instance.state == Board.GS_CONGRAT && 
				Control.back_press && 
				Congratulations.instance.state > 2) {
			Button1 ();
		}
		bool facebook_active = !btn_facebookshare_off.activeInHierarchy && Congratulations.instance.state > 10;
		if (btn_facebookshare.activeInHierarchy != facebook_active) {
			btn_facebookshare.SetActive (facebook_active);
		}
	}

	private void FacebookShare () {
		Debug.Log ("Try to share the screen on Facebook!");
		FacebookManager.instance.ShareScreen(gameObject, "@facebook_sharescreen");
	}

	private void ImageShared () {

		// Showing the off button here keeps Update from bringing the share button back.
		btn_facebookshare_finish.Push ();
		btn_facebookshare_off.SetActive (true);
		btn_facebookshare.SetActive (false);
	}

	public void Button1 () {
		switch (SaveGame.GetGameMode()){
			case Board.GAME_MODE_CAMPAIGN:
				BtnAction.instance.pausebuttons ("backmenu");
				break;
			case Board.GAME_MODE_NOLIMIT:
				BtnAction.instance.pausebuttons ("backmenu");
				break;
			case Board.GAME_MODE_FREEPLAY:
				BtnAction.instance.pausebuttons ("backmenu");
				break;
		}
	}

	public void Button2 () {
		switch (SaveGame.GetGameMode()) {
		case Board.GAME_MODE_CAMPAIGN:
			BtnAction.instance.pausebuttons("restart");
			break;
		case Board.GAME_MODE_NOLIMIT:
			// No-limit mode has no restart, so Button2 does nothing there.
			break;
		case Board.GAME_MODE_FREEPLAY:
			BtnAction.instance.pausebuttons("restart");
			break;
		}
	}

	public void Button3 () {
		switch (SaveGame.GetGameMode()){
		case Board.GAME_MODE_CAMPAIGN:
			BtnAction.instance.pausebuttons("nextlevel");
			break;
		case Board.GAME_MODE_NOLIMIT:
			BtnAction.instance.pausebuttons("nextlevel");
			break;
		case Board.GAME_MODE_FREEPLAY:
			// Free play deals a new hand where the other modes advance a level.
			BtnAction.instance.pausebuttons("newdeal");
			break;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Only the current mode's array is hidden. A mode that matches no case hides nothing.
		switch (SaveGame.GetGameMode()) {
		case Board.GAME_MODE_CAMPAIGN:
			for (int i = 0; i < hide_campaign.Length; i++) {
				hide_campaign[i].SetActive(false);
			}
			break;
		case Board.GAME_MODE_NOLIMIT:
			for (int i = 0; i < hide_nolimit.Length; i++) {
				hide_nolimit[i].SetActive(false);
			}
			break;
		case Board.GAME_MODE_FREEPLAY:
			for (int i = 0; i < hide_freeplay.Length; i++) {
				hide_freeplay[i].SetActive(false);
			}
			break;
		}
	}
}
