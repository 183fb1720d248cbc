/*
 * Caches integer preferences in static fields, mirrored in Unity PlayerPrefs. Sync, run from
 * Start, loads every field from PlayerPrefs; GetInt reads only the cached fields, while SetInt
 * writes both the field and PlayerPrefs, then saves. Keys are matched as fixed strings, and an
 * unknown key logs an error.
 */
using UnityEngine;

public class PlayerPrefsM : MonoBehaviour {
	public static int sound = 0;
	public static int music;
	public static int score;
	public static int removead;
	public static int undo;
	public static int hint;
	public static int stop_gamecenter;	// disable or not to update scores in game center
	public static int klondike3;
	public static int game_mode;
	public static bool unlockAll;

	public static int GetInt(string prefs) {
		return GetInt (prefs, 0);
	}

	/// <summary>
	/// klondike1 has no field of its own; it is derived as the complement of klondike3, so
	/// klondike3 = 1 gives klondike1 = 0.
	/// </summary>
	public static int GetInt(string prefs, int def) {
		if (prefs == "sound") return sound;
		if (prefs == "music") return music;
		if (prefs == "score") return score;
		if (prefs == "removead") return removead;
		if (prefs == "undo") return undo;
		if (prefs == "hint") return hint;
		if (prefs == "klondike3") return klondike3;
		if (prefs == "klondike1") return 1-klondike3;
		if (prefs == "game_mode") return game_mode;
		if (prefs == "stop_gamecenter") return stop_gamecenter;
		if (prefs == "unlockall") return unlockAll?1:0;
		Debug.LogError("invalid GET preference request: " + prefs);
		return 0;
	}

	/// <summary>
	/// Setting klondike1 stores the complement under klondike3; for example, SetInt("klondike1", 1)
	/// sets klondike3 to 0 and writes klondike3 = 0. An unknown key is still written to PlayerPrefs
	/// after the error is logged.
	/// </summary>
	public static void SetInt(string prefs, int val) {
		if (prefs == "sound") sound = val;
		else if (prefs == "music") music = val;
		else if (prefs == "score") score = val;
		else if (prefs == "removead") removead = val;
		else if (prefs == "undo") undo = val;
		else if (prefs == "hint") hint = val;
		else if (prefs == "klondike1") { val = 1-val; klondike3 = val; prefs = "klondike3"; }
		else if (prefs == "klondike3") klondike3 = val;
		else if (prefs == "game_mode") game_mode = val;
		else if (prefs == "stop_gamecenter") stop_gamecenter = val;
		else if (prefs == "unlockall") unlockAll = val > 0;
		else Debug.LogError("invalid SET preference request: " + prefs);
		PlayerPrefs.SetInt(prefs, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Missing keys read as 0 because no default is passed, and unlockAll becomes true for any
	/// positive stored value.
	/// </summary>
	public static void Sync() {
		sound			= PlayerPrefs.GetInt("sound");
		music			= PlayerPrefs.GetInt("music");
		score			= PlayerPrefs.GetInt("score");
		removead		= PlayerPrefs.GetInt("removead");
		undo			= PlayerPrefs.GetInt("undo");
		hint			= PlayerPrefs.GetInt("hint");
		klondike3		= PlayerPrefs.GetInt("klondike3");
		game_mode		= PlayerPrefs.GetInt("game_mode");
		stop_gamecenter	= PlayerPrefs.GetInt("stop_gamecenter");
		unlockAll		= PlayerPrefs.GetInt("unlockall") > 0;
	}

	void Start () {
		Sync();
	}
}
