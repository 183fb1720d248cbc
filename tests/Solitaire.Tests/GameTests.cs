using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game jobs 1-14, each played through the host's game scene.</summary>
public class GameTests : Playing
{
	/// <summary>
	/// One entry per pile in board order, joined by |, so that two tables compare as strings.
	/// </summary>
	static string Table() { return string.Join("|", board.allstacks.Select(s => Pile(s.name))); }

	[Fact]
	public void DealIsKlondikeAndTheSameCodeDealsTheSameCards()
	{
		PlayerPrefs.SetString("LevelCode", "ph3n20");
		Deal();
		for (int i = 1; i <= 7; i++)
		{
			string[] pile = Pile("stack_raw" + i).Split(' ');
			Assert.Equal(i, pile.Length);
			// Pile i holds i cards: i-1 face down (##) under a face-up top.
			Assert.Equal(i - 1, pile.Count(c => c == "##"));
			Assert.NotEqual("##", pile.Last());
		}
		// 52 cards less the 28 dealt to the tableau (1+2+...+7) leaves 24 in the stock.
		Assert.Equal(24, board.deck.GetSize());
		Assert.Equal("ph3n20", board.EncodeLevelId(board.LevelCode));
		string first = Table();

		PlayerPrefs.SetString("LevelCode", "ph3n20");
		Deal();
		Assert.Equal(first, Table());

		// Only the length of this code is checked, not that it matches.
		PlayerPrefs.SetString("LevelCode", "ph3n2a");
		Deal();
		Assert.Equal(6, board.EncodeLevelId(board.LevelCode).Length);
	}

	[Fact]
	public void DrawThreeInFreePlayTurnsThreeCards()
	{
		SaveGame.SetGameMode(Board.GAME_MODE_FREEPLAY);
		PlayerPrefsM.SetInt("klondike3", 1);
		Deal();
		Tap("stack_deck");
		Wait(1);
		Assert.Equal(3, board.deck_flip.GetSize());
		// Three turned from 24 leaves 21.
		Assert.Equal(21, board.deck.GetSize());
	}

	[Fact]
	public void DrawOneAndRecycleTheWasteWithPenalty()
	{
		Deal();
		Tap("stack_deck");
		Wait(0.5f);
		Assert.Equal(1, board.deck_flip.GetSize());
		// An empty stock over a three-card waste, so the next tap recycles.
		Position("", "C_2 C_3 C_4");
		board.score = 1000;
		Tap("stack_deck");
		Wait(1);
		Assert.Equal(3, board.deck.GetSize());
		Assert.Equal(0, board.deck_flip.GetSize());
		// Recycling costs 750 here: 1000 down to 250.
		Assert.Equal(250, board.score);
	}

	[Fact]
	public void MovesFollowTheRulesAndScore()
	{
		Deal();
		// Waste K_7; tableau 1 is P_8 over a face-down P_2; tableau 2 C_9; tableau 3 empty;
		// tableau 4 P_K.
		Position("", "K_7", "#P_2 P_8", "C_9", "", "P_K");
		Drag("stack_raw1", "stack_raw2");
		Wait(1);
		Assert.Equal("C_9 P_8", Pile("stack_raw2"));
		Assert.Equal(1, board.moves);
		// Turning up the exposed P_2 scores 250 but is not a move.
		Tap("stack_raw1");
		Wait(1);
		Assert.Equal("P_2", Pile("stack_raw1"));
		Assert.Equal(250, board.score);
		Drag("stack_deck_flip", "stack_raw2");
		Wait(1);
		Assert.Equal("C_9 P_8 K_7", Pile("stack_raw2"));
		Assert.Equal(500, board.score);
		Drag("stack_raw4", "stack_raw3");
		Wait(1);
		Assert.Equal("P_K", Pile("stack_raw3"));
		// P_2 may not go on P_K, so moves stay at 3: P_8, K_7 and P_K.
		Drag("stack_raw1", "stack_raw3");
		Wait(1);
		Assert.Equal("P_2", Pile("stack_raw1"));
		Assert.Equal(3, board.moves);
	}

	[Fact]
	public void DoubleTapSendsACardToItsFoundation()
	{
		Deal();
		Position("", "T_A", "C_5");
		Tap("stack_deck_flip");
		Tap("stack_deck_flip");
		Wait(1);
		Assert.Equal("T_A", Pile("stack_suit1"));
		Assert.Equal(500, board.score);
		Tap("stack_raw1");
		Tap("stack_raw1");
		Wait(1);
		// No foundation takes C_5, so the double tap leaves it where it is.
		Assert.Equal("C_5", Pile("stack_raw1"));
	}

	[Fact]
	public void AKingRunDownToTwoWinsItsAward()
	{
		Deal();
		Position("", "", "P_K K_Q P_J K_10 P_9 K_8 P_7 K_6 P_5 K_4 P_3 K_2");
		Assert.Equal(1, board.awards.activated[Awards.AWARD_KING_3]);
		// No move was made, so the whole score is the award's.
		Assert.Equal(10000, board.score);
		Assert.Contains("awards: king P", Look());
	}

	[Fact]
	public void UndoCostsOneAndAtZeroOpensTheShop()
	{
		Deal();
		PlayerPrefsM.SetInt("undo", 1);
		string dealt = Table();
		Tap("stack_deck");
		Wait(1);
		Tap("btn_undo");
		Wait(1);
		Assert.Equal(dealt, Table());
		Assert.Equal(0, PlayerPrefsM.undo);
		// At zero the counter shows + in place of a number.
		Assert.Contains("txt_undocnt: +", Look());

		Tap("btn_undo");
		Wait(1);
		Assert.True(board.pause);
		Assert.True(Shown("shop_popup"));
		Tap("btn_shop_close");
		Wait(1);
		Assert.False(board.pause);
		Assert.False(Shown("shop_popup"));
	}

	[Fact]
	public void HintShowsAPlayAndCostsOncePerPosition()
	{
		Deal();
		Position("C_2", "", "C_A", "#T_4");
		PlayerPrefsM.SetInt("hint", 2);
		Tap("btn_hint");
		Wait(0.6f);
		Assert.True(board.cardlist.First(c => c.name == "C_A").bimbam_delay > 0);
		Tap("btn_hint");
		// Same position again, so the second hint costs nothing: 2 down to 1.
		Wait(0.6f);
		Assert.Equal(1, PlayerPrefsM.hint);

		// Turning a stock card makes a new position, so the next hint is charged; with none left,
		// the shop opens.
		Tap("stack_deck");
		PlayerPrefsM.SetInt("hint", 0);
		Tap("btn_hint");
		Wait(1);
		Assert.True(board.pause);
		Assert.True(Shown("shop_popup"));
	}

	/// <summary>Everything on the foundations but the kings, which lie face up on the tableau.</summary>
	static void NearlyWon()
	{
		var piles = Enumerable.Repeat("", 13).ToArray();
		string[] values = "A,2,3,4,5,6,7,8,9,10,J,Q".Split(',');
		string[] suits = { "C", "K", "P", "T" };
		for (int s = 0; s < 4; s++)
		{
			// Pile 2+s is tableau s+1 and pile 9+s is foundation s+1, in Position's order.
			piles[2 + s] = suits[s] + "_K";
			piles[9 + s] = string.Join(" ", values.Select(v => suits[s] + "_" + v));
		}
		Position(piles);
	}

	[Fact]
	public void AFinishedTableFinishesItselfAndShowsTheResult()
	{
		Deal();
		NearlyWon();
		int before = board.score;
		Wait(4);
		Assert.Equal(Board.GS_CONGRAT, board.state);
		Assert.All(board.suitstacks, s => Assert.Equal(13, s.GetSize()));
		// Only the four kings were left, each paying SCORE_PUT_SUIT.
		Assert.Equal(before + 4 * Board.SCORE_PUT_SUIT, board.score);
		Assert.True(Congratulations.on);
	}

	[Fact]
	public void ResultScreenCountsUpAndSavesTheLevel()
	{
		SaveGame.SetCampaignLevelIdx(3);
		Deal();
		board.awards.activated[Awards.AWARD_ACE] = 1;
		NearlyWon();
		board.score = 30000;
		string printed = Printed(() => Wait(12));
		Assert.True(Congratulations.instance.state >= 11);
		// The result screen adds 2000 to the 30000 set above; every saved score below is that
		// 32000.
		Assert.Equal("32,000", Text("text_score"));
		Assert.Contains("Analytics: level_stat", printed);
		Assert.Equal(32000, SaveGame.GetCampaignLevelScore("forest", 3));
		Assert.Equal(2, StarManager.GetLevelStarnum("forest", 3));
		Assert.Equal(32000, PlayerPrefs.GetInt("levelhiscore_" + board.EncodeLevelId(board.LevelCode)));
		// Awards are saved as a bit mask, one bit per award index.
		Assert.True((SaveGame.GetCampaignAwards("forest", 3) & (1 << Awards.AWARD_ACE)) > 0);
		Assert.False(SaveGame.IsContinue(0));
		Assert.Contains("buttons: btn_result_menu btn_result_restart btn_result_next btn_share", Look());
	}

	[Fact]
	public void PauseMenuRestartsTheSameDealAndGoesBackToMenu()
	{
		Deal();
		string dealt = Table();
		Tap("stack_deck");
		Tap("btn_pause");
		Wait(1);
		Assert.True(board.pause);
		// Pause buttons here: Button0 resumes, Button1 restarts the deal, Button2 leaves for the
		// menu.
		Tap("Button0");
		Wait(1);
		Assert.False(board.pause);
		// Escape opens the pause menu, as btn_pause does.
		Key("Escape");
		Wait(1);
		Tap("Button1");
		Wait(6);
		Assert.Equal(dealt, Table());
		Tap("btn_pause");
		Wait(1);
		Tap("Button2");
		Wait(3);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(SaveGame.IsContinue(0));
	}

	[Fact]
	public void GiveUpInNoLimitShowsTheResultAndNewDealInFreePlay()
	{
		SaveGame.SetGameMode(Board.GAME_MODE_NOLIMIT);
		Deal();
		Tap("btn_pause");
		Wait(1);
		Tap("Button1");
		Wait(2);
		// In no-limit, Button1 gives up and shows the result instead of restarting.
		Assert.Equal(Board.GS_CONGRAT, board.state);

		SaveGame.SetGameMode(Board.GAME_MODE_FREEPLAY);
		Deal();
		int code = board.LevelCode;
		Tap("btn_pause");
		Wait(1);
		// In free play, Button2 deals anew instead of leaving.
		Tap("Button2");
		Wait(6);
		Assert.Equal(Board.GS_GAME, board.state);
		Assert.NotEqual(code, board.LevelCode);
	}

	[Fact]
	public void LeavingSavesAndTheMenuContinuesTheGame()
	{
		Deal();
		Drag("stack_deck", "stack_deck_flip");
		Tap("stack_deck");
		Wait(1);
		board.score = 750;
		string table = Table();
		int moves = board.moves;
		Tap("btn_pause");
		Wait(1);
		Tap("Button2");
		Wait(3);
		// With a game saved, the campaign button goes to the game scene, not the map.
		Tap("btn_campaign");
		Wait(3);
		Assert.Equal("game_screen_forest", Application.loadedLevelName);
		Tap("stack_deck");
		Wait(4);
		Assert.Equal(table, Table());
		Assert.Equal(750, board.score);
		Assert.Equal(moves, board.moves);
	}

	[Fact]
	public void NoLimitScoreCarriesToTheNextGame()
	{
		SaveGame.SetGameMode(Board.GAME_MODE_NOLIMIT);
		SaveGame.SetNoLimitScore(5000);
		Deal();
		Assert.Equal(5000, board.score);
		Tap("btn_pause");
		Wait(1);
		Tap("Button1");
		Wait(3);
		Assert.Equal(5000, SaveGame.GetNoLimitScore());
	}

	[Fact]
	public void TutorialLaysOutItsPosition()
	{
		Start("tutorial");
		Tap("stack_deck");
		Wait(1);
		var file = (Undo)new System.Xml.Serialization.XmlSerializer(typeof(Undo)).Deserialize(new System.IO.StringReader(Tutorial.instance.txt_scene));
		// The table after the first tap matches the tutorial's own saved scene.
		Assert.True(new Undo(board).Compare(file));
		Assert.Equal(52, file.cards.Count);
	}

	[Fact]
	public void HudShowsMovesScoreTimeAndCounts()
	{
		Deal();
		board.score = 1250;
		board.gametime = 125;
		PlayerPrefsM.SetInt("hint", 3);
		Wait(0.1f);
		string look = Look();
		Assert.Contains("txt_score: 1,250", look);
		// 125 seconds shows as 2:05.
		Assert.Contains("txt_time: 2:05", look);
		Assert.Contains("txt_moves: 0", look);
		Assert.Contains("txt_undocnt: +", look);
		Assert.Contains("txt_hintcnt: 3", look);
	}
}
