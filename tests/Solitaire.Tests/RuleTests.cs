using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the game jobs rest on.</summary>
public class RuleTests : Playing
{
	[Fact]
	public void TableauTakesOneLowerOfTheOtherColourAndKingsOnEmpty()
	{
		Deal();
		// K_6 is refused on C_7 (same colour), on P_8 (not one lower) and on face-down T_7; C_Q is
		// refused on the empty tableau 5.
		Position("", "", "K_6", "C_7", "P_8", "#T_7", "", "C_Q", "T_K");
		Drag("stack_raw1", "stack_raw2");
		Drag("stack_raw1", "stack_raw3");
		Drag("stack_raw1", "stack_raw4");
		Drag("stack_raw6", "stack_raw5");
		Wait(1);
		Assert.Equal("K_6", Pile("stack_raw1"));
		Assert.Equal("", Pile("stack_raw5"));
		Assert.Equal("C_Q", Pile("stack_raw6"));
		Drag("stack_raw7", "stack_raw5");
		Drag("stack_raw2", "stack_raw3");
		Wait(1);
		Assert.Equal("T_K", Pile("stack_raw5"));
		Assert.Equal("P_8 C_7", Pile("stack_raw3"));
		Assert.Equal(2, board.moves);
	}

	[Fact]
	public void FoundationTakesOneCardAceFirstThenTheNextOfItsSuit()
	{
		Deal();
		// T_A starts on foundation 2; C_2 is refused on the empty foundation and on T_A, and T_4
		// cannot leave from under K_3.
		Position("", "", "C_2", "T_2", "K_A", "T_4 K_3", "", "", "", "", "T_A");
		Drag("stack_raw1", "stack_suit1");
		Drag("stack_raw1", "stack_suit2");
		Drag("T_4", "stack_suit3");
		Wait(1);
		Assert.Equal("C_2", Pile("stack_raw1"));
		Assert.Equal("T_4 K_3", Pile("stack_raw4"));
		Drag("stack_raw2", "stack_suit2");
		Drag("stack_raw3", "stack_suit1");
		Wait(1);
		Assert.Equal("T_A T_2", Pile("stack_suit2"));
		Assert.Equal("K_A", Pile("stack_suit1"));
		Assert.Equal(2 * Board.SCORE_PUT_SUIT, board.score);
	}

	[Fact]
	public void AFoundationPaysOncePerCardAndTheRecycleNeverGoesBelowZero()
	{
		Deal();
		Position("", "C_4 C_5", "T_A", "K_2");
		Drag("stack_raw1", "stack_suit1");
		Drag("stack_suit1", "stack_raw2");
		// T_A returns to the foundation it left, which does not pay again.
		Drag("stack_raw2", "stack_suit1");
		Wait(1);
		Assert.Equal("T_A", Pile("stack_suit1"));
		Assert.Equal(Board.SCORE_PUT_SUIT, board.score);
		board.score = 300;
		Tap("stack_deck");
		Wait(1);
		// A recycle from 300 stops at 0 rather than going negative.
		Assert.Equal(0, board.score);
		Assert.Equal(2, board.deck.GetSize());
	}

	[Fact]
	public void UndoChargesNothingWithoutAStepAndDeckHintsAreFree()
	{
		Deal();
		PlayerPrefsM.SetInt("undo", 2);
		PlayerPrefsM.SetInt("hint", 1);
		Tap("btn_undo");
		Wait(1);
		Assert.Equal(2, PlayerPrefsM.undo);
		Position("C_9 P_4", "", "P_K");
		Tap("btn_hint");
		Wait(0.6f);
		// A hint that only points at the stock costs nothing.
		Assert.Equal(1, PlayerPrefsM.hint);
		Assert.True(board.deck.cardlist.All(c => c.bimbam_delay > 0));
	}

	[Fact]
	public void AFaceDownCardOrAFullWastePutsNoEndToTheGame()
	{
		Deal();
		Position("", "", "#C_K", "K_K", "P_K", "T_K", "", "", "", "C_Q", "K_Q", "P_Q", "T_Q");
		Wait(2);
		Assert.Equal(Board.GS_GAME, board.state);
		// A card left in the waste also keeps the game going.
		Position("", "C_K", "", "K_K", "P_K", "T_K", "", "", "", "C_Q", "K_Q", "P_Q", "T_Q");
		Wait(2);
		Assert.Equal(Board.GS_GAME, board.state);
	}

	[Fact]
	public void AwardsLandOnTheirIndexesWithTheirBonuses()
	{
		Deal();
		Position("", "C_2 T_3 K_4 P_5 C_6", "P_7");
		for (int i = 0; i < 5; i++) Drag("stack_deck_flip", "stack_raw1");
		Wait(1);
		Assert.Equal("P_7 C_6 P_5 K_4 T_3 C_2", Pile("stack_raw1"));
		Assert.Equal(1, board.awards.activated[Awards.AWARD_SPEEDROT]);
		Assert.Equal(4, board.awards.activated[Awards.COMBO_DECKFLIP]);
		// Five tableau plays, the 10000 speed award, and combos of 1000, 2000, 3000 and 4000.
		Assert.Equal(5 * Board.SCORE_PUT_RAW + 10000 + 1000 * (1 + 2 + 3 + 4), board.score);

		Position("", "", "#C_5", "#K_5", "", "", "", "", "", "C_A", "K_A", "P_A", "T_A");
		Tap("stack_raw1");
		Tap("stack_raw2");
		Wait(1);
		Assert.Equal(1, board.awards.activated[Awards.COMBO_REVERSE]);
		Assert.Equal(1, board.awards.activated[Awards.AWARD_ACE]);
	}

	[Fact]
	public void ASavedGameLoadsWithItsAwardsTimeAndCode()
	{
		Deal();
		Tap("stack_deck");
		Wait(1);
		board.awards.activated[Awards.AWARD_ACE] = 1;
		board.gametime = 65;
		string code = board.EncodeLevelId(board.LevelCode);
		string waste = Pile("stack_deck_flip");
		board.savegame.Save(board);
		Start("game_screen_forest");
		Tap("stack_deck");
		// The saved game loads instead of a new deal.
		Wait(4);
		Assert.Equal(code, board.EncodeLevelId(board.LevelCode));
		Assert.Equal(waste, Pile("stack_deck_flip"));
		Assert.Equal(1, board.awards.activated[Awards.AWARD_ACE]);
		Assert.True(board.gametime >= 65);
	}
}
