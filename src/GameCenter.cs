/*
 * Keeps one persistent object that forwards leaderboard, achievement and score calls unchanged to
 * GooglePlayCenter.instance.
 */
using UnityEngine;

/// <summary>
/// Game center: Android Google PlayGames for leaderboard and achivments
/// </summary>
public class GameCenter : MonoBehaviour {
	public static GameCenter instance;

	void Awake () {
		// A later copy destroys itself, so only the first instance survives scene loads.
		if (instance != null)
		{
			DestroyObject(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	public void ShowLeaderBoard()
	{
		GooglePlayCenter.instance.ShowLeaderBoard();
	}
	
	public void ShowAchivments()
	{
		GooglePlayCenter.instance.ShowAchivments();
	}
	
	public void SetMyScore(int score)
	{
		GooglePlayCenter.instance.SetMyScore(score);
	}
	
	public void AddAchivment(string id)
	{
		GooglePlayCenter.instance.AddAchivment(id);
	}
}
