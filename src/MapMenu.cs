/*
 * Drives the world map screen. Start unlocks the dragon world once every forest level has a star,
 * and the aztec world once every dragon level has one. It saves those flags and hides the locks of
 * unlocked worlds. Each frame, Update shows the score, stars and medals of the world that
 * MapMenuCamera.levelpos points at.
 */
using UnityEngine;

public class MapMenu : MonoBehaviour {

	public MenuButton btn_back;
	public Transform txt_score;
	public Transform txt_stars;
	public Transform txt_medals;
    public GameObject lock_Dragon;
    public GameObject lock_Aztec;
    public GameObject lock_Forest;

    // Use this for initialization
    void Start () {
        int user_won_forest = 0;
        int user_won_dragon = 0;
        // A level counts as won when it has at least one star. All 16 levels of a world must be
        // won.
        for (int i = 1; i <= 16; ++i)
        {
            if (StarManager.GetLevelStarnum("forest", i) > 0)
                user_won_forest++;

            if (StarManager.GetLevelStarnum("dragon", i) > 0)
                user_won_dragon++;
        }

        if (user_won_forest == 16)
            PlayerPrefs.SetInt("UnlockDragon", 1);

        if (user_won_dragon == 16)
            PlayerPrefs.SetInt("UnlockAztec", 1);

        PlayerPrefs.Save();

        if ((PlayerPrefs.GetInt("UnlockAztec", 0) > 0) || PlayerPrefsM.unlockAll)
            lock_Aztec.SetActive(false);

        if ((PlayerPrefs.GetInt("UnlockDragon", 0) > 0) || PlayerPrefsM.unlockAll)
            lock_Dragon.SetActive(false);

        lock_Forest.SetActive(false);
        
    }

    // Update is called once per frame
    void Update () {
        // If levelpos is outside 0 to 2, world stays empty and GetWorldName receives an empty
        // string.
        string world = string.Empty;        
    
		if (Control.back_press) btn_back.Push();

        if (MapMenuCamera.levelpos == 0)
        {
            world = "game_screen_forest";
        }
        if (MapMenuCamera.levelpos == 1)
        {
            world = "game_screen_dragon";
        }
        if (MapMenuCamera.levelpos == 2)
        {
            world = "game_screen_aztec";
        }
        string w_name = SaveGame.GetWorldName(world);
		
		if (txt_score!=null) {   topHud.SetShadowText(TextManager.instance.FormatNum(SaveGame.GetCampaignWorldScores(w_name), null, null), txt_score); }
		// The totals are fixed: 48 is 16 levels times 3 stars, and medals are shown out of 96.
		if (txt_stars!=null) {   topHud.SetShadowText(""+StarManager.GetWorldStarnum(w_name) + "/48", txt_stars); }
        if (txt_medals!=null) {	 topHud.SetShadowText(""+SaveGame.GetCampaignWorldAwards(w_name) + "/96", txt_medals); }

        // The unlock checks repeat each frame, so an unlockAll change or an unlock flag saved
        // elsewhere hides the lock without reloading the scene.
        if ((PlayerPrefs.GetInt("UnlockAztec", 0) > 0) || PlayerPrefsM.unlockAll)
            lock_Aztec.SetActive(false);

        if ((PlayerPrefs.GetInt("UnlockDragon", 0) > 0) || PlayerPrefsM.unlockAll)
            lock_Dragon.SetActive(false);
    }
}
