using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Menu, campaign, shop and service jobs 15-23, played from the host's scenes.</summary>
public class MenuTests : Playing
{
	static string Scene { get { return Application.loadedLevelName; } }

	[Fact]
	public void PlayMenuOpensEachModeAndContinuesASavedGame()
	{
		Start("menu");
		Tap("btn_campaign");
		Wait(2);
		Assert.Equal("map_screen", Scene);

		Start("menu");
		Tap("btn_freeplay");
		Wait(2);
		Assert.Equal("game_screen_forest", Scene);
		Assert.Equal(Board.GAME_MODE_FREEPLAY, SaveGame.GetGameMode());
		Tap("stack_deck");
		Wait(5);
		Tap("btn_pause");
		Wait(1);
		// In free play, Button3 leaves for the menu and keeps the game to continue.
		Tap("Button3");
		Wait(3);
		Assert.Equal("menu", Scene);
		Assert.True(SaveGame.IsContinue(Board.GAME_MODE_FREEPLAY));

		Tap("btn_freeplay");
		Wait(2);
		Assert.Equal("game_screen_forest", Scene);
		Start("menu");
		// New game drops the saved free-play game.
		Tap("btn_newgame");
		Wait(2);
		Assert.False(SaveGame.IsContinue(Board.GAME_MODE_FREEPLAY));
	}

	[Fact]
	public void MapShowsWorldTotalsUnlocksDragonAndPlaysAWorld()
	{
		for (int i = 1; i <= 16; i++) SaveGame.SetCampaignLevelScore("forest", i, 25000);
		Start("map_screen");
		// Sixteen forest levels at 25000 each unlock dragon but not aztec.
		Assert.False(Shown("lock_dragon"));
		Assert.True(Shown("lock_aztec"));
		Assert.Equal(1, MapMenuCamera.levelpos);
		Wait(1);
		Tap("btn_left");
		Wait(2);
		// 16 levels at 25000 make 400,000; 48 is three stars for each of the 16.
		Assert.Equal("400,000", Text("txt_world_score"));
		Assert.Equal("33/48", Text("txt_world_stars"));
		Tap("btn_play");
		Wait(2);
		Assert.Equal("game_screen_forest", Scene);
		// Playing from the map stores the world's level select as the previous scene.
		Assert.Equal("adventures_forest", PlayerPrefs.GetString("prev_scene"));
	}

	[Fact]
	public void MapPlayOnALockedWorldStaysOnTheMap()
	{
		Start("map_screen");
		// The world to the right is still locked, so play stays on the map.
		Tap("btn_right");
		Wait(2);
		Tap("btn_play");
		Wait(3);
		Assert.Equal("map_screen", Scene);
	}

	[Fact]
	public void LevelSelectShowsStarsAndLocksAndNextLevelFollows()
	{
		SaveGame.SetCampaignLevelScore("forest", 1, 7000);
		Start("adventures_forest");
		string look = Look();
		// 7000 on level 1 gives two stars and opens level 2, not level 3.
		Assert.Contains("level_1/star_2: *", look);
		Assert.DoesNotContain("level_1/star_3", look);
		Assert.DoesNotContain("level_2/lock", look);
		Assert.Contains("level_3/lock: locked", look);

		Tap("level_2");
		Wait(2);
		Tap("stack_deck");
		Wait(5);
		Assert.Equal(StarManager.GetLevelGenCode("forest", 2), board.EncodeLevelId(board.LevelCode));
		Assert.Equal(2, SaveGame.GetCampaignLevelIdx());
		// Space brings up the result screen, here and in the share test below.
		Key("Space");
		Wait(8);
		Tap("btn_result_next");
		Wait(3);
		Assert.Equal("adventures_forest", Scene);
		Assert.Equal(3, SaveGame.GetCampaignLevelIdx());
		Assert.Equal(StarManager.GetLevelGenCode("forest", 3), PlayerPrefs.GetString("LevelCode"));
	}

	[Fact]
	public void SettingsTogglesFollowThePreferences()
	{
		Start("menu");
		// With cleared preferences, music and sound start off; the first tap turns each on.
		Tap("toggle_music");
		Tap("toggle_sound");
		Tap("toggle_klondike3");
		Wait(1);
		string look = Look();
		Assert.Contains("music: music_menu", look);
		Assert.Contains("toggle_sound/arrow: sound on", look);
		Assert.Contains("toggle_klondike3/arrow: klondike3 on", look);
		Assert.DoesNotContain("klondike1 on", look);
		Assert.Equal(1, Find<AudioSource>("menu_sfx").volume);
		Assert.Equal(1, PlayerPrefsM.klondike3);
		// klondike1 and klondike3 exclude each other: turning on klondike1 clears klondike3 on the
		// next start.
		PlayerPrefsM.SetInt("klondike1", 1);
		Start("menu");
		Assert.Equal(0, PlayerPrefsM.klondike3);
		Tap("toggle_music");
		Tap("toggle_sound");
		Wait(1);
		Assert.False(Camera.main.audio.isPlaying);
		Assert.Equal(0, Find<AudioSource>("menu_sfx").volume);
	}

	[Fact]
	public void ShopSellsOnlyWhatIsPaid()
	{
		Start("menu");
		Wait(1);
		Assert.Contains("purchase help_20 not paid", Printed(() => { Tap("buy_help_20"); Wait(2); }));
		// An unpaid purchase grants nothing.
		Assert.Equal(0, PlayerPrefsM.undo);

		AndroidInAppPurchaseManager.MarkPaid("help_20");
		string printed = Printed(() => { Tap("buy_help_20"); Wait(2); });
		Assert.Contains("Analytics: transaction help_20", printed);
		Assert.Equal(20, PlayerPrefsM.undo);
		Assert.Equal(20, PlayerPrefsM.hint);
		Assert.Contains("shopok_20: +20 undos and hints", Look());
		Assert.Equal("20", Text("txt_menu_undo"));
		// An id outside the shop's list is refused with an error.
		Assert.Contains("Invalid Payment item error!", Printed(() => Shopping.instance.StartBuy("gold")));
	}

	[Fact]
	public void StoreRestoresWhatTheAccountOwnsAtStart()
	{
		AndroidInAppPurchaseManager.MarkPaid("removead");
		AndroidInAppPurchaseManager.MarkPaid("unlock_aztec");
		Start("menu");
		Wait(1);
		Assert.Equal(1, PlayerPrefsM.removead);
		// Items the account owns are restored when the menu starts, without tapping buy.
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockAztec"));
	}

	[Fact]
	public void SocialLikeInviteShareAndPlayGames()
	{
		Start("menu");
		Assert.Contains("OpenURL: http://www.facebook.com/", Printed(() => { Tap("btn_like"); Wait(1); }));
		Assert.Contains("Play Games leaderboard", Printed(() => { Tap("btn_leaderboard"); Wait(1); }));
		Assert.Contains("Play Games achievements", Printed(() => { Tap("btn_achievements"); Wait(1); }));
		bool connecting = false;
		string printed = Printed(() =>
		{
			Tap("btn_invite");
			// The connecting popup shows only briefly, so each of 60 frames is checked.
			for (int i = 0; i < 60; i++) { Host.Frames(1); connecting |= Shown("popup_connecting"); }
			Wait(3);
		});
		Assert.True(connecting);
		Assert.Contains("app request \"Invite your friends\"", printed);
		Assert.Contains("GET /me/apprequests", printed);

		SaveGame.SetGameMode(Board.GAME_MODE_NOLIMIT);
		Deal();
		Key("Space");
		Wait(8);
		printed = Printed(() => { Tap("btn_share"); Wait(2); });
		Assert.Contains("POST me/photos image=score.jpg", printed);
		Assert.Contains("message=My new solitaire result!", printed);
		// The share button hides once used.
		Assert.False(Shown("btn_share"));
	}

	[Fact]
	public void AdsShowBetweenDealsUnlessRemoved()
	{
		Assert.Contains("Analytics: started", Printed(() => Start("menu")));
		SaveGame.SetGameMode(Board.GAME_MODE_FREEPLAY);
		Deal();
		Tap("btn_pause");
		Wait(1);
		Assert.Contains("Ad shown: defaultZone", Printed(() => { Tap("Button2"); Wait(1); }));

		PlayerPrefsM.SetInt("removead", 1);
		// Wait for the new deal before pausing again.
		Wait(6);
		Tap("btn_pause");
		Wait(1);
		Assert.DoesNotContain("Ad shown", Printed(() => { Tap("Button2"); Wait(1); }));
	}

	[Fact]
	public void LoadingFadesRemembersTheWayBackAndExitQuits()
	{
		PlayerPrefsM.SetInt("music", 1);
		Start("menu");
		Wait(1);
		Assert.False(Loading.fading);
		Assert.Equal(1, Camera.main.audio.volume);
		Tap("btn_campaign");
		Wait(0.7f);
		// 0.7 s in, the fade has begun and the music fades with it.
		Assert.True(Loading.fading);
		Assert.True(Camera.main.audio.volume < 1);
		Wait(2);
		Assert.Equal("map_screen", Scene);
		Key("Escape");
		Wait(2);
		Assert.Equal("menu", Scene);
		// Escape on the menu asks whether to exit; No closes the question.
		Key("Escape");
		Wait(1);
		Tap("btn_exit_no");
		Wait(1);
		Assert.False(Shown("exit_question"));
		Key("Escape");
		Wait(1);
		Assert.False(Engine.quit);
		Key("Escape");
		// Escape with the question open quits at once, with no frame waited.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TextsComeFromTheDeviceLanguageOrTheDefault()
	{
		var culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("nl-NL");
		try { Start("menu"); }
		finally { CultureInfo.CurrentUICulture = culture; }
		TextMesh title = Find<TextMesh>("title");
		Assert.Equal("Klondike Solitaire", title.text);
		Assert.Equal(16f / 18f, title.characterSize, 3);
		// An unknown key comes back unchanged.
		Assert.Equal("@no_such_text", TextManager.instance.GetLoc("@no_such_text"));
		Assert.Equal("1,005,020", TextManager.instance.FormatNum(1005020));
		Assert.Equal("0", TextManager.instance.FormatNum(0));
	}
}
