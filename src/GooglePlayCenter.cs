/*
 * Wraps Google Play Games sign-in, the leaderboard and achievements behind one instance that lives
 * across scenes. Awake keeps the first instance and subscribes to connection and manager events.
 * If a player is already connected, it handles the connection right away. Otherwise, an autologin
 * preference saved by an earlier load sets waitforplayer, and Update then calls Connect.
 * Leaderboard or achievement screens requested while signed out are remembered in tryShowGlobal or
 * tryShowAch, and Update shows them once connected. Named achievement calls turn a name into an ID
 * through TextManager's "@"+name lookup.
 */
using UnityEngine;

public class GooglePlayCenter : MonoBehaviour {
	
	/// <summary>
	/// Holds the first GooglePlayCenter to wake; any later copy destroys itself in Awake.
	/// </summary>
	public static GooglePlayCenter instance;
	
	public const string ACH_DIST_BRONZE = "achievement_long_distance_runner_bronze";
	public const string ACH_DIST_SILVER = "achievement_long_distance_runner_silver";
	public const string ACH_DIST_GOLD = "achievement_long_distance_runner_gold";
	
	public const string ACH_GOLD_BRONZE = "achievement_coin_collector_bronze";
	public const string ACH_GOLD_SILVER = "achievement_coin_collector_silver";
	public const string ACH_GOLD_GOLD = "achievement_coin_collector_gold";
	
	public const string ACH_MEGA_BRONZE = "achievement_mega_caver_bronze";
	public const string ACH_MEGA_SILVER = "achievement_mega_caver_silver";
	public const string ACH_MEGA_GOLD = "achievement_mega_caver_gold";
	
	private const string LEADERBOARD_NAME = "leaderboard_global_rankings";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	/// <summary>
	/// Set by OnPlayerInfoLoaded to the player's name on success, or to "error: " plus the result
	/// message on failure.
	/// </summary>
	public static string playerLabel;
	
	/// <summary>
	/// When true and not connected, the next Update makes a single Connect call and clears it; the
	/// connection callbacks also clear it.
	/// </summary>
	private bool waitforplayer;
	/// <summary>
	/// Marks a duplicate that destroyed itself in Awake, so OnDestroy skips removing handlers that
	/// this copy never added.
	/// </summary>
	private bool selfdie;
	
	/// <summary>
	/// Pending UI requests; each Show method sets one flag and clears the other, so only the latest
	/// request is kept.
	/// </summary>
	private bool tryShowGlobal;
	private bool tryShowAch;
	
	public bool isLoggedIn()
	{
		return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
	}
	
	/// <summary>
	/// Last score passed to SetMyScore while logged in.
	/// </summary>
	public int hiScore;
	
	void Awake()
	{
		tryShowGlobal = false;
		tryShowAch = false;
		if (instance != null)
		{
			selfdie = true;
			DestroyObject(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
		GooglePlayConnection.ActionPlayerConnected+= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
		
		GooglePlayManager.ActionAchievementUpdated += OnAchivmentUpdated;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		// An already connected session is handled now instead of waiting for the event; otherwise
		// the autologin preference, set to 1 by LoadLeaderBoardsAndAchivments, decides whether
		// Update tries a login.
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
		{
			OnPlayerConnected();
		}
		else if (PlayerPrefs.GetInt("GooglePlayCenter_autologin",0)>0)
		{
			waitforplayer = true;
		}
	}
	
	void Update()
	{
		// The flag is cleared before Connect, so each request makes one attempt and a failed
		// connect is not retried here.
		if (!isLoggedIn() && waitforplayer)
		{
			Debug.Log("GPGC: Try login");
			waitforplayer = false;
			GooglePlayConnection.instance.Connect();
		}
		// Replays a show request that was made while signed out, once the connection is up.
		if (isLoggedIn())
		{
			if (tryShowGlobal)
			{
				tryShowGlobal = false;
				ShowLeaderBoard();
			}
			if (tryShowAch)
			{
				tryShowAch = false;
				ShowAchivments();
			}
		}
	}
	
	void OnLeaderBoardsLoaded (GooglePlayResult result) 
	{
		
		// Removes itself to pair with the += in LoadLeaderBoardsAndAchivments, so repeated loads
		// do not stack handlers.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		
		if(result.isSuccess) 
		{
			
			// If the loaded data has no board under LEADERBOARD_ID, the status bar is left
			// unchanged.
			if(GooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID) == null) {
				return;
			}
			
			SA_StatusBar.text = "leaderboard_global_rankings  score  " + GooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore.ToString();
			
		} else {
			SA_StatusBar.text = result.message;
		}

	}
	
	void OnAchievementsLoaded(GooglePlayResult result) 
	{
		
		GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
		if(result.isSuccess) 
		{
			
			
			// Logs every field of each loaded achievement; the status bar then shows only the
			// count.
			foreach(string achievemntId in GooglePlayManager.instance.achievements.Keys) 
			{
				GPAchievement achievement = GooglePlayManager.instance.GetAchievement(achievemntId);
				Debug.Log(achievement.id);
				Debug.Log(achievement.name);
				Debug.Log(achievement.description);
				Debug.Log(achievement.type);
				Debug.Log(achievement.state);
				Debug.Log(achievement.currentSteps);
				Debug.Log(achievement.totalSteps);
			}
			
			SA_StatusBar.text = "Total Achievement: " + GooglePlayManager.instance.achievements.Count.ToString();
			
		} else {
			SA_StatusBar.text = result.message;
		}

	}
	
	/// <summary>
	/// Runs on every connection and also records autologin=1 in PlayerPrefs, so later launches sign
	/// in automatically from Awake.
	/// </summary>
	public void LoadLeaderBoardsAndAchivments()
	{
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.instance.LoadLeaderBoards();
		
		GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
		GooglePlayManager.instance.LoadAchievements();
		PlayerPrefs.SetInt("GooglePlayCenter_autologin", 1);
		PlayerPrefs.Save();
	}

	public int GetMyScore()
	{
		// Returns 0 when signed out or when the board is missing; the all-time global LongScore is
		// narrowed to int by the cast.
		if (!isLoggedIn()) return 0;
		if(GooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID) != null)
			return (int)GooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore;
		else
			return 0;
	}
	
	public void SetMyScore(int score)
	{
		// When signed out, the score is dropped and hiScore stays as it was.
		if (!isLoggedIn()) return;
		GooglePlayManager.instance.SubmitScore(LEADERBOARD_NAME, score);
		hiScore = score;
	}
	
	public void ShowLeaderBoard()
	{
		Debug.Log("Show Leaderboard");
		// When signed out, the request is remembered, any pending achievements request is
		// cancelled, and Update is asked to connect and then show this screen.
		if (!isLoggedIn())
		{	
			tryShowGlobal = true;
			tryShowAch = false;
			waitforplayer = true;
			return;
		}
		GooglePlayManager.instance.ShowLeaderBoard(LEADERBOARD_NAME);
	}
	
	public void ShowAchivments()
	{
		Debug.Log("Show Achivments");
		// Mirror of ShowLeaderBoard: it remembers the achievements request and cancels a pending
		// leaderboard request.
		if (!isLoggedIn())
		{	
			tryShowGlobal = false;
			tryShowAch = true;
			waitforplayer = true;
			return;
		}
		GooglePlayManager.instance.ShowAchievementsUI();
	}
	
	public void AddAchivment(string id)
	{
		if (!isLoggedIn()) return;
		// Hidden achievements are revealed before unlocking; one not loaded (null) is unlocked as is.
		GPAchievement a = GooglePlayManager.instance.GetAchievement(id);
		if (a != null && a.state == GPAchievementState.STATE_HIDDEN)
		{
			RevealAchivment(id);
		}
		Debug.Log("Set Achivement: " + id);
		GooglePlayManager.instance.UnlockAchievement(id);
	}
	
	public void RevealAchivment(string id)
	{
		if (!isLoggedIn()) return;
		Debug.Log("Reveal Achivement: " + id);
		GooglePlayManager.instance.RevealAchievement(id);
	}
	
	public int GetAchivmentSteps(string name, int unused)
	{
		if (!isLoggedIn()) return 0;
		string id = TextManager.instance.GetLoc("@"+name);
		GPAchievement a = GooglePlayManager.instance.GetAchievement(id);
		Debug.Log("GetAchivmentSteps(): " + name + id);
		if (a == null)
			Debug.Log(id +" NOT FOUND!");
		if (a != null)
		{
			return a.currentSteps;
		}
		else
			return 0;
	}
	
	/// <summary>
	/// Reveals the achievement first if the cached state is hidden, then increments it by num
	/// steps.
	/// </summary>
	public void IncreaseAchivment(string name, int num)
	{
		if (!isLoggedIn()) return;
		string id = TextManager.instance.GetLoc("@"+name);
		Debug.Log("Increase Achivement: " + name + id +" -> "+num);
		GPAchievement a = GooglePlayManager.instance.GetAchievement(id);
		if (a != null && a.state == GPAchievementState.STATE_HIDDEN)
		{
			RevealAchivment(id);
		}
		GooglePlayManager.instance.IncrementAchievementById(id, num);
		
	}
	
	/// <summary>
	/// Moves progress up to num by incrementing the difference and never lowers it. With 3 stored
	/// steps and num 7, add is 4, so IncreaseAchivment(name, 4) runs and 4 is returned. With num 2,
	/// add is -1, so nothing is sent and 0 is returned.
	/// </summary>
	public int SetAchivmentStep(string name, int num, int unused)
	{
		if (!isLoggedIn()) return 0;
		string id = TextManager.instance.GetLoc("@"+name);
		Debug.Log("Step Achivement: " + name + id +" -> "+num);
		if (GooglePlayManager.instance.GetAchievement(id).state == GPAchievementState.STATE_HIDDEN)
		{
			RevealAchivment(id);
		}
		// Current steps are read after the reveal call; GetAchivmentSteps does its own name lookup
		// again.
		int old = GetAchivmentSteps(name, unused);
		Debug.Log("old value: " + old);
		int add = num - old;
		if (add > 0)
		{
			IncreaseAchivment(name, add);
			return add;
		}
		return 0;
	}
	
	/// <summary>
	/// This handler and OnScoreSubmited are subscribed in Awake and removed in OnDestroy, and both
	/// ignore the result.
	/// </summary>
	void OnAchivmentUpdated(GooglePlayResult result) 
	{
	}
	
	void OnScoreSubmited(GooglePlayResult result) 
	{
	}
	
	/// <summary>
	/// On success, stores the player name and loads data. On failure, sets stop_gamecenter to 1 in
	/// both PlayerPrefsM and saved PlayerPrefs.
	/// </summary>
	void OnPlayerInfoLoaded (GooglePlayResult result) 
	{
		if(result.isSuccess) 
		{
			playerLabel=GooglePlayManager.instance.player.name;
			LoadLeaderBoardsAndAchivments();
		} else {
			PlayerPrefsM.stop_gamecenter = 1;
			PlayerPrefs.SetInt("stop_gamecenter", 1);
			PlayerPrefs.Save();
			playerLabel="error: " + result.message;
		}
	}
	
	/// <summary>
	/// Any connection result ends a pending login request; the code is only logged.
	/// </summary>
	void OnConnectionResult(GooglePlayConnectionResult result) 
	{
		waitforplayer = false;
		Debug.Log(result.code.ToString());
	}
	
	/// <summary>
	/// Ends a pending login and saves the same stop_gamecenter flag that a failed player-info load
	/// sets.
	/// </summary>
	void OnSignInFailed()
	{
		waitforplayer = false;
		PlayerPrefsM.stop_gamecenter = 1;
		PlayerPrefs.SetInt("stop_gamecenter", 1);
		PlayerPrefs.Save();
	}
	
	void OnPlayerDisconnected()
	{
		Debug.Log("Googleplay: player disconnected...");
		waitforplayer = false;
	}
	
	/// <summary>
	/// Each connection reloads leaderboards and achievements and renews the autologin preference.
	/// </summary>
	void OnPlayerConnected()
	{
		waitforplayer = false;
		LoadLeaderBoardsAndAchivments();
		Debug.Log("Googleplay: player connected: " + GooglePlayManager.instance.player.name);
	}
	
	void OnDestroy() 
	{
		
		// A duplicate never subscribed, so it has nothing to remove.
		if(selfdie) return;
		
		// Each pair of handlers is removed only when its singleton reports IsDestroyed as false.
		if (!SA_Singleton<GooglePlayConnection>.IsDestroyed)
		{
			GooglePlayConnection.ActionPlayerConnected-= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		}
		if (!SA_Singleton<GooglePlayManager>.IsDestroyed)
		{
			GooglePlayManager.ActionAchievementUpdated -= OnAchivmentUpdated;
			GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
		}
		
	}
}
