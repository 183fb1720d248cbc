// Stand-in for the phone plug-in's Play Games services: connects a local player; scores and
// achievements are kept in memory; showing a board or the achievements prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_CONNECTED, STATE_DISCONNECTED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }
public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }

public class GooglePlayResult { public bool isSuccess = true; public string message = string.Empty; }
public class GooglePlayConnectionResult { public string code = "SUCCESS"; }
public class GooglePlayerTemplate { public string name = "Local player"; }
public class GPScore { public long LongScore; }

public class GPLeaderBoard
{
	public string id;
	public GPScore score = new GPScore();
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection) { return score; }
}

public class GPAchievement
{
	public string id, name, description = string.Empty;
	public int type, currentSteps, totalSteps;
	public GPAchievementState state = GPAchievementState.STATE_REVEALED;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action ActionPlayerConnected = delegate { };
	public static event Action ActionPlayerDisconnected = delegate { };
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
	public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;

	/// <summary>
	/// This stub connects at once and raises both events within the call. The plug-in's own Connect
	/// signs in through Google Play services and reports the result later.
	/// </summary>
	public void Connect()
	{
		State = GPConnectionState.STATE_CONNECTED;
		Console.WriteLine("Play Games: connected " + GooglePlayManager.instance.player.name);
		ActionConnectionResultReceived(new GooglePlayConnectionResult());
		ActionPlayerConnected();
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionAchievementUpdated = delegate { };
	public static event Action<GooglePlayResult> ActionScoreSubmited = delegate { };
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
	public static event Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };

	public GooglePlayerTemplate player = new GooglePlayerTemplate();
	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public GPLeaderBoard GetLeaderBoard(string id) { boards.TryGetValue(id, out var b); return b; }
	public GPAchievement GetAchievement(string id) { achievements.TryGetValue(id, out var a); return a; }
	public void LoadLeaderBoards() { ActionLeaderboardsLoaded(new GooglePlayResult()); }
	public void LoadAchievements() { ActionAchievementsLoaded(new GooglePlayResult()); }

	/// <summary>
	/// This stub keeps only the highest score for each board and raises ActionScoreSubmited at once
	/// for every score, lower ones included. The plug-in sends the score to Google Play Games
	/// services and reports back later.
	/// </summary>
	public void SubmitScore(string board, long score)
	{
		if (!boards.ContainsKey(board)) boards[board] = new GPLeaderBoard { id = board };
		if (score > boards[board].score.LongScore) boards[board].score.LongScore = score;
		ActionScoreSubmited(new GooglePlayResult());
	}

	public void ShowLeaderBoard(string board)
	{
		var b = GetLeaderBoard(board);
		Console.WriteLine("Play Games leaderboard " + board + ": " + player.name + " " + (b == null ? 0 : b.score.LongScore));
	}

	public void ShowAchievementsUI()
	{
		Console.WriteLine("Play Games achievements: " + achievements.Count);
		foreach (var a in achievements.Values) Console.WriteLine("  " + a.id + " " + a.state + " " + a.currentSteps + "/" + a.totalSteps);
	}

	GPAchievement Achievement(string id)
	{
		if (!achievements.ContainsKey(id)) achievements[id] = new GPAchievement { id = id, name = id };
		return achievements[id];
	}

	public void UnlockAchievement(string id) { Achievement(id).state = GPAchievementState.STATE_UNLOCKED; ActionAchievementUpdated(new GooglePlayResult()); }
	public void RevealAchievement(string id) { Achievement(id).state = GPAchievementState.STATE_REVEALED; }
	public void IncrementAchievementById(string id, int steps) { Achievement(id).currentSteps += steps; ActionAchievementUpdated(new GooglePlayResult()); }
}
