/*
 * Manages one level button on a world's level-select screen. Start reads the level number from the
 * object's name, loads its saved score, star limits, level type and level code, and hands the code
 * to the button. UpdateView then runs every frame, turning the score into lock, enabled and star
 * states. PlayLevel stores the chosen level and fades to the world's game scene.
 */
using UnityEngine;

public class LevelLauncherItem : MonoBehaviour {
	
	public int star2_limit;
	public int star3_limit;
    public bool klondike3;
	private MenuButton mb;
	
	private Transform star1;
	private Transform star2;
	private Transform star3;
	private Transform loc;
	private int idx;
	private int points;

    public bool isActive()
    {
        // The lock renderer is shown only for scores below -1, so the level is active whenever the
        // lock is hidden.
        return !loc.renderer.enabled;
    }

    public int getPoints()
    {
        return SaveGame.GetCampaignLevelScore(Application.loadedLevelName, idx);
    }

    public int GetIdx()
    {
        return idx;
    }


	// Use this for initialization
	void Start () {
		
		// The number after the last underscore is the level index. For example, "level_12" gives
		// idx 12, and a name with no numeric suffix makes int.Parse throw.
		string name = transform.name;
		string[] split = name.Split('_');
		string idx_str = split[split.Length-1];
		idx = int.Parse(idx_str);

		mb = GetComponent<MenuButton>();
		points = SaveGame.GetCampaignLevelScore(Application.loadedLevelName, idx);
		star2_limit = StarManager.GetStarLimit( Application.loadedLevelName, idx, 2);
		star3_limit = StarManager.GetStarLimit( Application.loadedLevelName, idx, 3);
		star1 = transform.FindChild("star_1");
		star2 = transform.FindChild("star_2");
		star3 = transform.FindChild("star_3");
		loc = transform.FindChild("lock");

        klondike3 = StarManager.isLevelKlondike3(Application.loadedLevelName, idx);

        GetComponent<MenuButton>().targetParameter = StarManager.GetLevelGenCode(Application.loadedLevelName, idx);

		UpdateView();
	}
	
	void UpdateView () {
		// A score of -2 becomes -1, which unlocks the level, for level 1, under unlockAll, or when
		// the previous level has a score of 0 or more.
		if (points == -2) {
			if (idx == 1 || (PlayerPrefsM.unlockAll)) {
				points = -1;
			}
			else {
				if (SaveGame.GetCampaignLevelScore(Application.loadedLevelName, idx - 1) >= 0) {
					points = -1;
				}
			}
		}
		
		// Any score below -1 still disables the button and shows the lock. Stars need a score of 0
		// or more for the first, and the limits for the second and third.
		mb.disabled = points<-1;
		star1.renderer.enabled = points>=0;
		star2.renderer.enabled = points>=star2_limit;
		star3.renderer.enabled = points>=star3_limit;
		loc.renderer.enabled = points < -1;
		loc.collider.enabled = points < -1;
	}
	
	void Update () {
		UpdateView();
	}

	// The level button's target: its code is the next deal, in this world's game scene.
	void PlayLevel(string code) {
		SaveGame.RemoveContinue(SaveGame.GetGameMode());
		PlayerPrefs.SetString("LevelCode", code);
		SaveGame.SetCampaignLevelIdx(idx);
		Loading.LoadScene_static(Application.loadedLevelName.Replace("adventures", "game_screen"));
	}
}
