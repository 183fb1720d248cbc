// The scenes as the engine would load them: each builder creates the GameObjects with the game's own
// components and sets the references their fields need; buttons are wired to the methods the code
// names. Popups are shown and hidden by their buttons' clips, as the scenes' animations do.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Host.Start hands this list to Engine.scenes. Build matches these strings, and every name that is
/// not menu, map_screen or adventures_* goes to Game, so tutorial builds a full game board too.
/// </summary>
public static class Scenes
{
	public static readonly string[] Names = {
		"menu", "map_screen", "adventures_forest", "adventures_dragon", "adventures_aztec",
		"game_screen_forest", "game_screen_dragon", "game_screen_aztec", "tutorial" };

	/// <summary>
	/// The index of the next free place in the button grid. Build resets it to zero, so each
	/// scene's first button lands in the top-left cell again.
	/// </summary>
	static int slot;
	/// <summary>
	/// The scene's loading object, made in Common. The back buttons of the map and adventure
	/// screens call LoadScene on it.
	/// </summary>
	static GameObject loading;
	/// <summary>
	/// The scene's main camera, set in Common. The scene builders then add their clips and
	/// controllers to it.
	/// </summary>
	static Camera camera;

	public static void Build(string scene)
	{
		slot = 0;
		// Common has to run first because it sets camera and loading, which Menu, Map, Adventures
		// and Game all read.
		Common(scene);
		if (scene == "menu") Menu();
		else if (scene == "map_screen") Map();
		else if (scene.StartsWith("adventures_")) Adventures();
		else Game(scene);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. Without a
	/// parent they are world coordinates.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component, new() { return go.AddComponent<T>(); }
	/// <summary>
	/// A clip carries only its name. Host.Look prints the name of the camera's music clip.
	/// </summary>
	static AudioClip Sound(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// The owner's existing Animation is reused, so one object can hold several clips, as the
	/// camera does with intro_1, intro_2 and starter.
	/// </summary>
	static AnimationClip Clip(GameObject owner, string name, float length)
	{
		var clip = new AnimationClip { name = name, length = length };
		(owner.GetComponent<Animation>() ?? Add<Animation>(owner)).AddClip(clip, name);
		return clip;
	}

	/// <summary>
	/// Returns the same clip, so a call can wrap Clip directly and still set what the clip moves
	/// and its start and end positions.
	/// </summary>
	static AnimationClip Move(AnimationClip clip, GameObject go, Vector3 from, Vector3 to)
	{
		clip.moves = go.transform;
		clip.from = from;
		clip.to = to;
		return clip;
	}

	/// <summary>
	/// The box is 0.05 thick in y and sx by sz across x and z. A Renderer is added with it.
	/// </summary>
	static BoxCollider Box(GameObject go, float sx, float sz)
	{
		Add<Renderer>(go);
		var box = Add<BoxCollider>(go);
		box.size = new Vector3(sx, 0.05f, sz);
		return box;
	}

	static TextMesh Text(string name, Transform parent, string text)
	{
		var t = Add<TextMesh>(Obj(name, parent));
		t.text = text;
		return t;
	}

	/// <summary>A button in the next free place of the screen's grid, so that no two overlap.</summary>
	static MenuButton Button(string name, Transform parent, GameObject target, string function, string parameter = "")
	{
		var go = Obj(name);
		// Eleven columns 2.4 apart start at x -12, and the rows go down in z from 9 in steps of
		// 1.2. For example, slot 13 is column 2 of row 1, at x = -12 + 2 * 2.4 = -7.2 and z = 9 -
		// 1.2 = 7.8. The place is given in world coordinates before the parent is attached.
		go.transform.position = new Vector3(-12 + (slot % 11) * 2.4f, 1, 9 - (slot / 11) * 1.2f);
		go.transform.parent = parent;
		slot++;
		// A 2 by 1 box inside a 2.4 by 1.2 cell leaves a gap of 0.4 in x and 0.2 in z between
		// neighbouring buttons.
		Box(go, 2, 1);
		var b = Add<MenuButton>(go);
		b.targetObject = target;
		b.targetFunction = function;
		b.targetParameter = parameter;
		return b;
	}

	/// <summary>The button's push clip shows and hides these objects.</summary>
	static MenuButton Shows(MenuButton b, GameObject[] shows, params GameObject[] hides)
	{
		// Each clip is named push_ plus the button's name and lasts 0.3 s. The shows and hides
		// lists come from the caller.
		b.clipPush = Clip(b.gameObject, "push_" + b.name, 0.3f);
		b.clipPush.shows.AddRange(shows);
		b.clipPush.hides.AddRange(hides);
		b.targetFastResponse = true;
		return b;
	}

	static MenuButton Toggle(string name, string preference, MenuButton.ToggleMode mode)
	{
		// A toggle targets no object or function. It is described by its mode and by
		// PreferenceValue, and its child text named arrow starts as the preference name followed
		// by "on".
		var b = Button(name, null, null, "");
		b.ArrowTogglemode = mode;
		b.PreferenceValue = preference;
		Text("arrow", b.transform, preference + " on");
		return b;
	}

	static void Common(string scene)
	{
		Add<PlayerPrefsM>(Obj("prefs"));
		Add<Control>(Obj("control"));
		var cam = Obj("Main Camera", null, 0, 20, 0);
		camera = Add<Camera>(cam);
		Add<AudioSource>(cam);
		Add<Animation>(cam);
		// The music clip is named after the scene, for example music_menu or
		// music_game_screen_forest.
		Add<MusicController>(cam).music = Sound("music_" + scene);
		loading = Obj("loading");
		Add<Loading>(loading).image = new Texture2D(4, 4);
		var texts = Obj("texts");
		var tm = Add<TextManager>(texts);
		tm.Default_language = "en";
		tm.Autoinit = new[] { Text("title", texts.transform, "@feedlinkcaption/16").transform };
		// These service objects are built only while Shopping.instance is null, so a later scene
		// load does not make a second set of them.
		if (Shopping.instance == null)
		{
			Add<Shopping>(Obj("shopping"));
			Add<GooglePaymentManager>(Obj("payment"));
			Add<GameCenter>(Obj("gamecenter"));
			Add<GooglePlayCenter>(Obj("googleplay"));
			Add<FacebookManager>(Obj("facebook"));
			Add<UnityAd>(Obj("unityad"));
			Add<ShowAdmob>(Obj("admob"));
		}
	}

	/// <summary>The shop's product buttons and its thank-you popup.</summary>
	static GameObject Shop(Transform parent)
	{
		var shop = Obj("shop", parent);
		var ms = Add<MenuShop>(shop);
		foreach (string item in new[] { "removead", "help_20", "help_50", "help_200", "unlock_dragon", "unlock_aztec" })
			Button("buy_" + item, shop.transform, shop, "StartBuy", item);
		var ok = Obj("popup_shopok", shop.transform);
		ms.popup_shopok = ok;
		var psok = Add<PopupShopOk>(ok);
		var panel = Obj("shopok_panel", ok.transform);
		// PopupShopOk gets its texts in this order: the general thank-you, then the 20, 50 and 200
		// bundle lines.
		psok.values = new[] {
			Text("shopok_done", panel.transform, "Thank you for your purchase!").gameObject,
			Text("shopok_20", panel.transform, "+20 undos and hints").gameObject,
			Text("shopok_50", panel.transform, "+50 undos and hints").gameObject,
			Text("shopok_200", panel.transform, "+200 undos and hints").gameObject };
		// The clip of shopok_pop shows the panel, and the clip of btn_shopok_close hides it again.
		psok.pop = Shows(Button("shopok_pop", ok.transform, null, ""), new[] { panel });
		Shows(Button("btn_shopok_close", panel.transform, null, ""), new GameObject[0], panel);
		// The panel starts inactive and becomes visible only when a clip shows it.
		panel.SetActive(false);
		return shop;
	}

	static void Menu()
	{
		Add<UnityAnalyticsManager>(Obj("analytics"));
		Clip(camera.gameObject, "menu_camera", 2);
		Add<PlayMenuAnimation>(camera.gameObject);
		var sfx = Obj("menu_sfx");
		Add<AudioSource>(sfx);
		Add<SfxController>(sfx).sfx = Sound("menu_click");

		var play = Obj("play_menu");
		var pm = Add<PlayMenu>(play);
		// PlayMenu keeps the continue button. Continue and reset call ToStartGame directly, while
		// the three game modes go through TryToStartGame.
		pm.continue_button = Button("btn_continue", play.transform, play, "ToStartGame", "continue");
		Button("btn_campaign", play.transform, play, "TryToStartGame", "campaign");
		Button("btn_nolimit", play.transform, play, "TryToStartGame", "nolimit");
		Button("btn_freeplay", play.transform, play, "TryToStartGame", "freeplay");
		Button("btn_newgame", play.transform, play, "ToStartGame", "reset");

		var main = Obj("main_menu");
		var mm = Add<MainMenu>(main);
		Button("btn_like", main.transform, main, "FacebookLike");
		Button("btn_achievements", main.transform, main, "ShowAchivments");
		Button("btn_leaderboard", main.transform, main, "ShowLeaderBoard");
		// Common named the service object facebook, so this button falls back to it by name when
		// FacebookManager.instance is null.
		Button("btn_invite", main.transform, FacebookManager.instance != null ? FacebookManager.instance.gameObject : GameObject.Find("facebook"), "InviteFriend", "");

		var exit = Obj("popup_exit");
		Add<PopupExit>(exit);
		var exitPanel = Obj("exit_panel", exit.transform, 0, -1, 0);
		Text("exit_question", exitPanel.transform, "Quit the game?");
		Button("btn_exit_yes", exitPanel.transform, exit, "Exit");
		// The panel slides up to y 0 to open, and the popup's own clip slides it back and hides it.
		var no = Button("btn_exit_no", exitPanel.transform, exit, "Close");
		// The close clip lasts 0.3 s, moves exit_panel from y 0 down to y -1, and lists the panel
		// among the objects it hides.
		var close = Move(Clip(exit, "exit_close", 0.3f), exitPanel, Vector3.zero, new Vector3(0, -1, 0));
		close.hides.Add(exitPanel);
		// Through multiAnim, btn_exit_no also starts the close clip on the popup object, besides
		// calling Close.
		no.multiAnim = new[] { new MenuButton.AnimationStarter { model = exit, anims = new[] { new MenuButton.selfAnimationStarter { anim = close } } } };
		mm.popup_exit = Shows(Button("btn_exit_popup", main.transform, null, ""), new[] { exitPanel });
		// The open clip that Shows made is given the opposite move, from y -1 up to 0.
		Move(mm.popup_exit.clipPush, exitPanel, new Vector3(0, -1, 0), Vector3.zero);
		// Inactive until btn_exit_popup's clip shows it.
		exitPanel.SetActive(false);

		Shop(null);
		var status = Add<MenuStatus>(Obj("menu_status"));
		status.txt_undo = new[] { Text("txt_menu_undo", status.transform, "") };
		status.txt_hint = new[] { Text("txt_menu_hint", status.transform, "") };

		Toggle("toggle_sound", "sound", MenuButton.ToggleMode.SingleToggle);
		Toggle("toggle_music", "music", MenuButton.ToggleMode.SingleToggle);
		// The two Klondike toggles name each other as ArrowFriends, which makes them a radio pair.
		// The sound and music toggles have no friends.
		var k1 = Toggle("toggle_klondike1", "klondike1", MenuButton.ToggleMode.RadioToggle);
		var k3 = Toggle("toggle_klondike3", "klondike3", MenuButton.ToggleMode.RadioToggle);
		k1.ArrowFriends = new[] { k3 };
		k3.ArrowFriends = new[] { k1 };

		var pc = Add<PopConnecting>(Obj("pop_connecting"));
		pc.popup_connecting = Text("popup_connecting", pc.transform, "Connecting...").gameObject;
		Add<MenuPurchaseRestore>(Obj("purchase_restore"));
		// The autoplayer object gets a 1 s clip named idle.
		Clip(Add<autoplayer>(Obj("autoplayer")).gameObject, "idle", 1);
	}

	/// <summary>The worlds lie side by side; the camera's clips move it from one to the next, and the map's buttons and texts ride with it.</summary>
	static void Map()
	{
		var cam = camera.gameObject;
		// Each world lies 40 units further along x: forest at 0, dragon at 40 and aztec at 80.
		Vector3 World(int i) { return new Vector3(40 * i, 0, 0); }
		Vector3 at = cam.transform.position;
		var mc = Add<MapMenuCamera>(cam);
		// Every clip lasts 1 s and starts from the camera's built position. For example,
		// map_dragon_aztec runs from at + (40,0,0) to at + (80,0,0). map_aztec_forest wraps back
		// to the start.
		mc.anims = new[] {
			Move(Clip(cam, "map_forest_dragon", 1), cam, at, at + World(1)),
			Move(Clip(cam, "map_dragon_aztec", 1), cam, at + World(1), at + World(2)),
			Move(Clip(cam, "map_aztec_forest", 1), cam, at + World(2), at) };
		var map = Obj("map_menu", cam.transform);
		var mm = Add<MapMenu>(map);
		// Returns to the menu through the loading object. The arrow and play buttons below call
		// methods on the camera's object instead.
		mm.btn_back = Button("btn_back", map.transform, loading, "LoadScene", "menu");
		Button("btn_left", map.transform, cam, "ArrowLeft");
		Button("btn_right", map.transform, cam, "ArrowRight");
		var play = Button("btn_play", map.transform, cam, "Play");
		mm.txt_score = Text("txt_world_score", map.transform, "").transform;
		mm.txt_stars = Text("txt_world_stars", map.transform, "").transform;
		mm.txt_medals = Text("txt_world_medals", map.transform, "").transform;
		// A world's lock lies over where btn_play passes at that world, nearer the camera, so it takes the tap.
		GameObject Lock(string world, int i)
		{
			var sign = Text("lock_" + world, null, world + " locked").gameObject;
			// The sign sits one unit above btn_play's built position, shifted by the world's
			// offset. The dragon lock, for example, is at play + (40, 1, 0).
			sign.transform.position = play.transform.position + World(i) + new Vector3(0, 1, 0);
			// At 2.2 by 1.1, the lock's box is larger than the button's 2 by 1 box, so it covers
			// the button from every side.
			Box(sign, 2.2f, 1.1f);
			return sign;
		}
		mm.lock_Forest = Lock("forest", 0);
		mm.lock_Dragon = Lock("dragon", 1);
		mm.lock_Aztec = Lock("aztec", 2);
	}

	static void Adventures()
	{
		// The sixteen level buttons take slots 0 to 15, which is a full row of eleven plus five in
		// the second row.
		for (int i = 1; i <= 16; i++)
		{
			var b = Button("level_" + i, null, null, "PlayLevel");
			// The button targets its own object, so PlayLevel is called where LevelLauncherItem is
			// added.
			b.targetObject = b.gameObject;
			Add<LevelLauncherItem>(b.gameObject);
			foreach (string child in new[] { "star_1", "star_2", "star_3" }) Add<Renderer>(Text(child, b.transform, "*").gameObject);
			var lockSign = Text("lock", b.transform, "locked").gameObject;
			// The lock sign sits half a unit above its button, and its 1 by 0.5 box covers only
			// the middle of the button's 2 by 1 box.
			lockSign.transform.localPosition = new Vector3(0, 0.5f, 0);
			Box(lockSign, 1, 0.5f);
		}
		// This button takes slot 16, the sixth place of the second row.
		Button("btn_back", null, loading, "LoadScene", "map_screen");
	}

	/// <summary>
	/// The effect object is made without Obj and is passed to Engine.MakeAsset. TimeBomb's time is
	/// set to 1.
	/// </summary>
	static GameObject ScoreEffect(string name, string anim, string text)
	{
		var go = new GameObject(name);
		Engine.MakeAsset(go);
		Add<Renderer>(go);
		Add<AlphaSort>(go);
		Add<TimeBomb>(go).time = 1;
		var a = Obj(anim, go.transform);
		Text(text, a.transform, "");
		// The text has a _shadow twin. Host.Look skips any text whose name ends in _shadow.
		Text(text + "_shadow", a.transform, "");
		return go;
	}

	static void Game(string scene)
	{
		// Only the tutorial scene gets a Tutorial object. The rest of the board is the same for
		// every game scene.
		if (scene == "tutorial") Add<Tutorial>(Obj("tutorial"));
		var board = Obj("board");
		var b = Add<Board>(board);
		Add<AudioSource>(board);
		b.music_game = Sound("music_game");
		b.music_result = Sound("music_result");
		b.SFX_AWARD = Sound("award");
		b.SFX_FALSE_BEEP = Sound("false_beep");
		b.SFX_FLIP = new[] { Sound("flip") };
		b.SFX_CARDLIFT_UP = new[] { Sound("lift_up") };
		b.SFX_CARDLIFT_DOWN = new[] { Sound("lift_down") };
		b.SFX_DEAL_SINGLE = new[] { Sound("deal") };
		b.scoreeffect_positive = ScoreEffect("score_positive", "flying_score_pos_anim", "text_score_pos");
		b.scoreeffect_negative = ScoreEffect("score_negative", "flying_score_neg_anim", "text_score_neg");

		// The hand gets a Renderer and a Stack but no BoxCollider, unlike the piles that Pile
		// makes. Host.Look lists it only while it holds cards.
		var hand = Obj("stack_hand", board.transform);
		Add<Renderer>(hand);
		Add<Stack>(hand);
		Pile("stack_deck", board, -6, -8);
		// btn_turn is an empty child of the deck pile, found by name through GUIH.FindTransform.
		Obj("btn_turn", GUIH.FindTransform(board.transform, "stack_deck"));
		Pile("stack_deck_flip", board, -4, -8);
		// The suit piles stand at x 0, 2, 4 and 6, on the same row (z -8) as the deck at -6 and
		// the flipped deck at -4. The seven raw piles run from x -6 (i = 1) to x 6 (i = 7) at z
		// -5.
		for (int i = 1; i <= 4; i++) Pile("stack_suit" + i, board, 2 * i - 2, -8);
		for (int i = 1; i <= 7; i++) Pile("stack_raw" + i, board, 2 * i - 8, -5);
		var cards = Obj("cards_lost_city", board.transform);
		// 4 suits by 13 values make 52 cards, named suit_value, such as C_A, P_10 or T_K. Each
		// gets a 1 by 1.4 box.
		foreach (string suit in new[] { "C", "K", "P", "T" })
			foreach (string value in "A,2,3,4,5,6,7,8,9,10,J,Q,K".Split(','))
			{
				var card = Obj(suit + "_" + value, cards.transform);
				Box(card, 1, 1.4f);
				Add<Card>(card);
			}

		var cc = Add<CamController>(camera.gameObject);
		cc.board = b;
		// Two intro clips of 3 s each and a 1 s starter, all held by the camera's Animation.
		cc.intro = new[] { Clip(camera.gameObject, "intro_1", 3), Clip(camera.gameObject, "intro_2", 3) };
		cc.starter = Clip(camera.gameObject, "starter", 1);

		var hud = Obj("top_hud");
		var h = Add<topHud>(hud);
		var awards = Add<Awards>(hud);
		Add<AudioSource>(hud);
		Add<Aligner>(hud);
		var gui = h.gui_root = Obj("gui_root", hud.transform);
		// The hide clip deactivates gui_root and the show clip activates it. The pause-hide and
		// pause-show buttons get no clips.
		h.btn_TopHide = Shows(Button("btn_top_hide", hud.transform, null, ""), new GameObject[0], gui);
		h.btn_TopShow = Shows(Button("btn_top_show", hud.transform, null, ""), new[] { gui });
		h.btn_TopPauseHide = Button("btn_top_pause_hide", hud.transform, null, "");
		h.btn_TopPauseShow = Button("btn_top_pause_show", hud.transform, null, "");
		TextMesh Hud(string name) { return Text(name, gui.transform, ""); }
		// Each HUD value has a separate shadow text with the same parent.
		h.txt_moves = Hud("txt_moves"); h.txt_moves_shadow = Hud("txt_moves_shadow");
		h.txt_score = Hud("txt_score"); h.txt_score_shadow = Hud("txt_score_shadow");
		h.txt_time = Hud("txt_time"); h.txt_time_shadow = Hud("txt_time_shadow");
		h.txt_undocnt = Hud("txt_undocnt"); h.txt_undocnt_shadow = Hud("txt_undocnt_shadow");
		h.txt_hintcnt = Hud("txt_hintcnt"); h.txt_hintcnt_shadow = Hud("txt_hintcnt_shadow");
		h.again = Text("again", gui.transform, "again").gameObject;
		Button("btn_hint", gui.transform, hud, "TopHint");
		Button("btn_undo", gui.transform, hud, "TopUndo");
		MenuButton Badge(string name) { return Button(name, hud.transform, null, ""); }
		awards.AceAward = Badge("award_ace");
		awards.KingAward_C = Badge("award_king_c"); awards.KingAward_K = Badge("award_king_k");
		awards.KingAward_P = Badge("award_king_p"); awards.KingAward_T = Badge("award_king_t");
		awards.SpeedAward = Badge("award_speed");
		awards.DeckFlip = new MenuButton[5];
		awards.Reverse = new MenuButton[5];
		// DeckFlip[i] gets the button combo_deck_i and Reverse[i] gets combo_flip_i, five of each.
		for (int i = 0; i < 5; i++) { awards.DeckFlip[i] = Badge("combo_deck_" + i); awards.Reverse[i] = Badge("combo_flip_" + i); }

		var shopPopup = Obj("shop_popup");
		Shop(shopPopup.transform);
		h.btn_popup_shop = Shows(Button("btn_popup_shop", hud.transform, null, ""), new[] { shopPopup });
		Shows(Button("btn_shop_close", shopPopup.transform, hud, "ShopClosed"), new GameObject[0], shopPopup);
		// The shop popup starts inactive until btn_popup_shop's clip shows it. btn_shop_close
		// hides it and calls ShopClosed on the HUD.
		shopPopup.SetActive(false);

		var pause = Obj("menu_pause");
		var pm = Add<PauseMenu>(pause);
		var panel = Obj("pause_panel", pause.transform);
		// btn_action is made at the root, not under menu_pause. It only keeps a reference to the
		// pause panel's close button.
		var ba = Add<BtnAction>(Obj("btn_action"));
		var close = Shows(Button("btn_pause_close", panel.transform, null, ""), new GameObject[0], panel);
		Add<Renderer>(Obj("close_icon", close.transform));
		ba.closebtn = close;
		var buttons = new GameObject[4];
		// Button0 to Button3 each call the method of the same name on the pause object, and their
		// clips hide the panel.
		for (int i = 0; i < 4; i++) buttons[i] = Shows(Button("Button" + i, panel.transform, pause, "Button" + i), new GameObject[0], panel).gameObject;
		// The fourth pause button is listed both as hidden for campaign and as hidden for no-limit
		// games.
		pm.hide_campaign = new[] { buttons[3] };
		pm.hide_nolimit = new[] { buttons[3] };
		h.btn_Pause = Shows(Button("btn_pause", gui.transform, hud, "TopPause"), new[] { panel });
		// Shows turned targetFastResponse on, and it is turned back off for the pause button
		// alone.
		h.btn_Pause.targetFastResponse = false;
		panel.SetActive(false);

		var congrat = Obj("congratulations");
		var cg = Add<Congratulations>(congrat);
		cg.text_score = Text("text_score", congrat.transform, "");
		cg.text_score_shadow = Text("text_score_shadow", congrat.transform, "");
		cg.text_gametime = Text("text_gametime", congrat.transform, "");
		cg.text_gametime_shadow = Text("text_gametime_shadow", congrat.transform, "");
		cg.highscore = Text("highscore", congrat.transform, "New high score!").gameObject;
		cg.scorebeep = Sound("score_beep");
		cg.scorebeep_delay = 0.1f;
		MenuButton Result(string name) { return Button(name, congrat.transform, null, ""); }
		cg.btn_highscore = Result("result_highscore");
		cg.btn_star1 = Result("result_star1"); cg.btn_star2 = Result("result_star2"); cg.btn_star3 = Result("result_star3");
		cg.btn_king1 = Result("result_king1"); cg.btn_king2 = Result("result_king2");
		cg.btn_king3 = Result("result_king3"); cg.btn_king4 = Result("result_king4");
		cg.btn_speed = Result("result_speed"); cg.btn_ace = Result("result_ace");

		var score = Obj("score_menu");
		var sm = Add<ScoreMenu>(score);
		var result = Obj("result_panel", score.transform);
		// result_main's clip shows the result panel. Each of the three result buttons hides it
		// again.
		cg.btn_main = Shows(Result("result_main"), new[] { result });
		string[] results = { "btn_result_menu", "btn_result_restart", "btn_result_next" };
		// With i from 1 to 3, btn_result_menu calls Button1, btn_result_restart calls Button2 and
		// btn_result_next calls Button3 on the score menu.
		for (int i = 1; i <= 3; i++) Shows(Button(results[i - 1], result.transform, score, "Button" + i), new GameObject[0], result);
		// The restart button is found again by name under the result panel, so hide_nolimit holds
		// only it.
		sm.hide_nolimit = new[] { GUIH.FindTransform(result.transform, "btn_result_restart").gameObject };
		sm.btn_facebookshare = Button("btn_share", score.transform, score, "FacebookShare").gameObject;
		sm.btn_facebookshare_finish = Button("share_done", score.transform, null, "");
		sm.btn_facebookshare_off = Obj("btn_share_off", score.transform);
		result.SetActive(false);
	}

	/// <summary>
	/// At 1.2 by 1.6, a pile's box is a little larger than a card's 1 by 1.4 box.
	/// </summary>
	static void Pile(string name, GameObject board, float x, float z)
	{
		var go = Obj(name, board.transform, x, 0, z);
		Box(go, 1.2f, 1.6f);
		Add<Stack>(go);
	}
}
