/*
 * Declares state flags and a leaderboard name like GooglePlayCenter's, but no methods that use
 * them.
 */
using UnityEngine;

public class iOSPlayCenter : MonoBehaviour {
	
	public static iOSPlayCenter instance;
	
	private bool tryShowGlobal;
	private bool tryShowAch;
	private bool selfdie; 
	
	bool IsInitialized;
   	public int hiScore;
   	bool waitforplayer;
   	
	const string LEADERBOARD_NAME = "leaderboard_global_rankings";
}
