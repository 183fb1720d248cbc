/*
 * Drives the in-game top HUD. Update presses pause on a back press during play and shows or hides
 * the HUD when the board state, pause or loading fade changes. Every frame it also copies the
 * moves, score and m:ss time given to setHud into text meshes and their shadows, and shows undo
 * and hint counts as "+" at zero. TopHint and TopUndo call Board when helpers remain; otherwise
 * they open the shop, hide the bars and pause, and ShopClosed reverses that.
 */
using UnityEngine;

public class topHud : MonoBehaviour {
	public static topHud instance;
	public MenuButton btn_TopHide, btn_TopShow, btn_TopPauseHide, btn_TopPauseShow;
	public MenuButton btn_Pause;
	public MenuButton btn_popup_shop;
	public GameObject gui_root;
	public TextMesh txt_moves, txt_moves_shadow;
	public TextMesh txt_score, txt_score_shadow;
	public TextMesh txt_time, txt_time_shadow;
	public TextMesh txt_undocnt, txt_undocnt_shadow, txt_hintcnt, txt_hintcnt_shadow;
	public GameObject again;
	private Board board;
	private bool hided;

	void Awake()
	{
		instance = this;
	}
	
	private int moves;
	private int score;
	private int time;
	/// <summary>
	/// Writes msg to this transform's TextMesh, if it has one, and recursively to every descendant.
	/// </summary>
	public static void SetShadowText(string msg, Transform t)
	{
		TextMesh txt = t.GetComponent<TextMesh>();
		if (txt != null)
			txt.text = msg;

		for (int i=0;i < t.childCount;i++)
		{
			SetShadowText(msg,t.GetChild(i));
		}
	}
	public void TopHint () {
		if (board.pause) return;
		Control.touch_press = false;
		// The shop opens on zero hints only while the count text is visible. After a hint, the
		// count is hidden and "again" is shown, so later presses call Hint directly until
		// ResetHint.
		if ((PlayerPrefsM.hint <= 0) && txt_hintcnt.gameObject.activeInHierarchy)
		{
			btn_popup_shop.Push();
			btn_TopHide.Push();
			btn_TopPauseHide.Push();
			Board.instance.pause = true;
			return;
		}
		board.Hint();
       	again.SetActive(true);
		txt_hintcnt.gameObject.SetActive(false);
		txt_hintcnt_shadow.gameObject.SetActive(false);
	}
	
	public void TopUndo () {
		if (board.pause) return;
		Control.touch_press = false;
		if (PlayerPrefsM.undo <= 0)
		{
			btn_popup_shop.Push();
			btn_TopHide.Push();
			btn_TopPauseHide.Push();
			Board.instance.pause = true;
			return;
		}
		board.PopUndo();
	}
	
	/// <summary>
	/// Undoes the shop branch of TopHint and TopUndo: it shows both bars and unpauses the board.
	/// </summary>
	public void ShopClosed()
	{
		btn_TopShow.Push();
		btn_TopPauseShow.Push();
		Board.instance.pause = false;
	}
	
	/// <summary>
	/// Only sets the pause flag; Update's change check then hides the HUD.
	/// </summary>
	public void TopPause () {
		Debug.Log("Top Pause pressed : board.pause = "+board.pause);
		if (board.pause) return;
		Control.touch_press = false;
		board.pause = true;
	}
	
	/// <summary>
	/// All four bars start invisible and unclickable, and gui_root starts inactive with hided true,
	/// so the first change that Update sees in game shows them.
	/// </summary>
	void Start()
	{
		moves = 0;
		score = 0;
		time = 0;
		board = Board.instance;
       	
       	again.SetActive(false);
		prevstate = 0;
		hided = true;
		gui_root.SetActive(false);
		
		btn_TopHide.renderer.enabled = false;
		btn_TopHide.collider.enabled = false;
		btn_TopShow.renderer.enabled = false;
		btn_TopShow.collider.enabled = false;
		btn_TopPauseHide.renderer.enabled = false;
		btn_TopPauseHide.collider.enabled = false;
		btn_TopPauseShow.renderer.enabled = false;
		btn_TopPauseShow.collider.enabled = false;
	}
	
	public void ResetHint()
	{
		again.SetActive(false);
		txt_hintcnt.gameObject.SetActive(true);
		txt_hintcnt_shadow.gameObject.SetActive(true);
	}
	
	public void ShowTopHud()
	{
		if (btn_TopShow != null)
			btn_TopShow.Push();
		if (btn_TopPauseShow != null)
			btn_TopPauseShow.Push();
		hided = false;
	}
	
	public void HideTopHud()
	{
		hided = true;
		if (btn_TopShow != null)
			btn_TopHide.Push();
		if (btn_TopPauseShow != null)
			btn_TopPauseHide.Push();
	}
	
	private int prevstate;
	private bool prevpause = false;
	private bool prevfading = false;
	void Update () {
		if (!Board.instance.pause)
			if (Control.back_press)
				if (Board.instance.state == Board.GS_GAME)
					btn_Pause.Push();
		
		// Show/hide runs only on a change of state, pause or fade, not every frame.
		if ((prevstate != Board.instance.state) || (Board.instance.pause != prevpause) || (Loading.fading != prevfading))
		{
			// The HUD shows only in GS_GAME, unpaused and not fading; any other change hides a
			// visible HUD.
			if ((Board.instance.state == Board.GS_GAME) && hided && !Board.instance.pause && !Loading.fading)
			{
				gui_root.SetActive(true);
				ShowTopHud();
			}
			else if (!hided)
			{
				HideTopHud();
			}
			prevpause = Board.instance.pause;
			prevstate = Board.instance.state;
			prevfading = Loading.fading;
		}
       	if (string.Empty+moves != txt_moves.text)
       		txt_moves.text = string.Empty+moves;
       	if (string.Empty+score != txt_score.text)
       		txt_score.text = TextManager.instance.FormatNum(score);
       	// A time of 125 gives 2 minutes and 5 seconds, formatted as "2:05".
       	int mi = time / 60;
       	int se = time % 60;
       	string tt = string.Empty;
       	if (se < 10)
       		tt = string.Empty+mi+":0"+se;
       	else
       		tt = string.Empty+mi+":"+se;
       	if (tt != txt_time.text)
       		txt_time.text = tt;
       	
       	txt_moves_shadow.text = txt_moves.text;
       	txt_score_shadow.text = txt_score.text;
       	txt_time_shadow.text = txt_time.text;
       	if (PlayerPrefsM.undo == 0)
       		txt_undocnt.text = "+";
       	else
       		txt_undocnt.text = string.Empty+PlayerPrefsM.undo;
       	txt_undocnt_shadow.text = txt_undocnt.text;
       	
       	if (PlayerPrefsM.hint == 0)
       		txt_hintcnt.text = "+";
       	else
       		txt_hintcnt.text = string.Empty+PlayerPrefsM.hint;
       	txt_hintcnt_shadow.text = txt_hintcnt.text;
	}
	
	/// <summary>
	/// Only logs the code as a warning.
	/// </summary>
	public void setLevelCode(string code)
    {
    	Debug.LogWarning("LEVEL CODE: " + code);
    }
	/// <summary>
	/// The new values are drawn on the next Update.
	/// </summary>
	public void setHud(int m, int s, int t)
	{
		moves = m;
		score = s;
		time = t;
	}
}
