/*
 * Persists a game in progress as XML in PlayerPrefs under a key ending in the game mode, and
 * offers static helpers for campaign scores, award bit masks, the continue scene and the level
 * index. Save copies the board's counters and awards into this object, calls b.PushUndoSave, then
 * serializes it. Load deserializes a new SaveGame, copies its values back onto the board, calls
 * b.PopUndoSave and stages cards for an entry animation. Campaign totals cover three worlds of 16
 * levels each.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRoot("SaveGame")]
public class SaveGame {
	
	[XmlArray("UndoStack")]
	[XmlArrayItem("Undo")]
	public List<Undo> undolist = new List<Undo>();
	
	[XmlAttribute("gametime")]
	public float gametime;
	
	[XmlAttribute("moves")]
	public int moves;

	[XmlAttribute("score")]
	public int score;

	[XmlAttribute("levelcode")]
	public int levelcode;

	[XmlArray("Awards")]
	[XmlArrayItem("it")]
	public int[] awards = new int[8];

	public SaveGame() {
		gametime = 0;
		moves = 0;
		score = 0;
		undolist = new List<Undo>();
	}
	
	public void Load(Board b) {
		undolist.Clear();

		XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
		// The string is read before the HasKey check; when the key is missing, nothing is
		// deserialized and only a failure message is logged.
		using (StringReader textReader = new StringReader(PlayerPrefs.GetString("savegame" + SaveGame.GetGameMode()))) {
			if (PlayerPrefs.HasKey("savegame" + SaveGame.GetGameMode())) {
				SaveGame sg = serializer.Deserialize(textReader) as SaveGame;
				b.gametime = sg.gametime;
				b.moves = sg.moves;
				b.score = sg.score;
				b.savegame = sg;

				b.awards.Reset();
				b.LevelCode = sg.levelcode;
				for (int i=0; i < awards.GetLength(0); i++)
					b.awards.activated[i] = sg.awards[i];

				// b.savegame already points at the loaded object when this runs.
				b.PopUndoSave();

				// show response about game is loading. Save load animation.
				for (int i=0; i < b.allstacks.Count; i++) {
					Stack s = b.allstacks[i];
					// Each card starts at height 10 with its rotation already at target, at z = 10
					// for STACK_RAW stacks and z = -10 otherwise. The delay grows by 0.05 per
					// card, so card 0 waits 0.05 and card 3 waits 0.2.
					for (int c=0; c < s.cardlist.Count; c++) {
						s.cardlist[c].pos = Vector3.zero;
						if (s.type == Stack.STACK_RAW) s.cardlist[c].pos.z = 10;
						else s.cardlist[c].pos.z = -10;
						s.cardlist[c].pos.y =  10;
						s.cardlist[c].rot = s.cardlist[c].trgrot;
						s.cardlist[c].delay = 0.05f + c * 0.05f;
					}
				}

				Debug.Log("GAME LOADED!");
			} else Debug.Log("LOADING FAILED!");
		}
	}

	/// <summary>
	/// Serializes a single Undo snapshot of the board to tutorial.xml in the working directory and
	/// to the log; nothing is stored in PlayerPrefs.
	/// </summary>
	public void DumpCurrent(Board b) {
		Undo undo = new Undo(b);

		XmlSerializer serializer = new XmlSerializer(typeof(Undo));
		using (StringWriter textWriter = new StringWriter()) {
			serializer.Serialize(textWriter, undo);
			Debug.Log ("SAVE: \n" + textWriter.ToString());
			StreamWriter file = File.CreateText("tutorial.xml");
			file.WriteLine(textWriter.ToString());
			file.Close();
		}
	}

	public void Save(Board b) {
		gametime = b.gametime;
		moves = b.moves;
		score = b.score;
		levelcode = b.LevelCode;

		for (int i=0; i < awards.GetLength(0); i++)
			awards[i] = b.awards.activated[i];

		b.PushUndoSave();

		XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
		using (StringWriter textWriter = new StringWriter()) {
			serializer.Serialize(textWriter, this);
			PlayerPrefs.SetString("savegame" + SaveGame.GetGameMode(), textWriter.ToString());
			Debug.Log("GAME SAVED!");
		}
		// The scene name is saved next to the game so GetContinueScene can return it, with "menu"
		// as the fallback; both keys end with the game mode number.
		PlayerPrefs.SetString("savegame_scene" + SaveGame.GetGameMode(), Application.loadedLevelName);
		PlayerPrefs.Save();
	}

// CONTINUE
#region contgen

	public static string GetContinueScene() {
		return GetContinueScene(GetGameMode());
	}

	public static string GetContinueScene(int gamemode) {
		return PlayerPrefs.GetString("savegame_scene" + gamemode, "menu");
	}

	public static bool IsContinue() {
		return IsContinue(GetGameMode());
	}

	/// <summary>
	/// A continue is available exactly when a savegame key exists for the mode; RemoveContinue
	/// deletes only that key and leaves the scene key in place.
	/// </summary>
	public static bool IsContinue(int gamemode) {
		return PlayerPrefs.HasKey("savegame" + gamemode);
	}

	public static void RemoveContinue(int gamemode) {
		PlayerPrefs.DeleteKey("savegame" + gamemode);
		PlayerPrefs.Save();
	}
#endregion

// SHORT TITLES
	public static string GetWorldName(string scene_name) {	// SHORT NAMES!
		// Later matches override earlier ones, so a name containing both forest and dragon yields
		// dragon; no match yields an empty string.
		string nickname = string.Empty;
		if (scene_name.Contains("aztec"))		nickname = "aztec";
		if (scene_name.Contains("forest"))		nickname = "forest";
		if (scene_name.Contains("dragon"))		nickname = "dragon";
		return nickname;
	}
// SCORES FOR NO LIMIT MODE
#region no_limit
	public static int GetGameMode() {
		return PlayerPrefsM.GetInt("game_mode", 2);
	}

	public static void SetGameMode(int mode) {
		PlayerPrefsM.SetInt("game_mode", mode);
	}

	public static int GetNoLimitScore() {
		return PlayerPrefs.GetInt("nolimit_score", 0);
	}

	public static void SetNoLimitScore(int score) {
		PlayerPrefs.SetInt("nolimit_score", score);
		PlayerPrefs.Save();
	}
#endregion
// SELECT MENU SCORES
	public static int GetCampaignLevelScore(string world, int level) {	// GetCampaignLevelScore(Campaign_name, level)
		// Keys look like aztec_3; an unplayed level reads as -2, which the world totals skip
		// because only positive scores are added.
		return PlayerPrefs.GetInt (GetWorldName(world) + "_" + level, -2);
	}

	public static int GetCampaignWorldScores(string world) {
		int res = 0;
		for (int i=0; i<16; i++) {
			int tres = GetCampaignLevelScore(world, i+1);
			if (tres > 0) res += tres;
		}
		return res;
	}

	public static int GetCampaignAllScores() {
		int res = 0;
		res += GetCampaignWorldScores("aztec");
		res += GetCampaignWorldScores("forest");
		res += GetCampaignWorldScores("dragon");
		return res;
	}

	public static void SetCampaignLevelScore(string world, int level, int score) {	// SetCampaignLevelScore(Campaign_name, level, score)
		PlayerPrefs.SetInt (GetWorldName(world) + "_" + level, score);
		PlayerPrefs.Save();
	}

// AWARDS
	public static void SetCampaignAwards() {
		string n = GetWorldName(Application.loadedLevelName);
		int idx = GetCampaignLevelIdx();
		// Merges with previously earned awards: bit i is set for each activated award i, so
		// activated awards 0 and 2 add mask 5, and earlier bits are never cleared.
		int awards = PlayerPrefs.GetInt(n + "_" + idx + "_awards", 0);
		for (int i=0; i < Board.instance.awards.activated.Length; i++ )
			if (Board.instance.awards.activated[i] > 0)
				awards |= (1 << (i%32));
		PlayerPrefs.SetInt(n + "_" + idx + "_awards", awards);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlike the score keys, the world argument is used as given and is not shortened by
	/// GetWorldName.
	/// </summary>
	public static int GetCampaignAwards(string world, int level) { 
		return PlayerPrefs.GetInt(world + "_" + level + "_awards", 0);
	}

	public static int GetCampaignAwardsNum(string world, int level) {
		int t = GetCampaignAwards(world, level);
		int res = 0;
		// Counts set bits among the lowest 30 only, so bits 30 and 31 are ignored; for example,
		// mask 5 gives 2.
		for (int i=0; i<30; i++) {
			if ((t & 0x01) > 0) res++;
			t >>= 1;
		}
		return res;
	}

	public static int GetCampaignWorldAwards(string world) {
		int res = 0;
		for (int i=0; i < 16; i++)
			res += GetCampaignAwardsNum(world, i+1);
		return res;
	}

	public static int GetCampaignAllAwards() {
		int res = 0;
		res += GetCampaignWorldAwards("aztec");
		res += GetCampaignWorldAwards("forest");
		res += GetCampaignWorldAwards("dragon");
		return res;
	}


// SWITCH LEVEL
	public static int GetCampaignLevelIdx() {
		return PlayerPrefs.GetInt("LevelId", 1);
	}

	public static void SetCampaignLevelIdx(int idx) {
		PlayerPrefs.SetInt("LevelId", idx);
		PlayerPrefs.Save();
	}
}
