/*
 * Runs the end-of-level score screen as a timed sequence and records the result. While the static
 * flag on is true, Update calls Launch. On the first frame Launch resets the buttons, computes the
 * star and award results, saves the high score and awards, sends the level_stat analytics event
 * and starts the beep coroutine. Update then advances state through Step: state 1 counts up the
 * game time, states 2 to 10 reveal stars and awards one by one as each clock runs out, and state
 * 11 shows the high-score badge if one was set. The displayed score counts up alongside, and
 * clearing on resets the counters on the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections;

public class Congratulations : MonoBehaviour
{
	/// <summary>
	/// Static switch read by Update. Setting it true starts the sequence, and setting it false
	/// resets it.
	/// </summary>
	public static bool on=false ;

	public TextMesh text_score, text_gametime, text_score_shadow, text_gametime_shadow ;
    public GameObject highscore ;

    public MenuButton btn_highscore;

	public MenuButton btn_main ;
	public MenuButton btn_star1, btn_star2, btn_star3;
	public MenuButton btn_king1, btn_king2,btn_king3,btn_king4;
	public MenuButton btn_speed, btn_ace;

    public AudioClip scorebeep;
    /// <summary>
    /// Seconds between beeps while the shown score is still below the board score.
    /// </summary>
    public float scorebeep_delay;
    public float scorebeep_pitch_str = 0.8f;
    public float scorebeep_pitch_factor = 0.7f;

    /// <summary>
    /// Seconds the game-time display takes to count up to the full time in state 1.
    /// </summary>
    public float timespin_time = 2;
    public float star_time_distance = 0.5f;
    public float award_time_distance = 0.3f;
	
	public float init_delay = 0;
	
	float init_clock;
	
	[HideInInspector]
		public
	int state = 0 ;
	
		float timer = 0 ;
		float score = 0 ;

	float clock = 0 ;
	float scorespin_time = 0;

    /// <summary>
    /// Prefix of the saved awards key. Step state 1 and CalculateResult build it from the encoded
    /// level id.
    /// </summary>
    String save_prefix;

	// Use this for initialization
	void Start () {
		on = false;
        // instance is assigned in Start. ResetState then hides and disables the buttons and
        // rewinds their animations.
        instance = this;
		ResetState();
        stat = new System.Collections.Generic.Dictionary<string, object>();
	}

    bool gohighscore = false;

    private void UpdateTextMeshes() {
        text_score.text = TextManager.instance.FormatNum((int)score);

        String temp;
        int seconds = (int)timer;
        // For example, 125 seconds gives 2 minutes and 5 seconds, shown as "2:05". Seconds under
        // 10 get a leading zero.
        int mins = seconds / 60;
        int secs = seconds % 60;
        if (secs < 10)
        {
            temp = "" + mins + ":0" + secs;
        }
        else
        {
            temp = "" + mins + ":" + secs;
        }
        text_gametime.text = temp;

        text_score_shadow.text = text_score.text;
        text_gametime_shadow.text = text_gametime.text;
    }

    System.Collections.IEnumerator coBeeper() {
        Board board = Board.instance;

        // Beeps continue until the score counted up in Update reaches the board score, and none
        // sound during the init delay. With sound on, the pitch rises with progress: halfway gives
        // 0.8 + 0.5 × 0.7 = 1.15 with the defaults.
        while( score < board.score ) {
            if( init_clock < 0 ) {
                if ( PlayerPrefsM.sound > 0 )
                {
                    audio.PlayOneShot( scorebeep );
                    if( board.score != 0 ) {
                        audio.pitch = scorebeep_pitch_str + score / board.score * scorebeep_pitch_factor ;
                    }
                }
            }
            yield return new WaitForSeconds( scorebeep_delay );
        }
        yield return 0;
    }

	void ResetState()
	{
		// Returns the counters and buttons to their idle look. It is called from Start and again
		// at the top of Launch.
		state = 0 ;
        score = 0;
        timer = 0;
		clock = 0 ;
        gohighscore = false;

		btn_main.renderer.enabled=false ;
		btn_main.disabled=true;

		btn_star1.renderer.enabled=false ;
		btn_star1.disabled=true;

		btn_star2.renderer.enabled=false ;
		btn_star2.disabled=true;

		btn_star3.renderer.enabled=false ;
		btn_star3.disabled=true;

		btn_star3.renderer.enabled=false ;
		
		btn_king1.disabled=true;
		btn_king2.disabled=true;
		btn_king3.disabled=true;
		btn_king4.disabled=true;
		
		btn_speed.disabled=true;
		btn_ace.disabled=true;
		
        highscore.SetActive(false);
		btn_highscore.renderer.enabled=false ;
		btn_highscore.disabled=true;

        btn_main.RewindAnimations();
        btn_star1.RewindAnimations();
        btn_star2.RewindAnimations();
        btn_star3.RewindAnimations();

        btn_king1.RewindAnimations();
        btn_king2.RewindAnimations();
        btn_king3.RewindAnimations();
        btn_king4.RewindAnimations();

        btn_speed.RewindAnimations();
        btn_ace.RewindAnimations();

        btn_highscore.RewindAnimations();

        Debug.Log("Scoreboard: rewind all animations!");

	}

	public void Launch()
	{
		// Guarded by state 0 because Update calls Launch every frame while on is true. Step moves
		// state to 1, so later calls do nothing.
		if(state==0)
		{
            Awards award = topHud.instance.GetComponent<Awards>();

            ResetState(); Step();
            int awardcount = 0;
            init_clock = init_delay ;
            UpdateTextMeshes();

            // Counts activated awards in indices 0 to 5. Each one adds award_time_distance to
            // scorespin_time.
            for (int i = 0; i <= 5; i++) {
                if (award.activated[i] > 0) awardcount ++;
            }

            SaveGame.SetCampaignAwards();

            // The score count-up is stretched to cover the whole reveal. With the defaults and two
            // awards: 2 + 0.5 × 3 + 0.3 × 2 = 4.1 seconds.
            scorespin_time = timespin_time + star_time_distance * 3 + award_time_distance * awardcount ;

            // An AudioSource is added when none exists, so coBeeper has one to play through.
            AudioSource source = audio != null ? audio : this.gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;

            // CalculateResult runs once, right after the beeper starts, so saving and analytics
            // happen at launch rather than when the reveal ends.
            StartCoroutine(coBeeper());
            CalculateResult();
            Debug.Log ("VEEEGEEE");
        }
		
	}
	
	/// <summary>
	/// Advances the reveal by one state and sets clock to how long Update waits before the next
	/// Step.
	/// </summary>
	void Step(){
        Board board = Board.instance;
        Awards award = topHud.instance.GetComponent<Awards>();

        state++;
        clock = 0;
        
        // Award bits saved earlier count as earned only in campaign mode; in other modes they are
        // ignored.
        int prev_award = PlayerPrefs.GetInt( save_prefix + "_awards", 0 );
        if( SaveGame.GetGameMode() != Board.GAME_MODE_CAMPAIGN ) prev_award = 0 ;

        switch (state)
        {
            case 1:
                save_prefix = "levelhiscore_"+Board.instance.EncodeLevelId(Board.instance.LevelCode);
                btn_main.Push();
                break;
            case 2:
                btn_star1.Push();
                clock = star_time_distance;
                break;
            case 3:
                // The star shows when the counted score reaches its limit. If only the final score
                // reaches it so far, state steps back and is rechecked a quarter interval later.
                // Otherwise clock stays 0 and the next Step follows at once.
                if( score >= StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 2 ) ) {
                    Debug.Log("Star 2 activate: "+score+" >= "+StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 2 ));
                    btn_star2.Push();
                    clock = star_time_distance;
                } else if ( board.score >= StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 2 ) ) {
                    state--;
                    clock = star_time_distance/4f;
                }
                break;
            case 4:
                if( score >= StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 3 ) ) {
                    Debug.Log("Star 2 activate: "+score+" >= "+StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 3 ));
                    btn_star3.Push();
                    clock = star_time_distance;
                } else if ( board.score >= StarManager.GetStarLimit( Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 3 ) ) {
                    clock = star_time_distance/4f;
                    state--;
                }
                break;
            case 5:
                // Award bits are 1 AWARD_KING_1, 2 AWARD_KING_2, 4 AWARD_KING_3, 8 AWARD_KING_4,
                // 16 AWARD_ACE and 32 AWARD_SPEEDROT. An award that is not earned waits only 0.01
                // seconds.
                if( award.activated[Awards.AWARD_KING_3] > 0 || (prev_award & 4) > 0 )
                {
                    btn_king1.Push();
                    clock = award_time_distance;
                }
                else
                {
                    clock = 0.01f;
                }
                break;
            case 6:
                if( award.activated[Awards.AWARD_KING_4] > 0 || (prev_award & 8) > 0 )
                {
                    btn_king2.Push();
                    clock = award_time_distance;
                }
                else {
                    clock = 0.01f;
                }
                break;
            case 7:
                if( award.activated[Awards.AWARD_KING_2] > 0 || (prev_award & 2) > 0 )
                {
                    btn_king3.Push();
                    clock = award_time_distance;
                }
                else {
                    clock = 0.01f;
                }
                break;
            case 8:
                if( award.activated[Awards.AWARD_KING_1] > 0 || (prev_award & 1) > 0 )
                {
                    btn_king4.Push();
                    clock = award_time_distance;
                }
                else {
                    clock = 0.01f;
                }
                break;
            case 9:
                if( award.activated[Awards.AWARD_SPEEDROT] > 0 || (prev_award & 32) > 0 )
                {
                    btn_speed.Push();
                    clock = award_time_distance;
                }
                else {
                    clock = 0.01f;
                }
                break;
            case 10:
                if( award.activated[Awards.AWARD_ACE] > 0 || (prev_award & 16) > 0 )
                {
                    btn_ace.Push();
                    clock = award_time_distance;
                }
                else {
                    clock = 0.01f;
                }
                break;
            case 11:
                // State 11 has no case in Update, so the sequence stays here until on is cleared.
                if( gohighscore ) {
                    gohighscore = false;
                    highscore.SetActive(true);
                    btn_highscore.Push();
                }
                break;
        }
	}

    System.Collections.Generic.Dictionary<String, object> stat;

    /// <summary>
    /// Builds the analytics payload and the saved award bits in one pass. The loop index walks the
    /// same states as Step, 1 to 11, and other values match no case.
    /// </summary>
    void CalculateResult() {
        Board board = Board.instance;
        Awards award = topHud.instance.GetComponent<Awards>();

        // Award bits are merged: each newly earned award is ORed into the saved value and set bits
        // stay set. For example, saved 4 plus a new AWARD_ACE gives 20.
        int cur_award = PlayerPrefs.GetInt( save_prefix + "_awards", 0 );
        if( SaveGame.GetGameMode() != Board.GAME_MODE_CAMPAIGN ) cur_award = 0 ;
        for( int i = 0; i < 20; i++ ) {
            switch (i)
            {
                case 1:
                    stat.Clear();
                    save_prefix = "levelhiscore_" + Board.instance.EncodeLevelId(Board.instance.LevelCode);
                    // stat is cleared at index 1 before it is refilled, so Add does not meet keys
                    // left from an earlier launch.
                    stat.Add("key", Board.instance.EncodeLevelId(Board.instance.LevelCode));
                    stat.Add("score", Board.instance.score);
                    stat.Add("playtime", Board.instance.GetTime());
                break;
                case 2:
                    stat.Add("star1", true);
                    break;
                case 3:
                    // Stars here use the final board score, whereas Step compares the counted
                    // score.
                    if (board.score >= StarManager.GetStarLimit(Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 2))
                    {
                        stat.Add("star2", true);
                    }
                    else {
                        stat.Add("star2", false);
                    }
                    break;
                case 4:
                    if (board.score >= StarManager.GetStarLimit(Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), 3))
                    {
                        stat.Add("star3", true);
                    }
                    else
                    {
                        stat.Add("star3", false);
                    }
                    break;
                case 5:
                    if( award.activated[Awards.AWARD_KING_3] > 0 || (cur_award & 4) > 0 )
                    {
                        stat.Add("AWARD_KING_3", true);
                        cur_award |= 4;
                    }
                    else
                    {
                        stat.Add("AWARD_KING_3", false);
                    }
                    break;
                case 6:
                    if( award.activated[Awards.AWARD_KING_4] > 0 || (cur_award & 8) > 0 )
                    {
                        stat.Add("AWARD_KING_4", true);
                        cur_award |= 8;
                    }
                    else
                    {
                        stat.Add("AWARD_KING_4", false);
                    }
                    break;
                case 7:
                    if( award.activated[Awards.AWARD_KING_2] > 0 || (cur_award & 2) > 0 )
                    {
                        stat.Add("AWARD_KING_2", true);
                        cur_award |= 2;
                    }
                    else
                    {
                        stat.Add("AWARD_KING_2", false);
                    }
                    break;
                case 8:
                    if( award.activated[Awards.AWARD_KING_1] > 0 || (cur_award & 1) > 0 )
                    {
                        stat.Add("AWARD_KING_1", true);
                        cur_award |= 1;
                    }
                    else
                    {
                        stat.Add("AWARD_KING_1", false);
                    }
                    break;
                case 9:
                    if( award.activated[Awards.AWARD_SPEEDROT] > 0 || (cur_award & 32) > 0 )
                    {
                        stat.Add("AWARD_SPEEDROT", true);
                        cur_award |= 32;
                    }
                    else
                    {
                            stat.Add("AWARD_SPEEDROT", false);
                    }
                    break;
                case 10:
                    if( award.activated[Awards.AWARD_ACE] > 0 || (cur_award & 16) > 0 )
                    {
                        stat.Add("AWARD_ACE", true);
                        cur_award |= 16;
                    }
                    else
                    {
                        stat.Add("AWARD_ACE", false);
                    }
                    break;
                case 11:
                    // A new high score is saved only when it is strictly greater than the stored
                    // one. It sets gohighscore, which Step shows at state 11.
                    if (PlayerPrefs.GetInt("levelhiscore_"+Board.instance.EncodeLevelId(Board.instance.LevelCode), 0) < Board.instance.score)
                    {
                        PlayerPrefs.SetInt("levelhiscore_" + Board.instance.EncodeLevelId(Board.instance.LevelCode), Board.instance.score);
                        PlayerPrefs.Save();
                        gohighscore = true;
                    }
                    UnityAnalytics.CustomEvent("level_stat", stat);
                    PlayerPrefs.SetInt( save_prefix + "_awards", cur_award );
                    PlayerPrefs.Save ();
                    SaveGame.RemoveContinue( SaveGame.GetGameMode() );
                    Debug.LogWarning("Analytics: level_stat sent");
                    break;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		if(on){
			Launch();
			Board board = Board.instance ;
			switch (state)
			{
			case 1:
                    				init_clock -= Time.deltaTime ;
                    				if( init_clock > 0 ) return ;
				// timer covers board.GetTime() in timespin_time seconds. For example, with a
				// 90-second game and a 2-second spin, it grows by 45 per second.
				timer += Time.deltaTime/timespin_time * board.GetTime() ;
				if(timer > board.GetTime())
				{
					timer = board.GetTime();
					Step();
				}
				break;
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				clock-=Time.deltaTime ;
				if(clock<=0)
				{
					Step();
				}
				break;
			}

            // The shown score counts up at board.score per scorespin_time and is capped at the
            // final value.
            if( state >= 1 ) {
                score += Time.deltaTime / scorespin_time * board.score;
                if (score > board.score)
                {
                    score = board.score;
                }
                UpdateTextMeshes();
            }
		}
		else if(state!=0)
		{
            // When on is cleared, everything except the button visuals resets. The next launch
            // starts from state 0 and ResetState restores the buttons.
            highscore.SetActive(false);
			state=0;

            clock = 0;
            timer =0;
            score = 0;
            scorespin_time = 0;

            init_clock = 0;
		}
	}
    public static Congratulations instance;
}
