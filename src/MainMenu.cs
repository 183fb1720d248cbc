/*
 * Handles the main menu's buttons. Facebook like, achievements and leaderboard requests go to
 * their singletons, and a back press opens the exit popup.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public MenuButton popup_exit;

	public void FacebookLike()
    {
        FacebookManager.instance.FacebookLike();
    }

    public void ShowAchivments()
    {
        GameCenter.instance.ShowAchivments();
    }

    public void ShowLeaderBoard()
    {
        GameCenter.instance.ShowLeaderBoard();
    }

    // Update is called once per frame
    void Update()
    {
        if (Control.back_press) {
            popup_exit.Push();
        }
    }
}
