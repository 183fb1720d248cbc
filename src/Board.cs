/*
 * Runs one Klondike solitaire table as a Unity component. Update drives a state machine that parks
 * the cards, deals a deck shuffled from a seed held as a six-character level code, runs play, then
 * auto-finishes the foundations and shows the result. During play, a touch press goes to PickUp,
 * which lifts cards into the hand stack or turns the stock. A release goes to PutDown, which
 * checks the drop target and passes the cards to ReleaseCards to move and score them. Score, moves
 * and game time are fields that these steps change and Update sends to the HUD; undo snapshots
 * live on savegame.undolist, and AwardLaunch, ComboStep and ComboReset share the counters on the
 * Awards component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Other scripts reach this table through the static instance; OnApplicationQuit and
/// OnApplicationPause route through Save.
/// </summary>
public class Board : MonoBehaviour
{
	public AudioClip music_game;
	public AudioClip music_result;

	/// <summary>
	/// Prefabs spawned by ShowCardScore for gains and for losses; each must contain the animated
	/// child and the two TextMesh children that ShowCardScore looks up by name.
	/// </summary>
	public GameObject scoreeffect_positive;
	public GameObject scoreeffect_negative;
    /// <summary>
    /// Seconds added every frame in Update, even while timer is counting down; nothing in this
    /// class resets it.
    /// </summary>
    public float delaytime = 0;

    /// <summary>
    /// First child of the deck stack. It is shown, together with the deck's collider, only while
    /// isTurnButtonActive holds, so a tap on the empty stock can recycle the waste.
    /// </summary>
    GameObject turn_button;

    public AudioClip SFX_AWARD;
    public AudioClip[] SFX_FLIP;
    public AudioClip[] SFX_CARDLIFT_UP;
    public AudioClip[] SFX_CARDLIFT_DOWN;
    public AudioClip[] SFX_DEAL_SINGLE;
    public AudioClip SFX_FALSE_BEEP;

	/// <summary>
	/// Game modes as read from PlayerPrefsM.game_mode. Tutorial is forced in Awake, campaign keeps
	/// a best score per level, and no-limit carries its score from one game to the next.
	/// </summary>
	public const int GAME_MODE_CAMPAIGN = 0;
	public const int GAME_MODE_NOLIMIT = 1;
	public const int GAME_MODE_FREEPLAY = 2;
	public const int GAME_MODE_TUTORIAL = 3;
    
	/// <summary>
	/// Points per action: a foundation placement (paid once per card, guarded by Card.suited),
	/// turning up a tableau card, moving a waste card onto the tableau, and the penalty for
	/// recycling the waste into the stock.
	/// </summary>
	public const int SCORE_PUT_SUIT = 500;
	public const int SCORE_FLIP = 250;
	public const int SCORE_PUT_RAW = 250;
	public const int SCORE_DECKFLIP1 = -750;

	/// <summary>
	/// Seconds ShowCardScore waits before spawning the floating score for the matching action.
	/// </summary>
	public const float SCORE_PUT_SUIT_WAIT = 0.2f;
	public const float SCORE_FLIP_WAIT = 0.1f;
	public const float SCORE_PUT_RAW_WAIT = 0.1f;
	public const float SCORE_DECKFLIP1_WAIT = 0.2f;

    /// <summary>
    /// Values of state, stepped through by Update in this order; while timer is positive the
    /// machine stays on the current state.
    /// </summary>
    public const int GS_INTRO = 0;
    public const int GS_INIT = 1;
    public const int GS_SHARE = 2;
    public const int GS_GAME = 3;
    public const int GS_PUTUP = 4;
    public const int GS_CONGRAT = 5;

    /// <summary>
    /// Bit flags for ComboStep and ComboReset; COMBO_ALL is the two ORed together.
    /// </summary>
    public const int COMBO_FLIP = 1;
    public const int COMBO_DECK = 2;
    public const int COMBO_ALL = 3;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken Board.
    /// </summary>
    [HideInInspector]
    public static Board instance;
    /// <summary>
    /// deck is the face-down stock, deck_flip the waste it turns onto, and hand the temporary stack
    /// that holds cards while they are dragged; hand is left out of allstacks.
    /// </summary>
    public Stack deck;
    public Stack deck_flip;
    public Stack hand;
    Transform cards;
    /// <summary>
    /// Holds one of the GS_ constants; it is public, so other scripts can read or set it.
    /// </summary>
    public int state = 0;
    /// <summary>
    /// Countdown in seconds; while it is positive, Update only decrements it and skips the state
    /// machine, the score floor and the HUD refresh.
    /// </summary>
    public float timer = 0;
    public List<Card> cardlist;
    public List<Stack> rawstacks;
    public List<Stack> suitstacks;
    public List<Stack> allstacks;

    /// <summary>
    /// Draw-three mode: a stock tap moves up to three cards to the waste instead of one.
    /// </summary>
    public bool klondike3 = false;
    public bool pause;
    public bool undo;

    /// <summary>
    /// Seed of the current deal, from 0 to 31^6 - 1; the player sees it in its encoded
    /// six-character form.
    /// </summary>
    public int LevelCode = 0;
    /// <summary>
    /// 31-character alphabet for level codes. A character's index is its digit value, so a code is
    /// a six-digit base-31 number, most significant digit first.
    /// </summary>
    private string lvlcodechr = "0123456789bcdfghjklmnpqrstvwxyz";

    public SaveGame savegame;
    public Undo latest_hint_used;
    public Awards awards;

    /// <summary>
    /// Integer power by repeated multiplication; an m of zero or less gives 1. With the
    /// 31-character alphabet, 31^6 = 887,503,681 still fits an int.
    /// </summary>
    int pow(int n, int m)
    {
        int v = 1;
        for (int i = 0; i < m; i++)
        {
            v *= n;
        }
        return v;
    }

    /// <summary>
    /// Reads a code as base 31. Any length other than six, or a character outside the alphabet
    /// (matching is case-sensitive), gives -1. Worked: "000010" has '1' (index 1) at position 4, so
    /// the value is 1 × 31^(5-4) = 31.
    /// </summary>
    public int DecodeLevelId(string id)
    {
        if (id.Length != 6)
        {
            return -1;
        }
        int v = 0;
        for (int i = 0; i < 6;i++)
        {
            bool found = false;
            for (int j=0;j<lvlcodechr.Length;j++)
            {
                if (lvlcodechr[j] == id[i])
                {
                    found = true;
                    v += pow(lvlcodechr.Length, 5 - i) * j;
                }
            }
            if (!found)
            {
                return -1;
            }
        }
        return v;
    }

    /// <summary>
    /// Builds the code from the least significant digit, prepending each remainder so the result
    /// reads most significant first. Worked: 31 gives remainder 0, then 1, then zeros, producing
    /// "000010". Exactly six digits are emitted, so an id of 31^6 or more keeps only its low six
    /// digits.
    /// </summary>
    public string EncodeLevelId(int id)
    {
        string resp = string.Empty;
        for (int i = 0; i < 6;i++)
        {
            resp = string.Empty + lvlcodechr[id % lvlcodechr.Length] + resp;
            id /= lvlcodechr.Length;
        }
        return resp;
    }

    Transform FindTransform(string name)
    {
        return GUIH.FindTransform(transform, name);
    }

	/// <summary>
	/// Quit and pause both go through Save, which writes only during GS_GAME.
	/// </summary>
	void OnApplicationQuit()
	{
		Save ();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Save ();
	}

	/// <summary>
	/// Awake runs before Start, so a scene whose name contains "tutorial" has its game mode forced
	/// before Start reads it to choose draw-three.
	/// </summary>
	void Awake () 
    {
        instance = this;
		if (Application.loadedLevelName.Contains ("tutorial"))
		{
			PlayerPrefsM.SetInt("game_mode", GAME_MODE_TUTORIAL);
		}
    }

    /// <summary>
    /// True only during play when the stock is empty and the waste holds at least two cards, the
    /// same test PickUp uses before recycling the waste.
    /// </summary>
    bool isTurnButtonActive()
    {
        return state == GS_GAME && deck.GetSize() == 0 && deck_flip.GetSize() > 1;
    }

	/// <summary>
	/// Resolves every stack by child name, which must match the scene exactly, and collects each
	/// Card under "cards_lost_city". allstacks ends up ordered as stock, waste, seven tableau
	/// piles, then four foundations. The state is left at GS_INTRO with the turn button and its
	/// collider off.
	/// </summary>
	void Start () 
    { 
        msc = Camera.main.GetComponent<MusicController>();

		// The tutorial always plays draw-one, campaign asks StarManager about this level, and the
		// other modes use the saved player setting.
		if (PlayerPrefsM.game_mode == GAME_MODE_TUTORIAL)
		{
			klondike3 = false;
		} 
		else 
		{
			if (PlayerPrefsM.game_mode == GAME_MODE_CAMPAIGN)
			{
				klondike3 = StarManager.isLevelKlondike3(Application.loadedLevelName, SaveGame.GetCampaignLevelIdx());
			} 
			else 
			{
				klondike3 = PlayerPrefsM.klondike3 > 0;
			}
		}
        hud = topHud.instance;
        handon = false;
        undo = false;
        pause = false;

        awards = topHud.instance.GetComponent<Awards>();

        hand = FindTransform("stack_hand").GetComponent<Stack>();
        deck = FindTransform("stack_deck").GetComponent<Stack>();
        deck_flip = FindTransform("stack_deck_flip").GetComponent<Stack>();
        cards = GUIH.FindTransform(transform, "cards_lost_city");
        cardlist = new List<Card>();
        rawstacks = new List<Stack>();
        suitstacks = new List<Stack>();
        
        
        // GetComponentsInChildren also returns the root, so only objects that carry a Card
        // component are kept.
        Transform[] list = cards.GetComponentsInChildren<Transform>();
        foreach (Transform t in list)
        {
            Card card = t.GetComponent<Card>();
            if (card!=null)
            {
                cardlist.Add(card);
            }
        }
        Debug.Log("Loaded cards: "+cardlist.Count);
        rawstacks.Add(FindTransform("stack_raw1").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw2").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw3").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw4").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw5").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw6").GetComponent<Stack>());
        rawstacks.Add(FindTransform("stack_raw7").GetComponent<Stack>());

        suitstacks.Add(FindTransform("stack_suit1").GetComponent<Stack>());
        suitstacks.Add(FindTransform("stack_suit2").GetComponent<Stack>());
        suitstacks.Add(FindTransform("stack_suit3").GetComponent<Stack>());
        suitstacks.Add(FindTransform("stack_suit4").GetComponent<Stack>());
        allstacks = new List<Stack>();
        allstacks.Add(deck);
        allstacks.Add(deck_flip);
        // Needs deck to be found first; the button's parent is the deck, whose collider is
        // switched together with it.
        turn_button = deck.transform.GetChild(0).gameObject;
        for (int i = 0; i < rawstacks.Count;i++)
        {
            allstacks.Add(rawstacks[i]);
        }
        for (int i = 0; i < suitstacks.Count; i++)
        {
            allstacks.Add(suitstacks[i]);
        }
        Loading.state = 0;
        state = GS_INTRO;

        turn_button.SetActive(false);
        turn_button.transform.parent.collider.enabled = false;
    }

    /// <summary>
    /// Award types below Awards.COMBO_REVERSE fire once, then stay blocked after awards.activated
    /// marks them, while combo types can fire again. Types up to AWARD_SPEEDROT add their base
    /// score from award_scores.
    /// </summary>
    private void AwardLaunch(int type)
    {
        if (type < Awards.COMBO_REVERSE && awards.activated[type] > 0)
        {
            return;
        }
        Debug.Log("Launch award: "+type);
        
        awards.StartAward(this, type);
        if (type <= Awards.AWARD_SPEEDROT)
        {
            score += awards.award_scores[type];
        }

        // Caps each combo counter at 6 before it is used as a multiplier, so a combo pays at most
        // five times its base award.
        if (awards.combo_putdown_cnt - 2 > 4)
        {
            awards.combo_putdown_cnt = 6;
        }
        if (awards.combo_flipup_cnt - 2 > 4)
        {
            awards.combo_flipup_cnt = 6;
        }

        // The combo bonus grows with the streak: a third waste-to-table move in a row (putdown
        // count 3) adds award_scores × 2.
        if (type == Awards.COMBO_DECKFLIP)
        {
            score += awards.award_scores[type] * (awards.combo_putdown_cnt - 1);
        }
        if (type == Awards.COMBO_REVERSE)
        {
            score += awards.award_scores[type] * (awards.combo_flipup_cnt - 1);
        }
    }

    /// <summary>
    /// Clears the counters named by the flag bits; COMBO_DECK | COMBO_FLIP clears both.
    /// </summary>
    private void ComboReset(int op)
    {
        if ((op & COMBO_FLIP) == COMBO_FLIP)
        {
            awards.combo_flipup_cnt = 0;
        }
        if ((op & COMBO_DECK) == COMBO_DECK)
        {
            awards.combo_putdown_cnt = 0;
        }
    }

    /// <summary>
    /// Advances each named counter and launches its combo award from the second step in a row
    /// onward. Two tableau cards turned up in a row give a flip count of 2, and AwardLaunch adds
    /// award_scores[COMBO_REVERSE] × 1.
    /// </summary>
    private void ComboStep(int op)
    {
        if ((op & COMBO_FLIP) == COMBO_FLIP)
        {
            awards.combo_flipup_cnt += 1;
            if (awards.combo_flipup_cnt > 1)
            {
                AwardLaunch(Awards.COMBO_REVERSE);
            }
        }
        if ((op & COMBO_DECK) == COMBO_DECK)
        {
            awards.combo_putdown_cnt += 1;
            if (awards.combo_putdown_cnt > 1)
            {
                AwardLaunch(Awards.COMBO_DECKFLIP);
            }
        }
    }

    /// <summary>
    /// Snapshots the board before a move. If the snapshot equals the newest entry nothing is added,
    /// so taps that change nothing do not grow the list. Clears the HUD hint because the board may
    /// be about to change.
    /// </summary>
    public void PushUndo()
    {
        Undo u = new Undo(this);
        
        if (savegame.undolist.Count > 0)
        {
            if (u.Compare(savegame.undolist[savegame.undolist.Count - 1]))
            {
                return;
            }
        }
        hud.ResetHint();
        savegame.undolist.Add(u);
    }

    /// <summary>
    /// Same snapshot rule as PushUndo, but leaves the HUD hint alone.
    /// </summary>
    public void PushUndoSave()
    {
        Undo u = new Undo(this);
        if (savegame.undolist.Count > 0)
        {
            if (u.Compare(savegame.undolist[savegame.undolist.Count - 1]))
            {
                return;
            }
        }
        savegame.undolist.Add(u);
    }

    /// <summary>
    /// Replaces the dealt layout with the tutorial scene, an Undo serialized as XML in
    /// Tutorial.instance.txt_scene. It then restarts every card's animation from a point above the
    /// table.
    /// </summary>
    public void TutorialSetup()
    {
        ComboReset(COMBO_DECK | COMBO_FLIP);
        XmlSerializer ser = new XmlSerializer(typeof(Undo));
        using (StringReader reader = new StringReader(Tutorial.instance.txt_scene))
        {
            Undo u = ser.Deserialize(reader) as Undo;
            u.Restore(this);
            Debug.LogWarning("Restore tutorial!");
            for (int i = 0; i < allstacks.Count; i++)
            {
                Stack s = allstacks[i];
                for (int j = 0; j < s.cardlist.Count; j++)
                {
                    s.cardlist[j].pos = Vector3.zero;
                    // Tableau cards start from z 10 and all others from z -10, each at height 10;
                    // rot is set to its target so the cards slide in without spinning.
                    if (s.type == Stack.STACK_RAW)
                    {
                        s.cardlist[j].pos.z = 10;
                    }
                    else
                    {
                        s.cardlist[j].pos.z = -10;
                    }
                    s.cardlist[j].pos.y = 10;
                    s.cardlist[j].rot = s.cardlist[j].trgrot;
                    // Staggers the cards in a stack by index: index 0 waits 0.05 s and index 3
                    // waits 0.2 s.
                    s.cardlist[j].delay = 0.05f + j * 0.05f;
                }
            }
        }
        hud.ResetHint();
    }

    /// <summary>
    /// Costs one from the stored undo allowance and does nothing when the allowance is zero. The
    /// newest entry equals the current board when the last pick-up changed nothing, so it is
    /// dropped first and the entry beneath is restored instead.
    /// </summary>
    public void PopUndo()
    {
        int undo_cnt = PlayerPrefsM.undo;
        if (savegame.undolist.Count > 0 && undo_cnt > 0)
        {
            Undo u = savegame.undolist[savegame.undolist.Count - 1];
            Undo u2 = new Undo(this);
            if (u2.Compare(u))
            {
                savegame.undolist.Remove(u);
            }
            // If dropping the matching entry emptied the list, nothing is restored and the
            // allowance is kept.
            if (savegame.undolist.Count > 0)
            {
                ComboReset(COMBO_DECK | COMBO_FLIP);
                u = savegame.undolist[savegame.undolist.Count - 1];
                u.Restore(this);
                savegame.undolist.Remove(u);
                PlayerPrefsM.SetInt("undo", undo_cnt - 1);
                hud.ResetHint();
            }
        }      
    }

    /// <summary>
    /// Restores and removes the newest snapshot without checking the undo allowance or comparing it
    /// with the current board.
    /// </summary>
    public void PopUndoSave()
    {
        Undo u;
        if (savegame.undolist.Count > 0)
        {
            u = savegame.undolist[savegame.undolist.Count - 1];
            if (savegame.undolist.Count > 0)
            {
                ComboReset(COMBO_DECK | COMBO_FLIP);
                u = savegame.undolist[savegame.undolist.Count - 1];
                u.Restore(this);
                savegame.undolist.Remove(u);
            }
        }
    }

    /// <summary>
    /// Handles a touch press during play. One raycast of up to 1000 units finds either a card or a
    /// stack collider, and every card hit first pushes an undo snapshot.
    /// </summary>
    void PickUp()
    {
        if (pause)
            return;
        Card target_card = null;
        Stack target_stack = null;
        Ray ray_cards = Camera.main.ScreenPointToRay(Control.touch);
        RaycastHit hit;
        if (Physics.Raycast(ray_cards, out hit, 1000))
        {
            target_card = hit.transform.GetComponent<Card>();
            target_stack = hit.transform.GetComponent<Stack>();

            if (target_card)
            {
                PushUndo();
                if (target_card.stack == deck)
                {
                    // A stock tap is ignored while the stock's last card still has an animation
                    // delay pending.
                    if (deck.GetLastDR().delay <= 0)
                    {
                        ComboReset(COMBO_DECK | COMBO_FLIP);
                        // In draw-three, the second and third cards are null-checked because the
                        // stock can run out; they get offsets 1 and 2 and delays of 0.1 and 0.2 so
                        // they fan out one after another.
                        if (klondike3)
                        {
                            target_card = deck.GetLast();
                            target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                            deck_flip.Add(target_card, 0);
                                target_card = deck.GetLast();
                                if (target_card != null)
                                {
                                    target_card.klondike3_offset = 1;
                                    target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                                    deck_flip.Add(target_card , 0.1f);
                                }
                                target_card = deck.GetLast();
                                if (target_card != null)
                                {
                                    target_card.klondike3_offset = 2;
                                    target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                                    deck_flip.Add(target_card , 0.2f);
                                }
                        }
                        else
                        {
                            target_card = deck.GetLast();
                            target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                            target_card.klondike3_offset = 0;
                                deck_flip.Add(target_card);
                        }
                    }
                }
                else
                {
                    bool taken = false;
                    // Only the top card of a foundation or of the waste can be lifted, and it goes
                    // into the hand on its own.
                    if (target_card.isLast()) 
                    {
                        if (target_card.stack.type == Stack.STACK_SUIT || target_card.stack.type == Stack.STACK_DECK_FLIP)
                        {
                            target_card = target_card.stack.GetLast();
                            if (target_card)
                            {
                                hand.Add(target_card);
                                target_card.SetSfx(SFX_CARDLIFT_UP[Random.Range(0, SFX_CARDLIFT_UP.Length)]);
                            }

                            ComboReset(COMBO_FLIP);
                            taken = true;
                        }
                    }

                    if (!taken && target_card.stack.type == Stack.STACK_RAW)
                    {
                        // A face-down card is turned up only if it is the pile's top card; a
                        // face-down card deeper in the pile is ignored. Turning one up resets
                        // speedrot_cnt and advances the flip combo.
                        if (target_card.flip)
                        {
                            if (target_card.isLast() && target_card.flip)
                            {
                                score += SCORE_FLIP;
                                speedrot_cnt = 0;
                                StartCoroutine(ShowCardScore(SCORE_FLIP, target_card.stack, SCORE_FLIP_WAIT));
                                ComboStep(COMBO_FLIP);
                                target_card.SetFlip(false);
                                target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                            }
                        }
                        else
                        {
                            ComboReset(COMBO_FLIP);
                            
                            // Pops cards off the top of the pile until the touched card itself has
                            // moved, so the hand gets the touched card and every card above it.
                            Card tmpcard = null;
                            do
                            {
                                tmpcard = target_card.stack.GetLast();
                                hand.Insert(tmpcard);
                            } while (tmpcard != target_card);
                            target_card.SetSfx(SFX_CARDLIFT_UP[Random.Range(0, SFX_CARDLIFT_UP.Length)]);
                        }
                    }
                }
            }
            // A stack collider hit means the empty stock was tapped; the waste is recycled only
            // when it holds at least two cards.
            if (target_stack)
            {
                if (target_stack == deck)
                {
                    if (deck.GetSize() == 0 && deck_flip.GetSize() > 1)
                    {
                        // The penalty shown equals the score actually lost: the expression reduces
                        // to -score, clamped to at least -750. With score 300 it shows -300 and
                        // Update's floor stops the score at 0; with score 2000 it shows -750. At
                        // score 0 nothing is shown.
                        int real_score = -(SCORE_DECKFLIP1 + (score-SCORE_DECKFLIP1));
                        if (real_score < SCORE_DECKFLIP1) real_score = SCORE_DECKFLIP1; 
                        score += SCORE_DECKFLIP1;
                        StartCoroutine(ShowCardScore(real_score, deck_flip, SCORE_DECKFLIP1_WAIT));
                        speedrot_cnt = 0;
                        // n is read once because each GetLast shrinks the waste. Taking cards from
                        // its top reverses them back into stock order, each one 0.05 s after the
                        // one before.
                        for (int i=0, n = deck_flip.GetSize();i<n;i++)
                        {
                            target_card = deck_flip.GetLast();
                            target_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                            deck.Add(target_card, i * 0.05f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits, then spawns the floating score above the target's top card, or above the stack itself
    /// when it is empty. Positive and negative values use separate prefabs and child names, and
    /// zero spawns nothing. The score parameter hides the field of the same name.
    /// </summary>
    IEnumerator ShowCardScore(int score, Stack target, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Vector3 pos;
        if (target.cardlist.Count > 0)
        {
            pos = target.cardlist[target.cardlist.Count-1].trgpos;
        }
        else
        {
            pos = target.pos;
        }
        pos.y += 0.1f;
        GameObject obj;
        if (score > 0)
        {
            obj = (GameObject)Instantiate(scoreeffect_positive, pos, target.transform.rotation);
            var root = obj.transform.FindChild("flying_score_pos_anim");
            TextMesh tm = root.FindChild("text_score_pos").GetComponent<TextMesh>();
            tm.text = "" + score;
            tm = root.FindChild("text_score_pos_shadow").GetComponent<TextMesh>();
            tm.text = "" + score;
        }
        else if (score != 0)
        {
            obj = (GameObject)Instantiate(scoreeffect_negative, pos, target.transform.rotation);
            var root = obj.transform.FindChild("flying_score_neg_anim");
            TextMesh tm = root.FindChild("text_score_neg").GetComponent<TextMesh>();
            tm.text = "" + score;
            tm = root.FindChild("text_score_neg_shadow").GetComponent<TextMesh>();
            tm.text = "" + score;
        }
    }

    /// <summary>
    /// Moves every card in the hand to target, where null means back to the stack the first hand
    /// card came from, read from its prev_stack. A move is counted only when the target differs
    /// from that origin.
    /// </summary>
    void ReleaseCards(Stack target)
    {
        if (hand.GetSize() < 1)
        {
            return;
        }
        Stack hand_origin_stack = hand.GetFirstDR().prev_stack;
        if (target == null)
        {
            target = hand_origin_stack;
        }
        if (hand_origin_stack!=target)
        {
            moves += 1;
        }
        
        hand.GetFirstDR().SetSfx(SFX_CARDLIFT_DOWN[Random.Range(0, SFX_CARDLIFT_DOWN.Length)]);
        if (hand_origin_stack.type==Stack.STACK_RAW || hand_origin_stack.type == Stack.STACK_DECK_FLIP)
        {
            // A single card dropped back on its own tableau pile or waste counts as a tap. If its
            // doubleclick is still above 0, it goes to the first foundation it fits and beeps if
            // none fits; otherwise doubleclick is set to 0.5 for the next tap.
            if (hand_origin_stack == target)
            if (hand.GetSize()==1)
            {
                Card c = hand.GetLastDR();
                if (c.doubleclick > 0)
                {
                    bool place_found = false;
                    for (int i = 0; suitstacks.Count > i; i++)
                    {
                        Card last = suitstacks[i].GetLastDR();
                        // A card fits an empty foundation if it is an ace, or a foundation whose
                        // top has the same color and a value exactly one lower. Setting i past the
                        // end stops the search at the first match.
                        if ((c.val == Card.CARD_VALUE_ACE && last == null) || (last != null && c.val == last.val + 1 && last.color == c.color))
                        {
                            place_found = true;
                            speedrot_cnt = 0;
                            target = suitstacks[i];
                            moves += 1;
                            i = suitstacks.Count;
                            c.rot = -360;
                            // suited is set here, so the foundation bonus in the loop below is not
                            // paid a second time for this card.
                            if (!c.suited)
                            {
                                score += SCORE_PUT_SUIT;
                                StartCoroutine(ShowCardScore(SCORE_PUT_SUIT, target, SCORE_PUT_SUIT_WAIT));
                            }
                            c.suited = true;
                            c.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                        }
                    }
                    if (!place_found)
                    {
                        c.SetSfx(SFX_FALSE_BEEP);
                    }
                }
                else
                {
                    c.doubleclick = 0.5f;
                }
            }
        }
        Card tmpcard;
        // Takes cards from the front of the hand, so the dragged run keeps its order on the
        // target.
        while((tmpcard = hand.GetFirst()) != null)
        {
            // Each card from the waste that lands somewhere else advances the deck combo; any
            // other release resets it.
            if (hand_origin_stack != target && hand_origin_stack == deck_flip)
            {
                ComboStep(COMBO_DECK);
            }
            else
            {
                ComboReset(COMBO_DECK);
            }
            if (hand_origin_stack!=target)
            {
                if (target.type == Stack.STACK_SUIT && (!tmpcard.suited))
                {
                    score += SCORE_PUT_SUIT;
                    StartCoroutine(ShowCardScore(SCORE_PUT_SUIT, target, SCORE_PUT_SUIT_WAIT));
                    tmpcard.suited = true;
                    tmpcard.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                }

                // Moving a card from the waste (STACK_DECK_FLIP) onto a tableau pile scores. Five such
                // moves in a row, counted by speedrot_cnt and reset by flips, foundation plays and
                // deck turns, launch award 5.
                if (target.type == Stack.STACK_RAW && hand_origin_stack.type == Stack.STACK_DECK_FLIP)
                {
                    score += SCORE_PUT_RAW;
                    speedrot_cnt += 1;
                    Debug.Log("Speed rotation cnt: " + speedrot_cnt);
                    if (speedrot_cnt >= 5)
                    {
                        AwardLaunch(Awards.AWARD_SPEEDROT);
                    }
                    StartCoroutine(ShowCardScore(SCORE_PUT_RAW, target, SCORE_PUT_RAW_WAIT));
                }
            }
            target.Add(tmpcard);
        }
        // The loop adds every card to target, so the hand should be empty here.
        if (hand.GetSize()!=0)
        {
            print("WTF? hand size !=0");
        }
    }

    /// <summary>
    /// Handles a touch release. It finds the nearest stack under the pointer, checks the Klondike
    /// rule for that stack, and calls ReleaseCards with the stack or with null to send the cards
    /// home.
    /// </summary>
    void PutDown()
    {
        if (hand.GetSize() > 0)
        {
            
            Card target_card;
            Stack target_stack;
            Ray ray;
            Stack guess = null;
            RaycastHit[] hitArr;
            RaycastHit bestHit;
            float currentDist;
            float minDist = 100;

            ray = Camera.main.ScreenPointToRay(Control.touch);
            hitArr = Physics.RaycastAll(ray);
            bestHit = new RaycastHit();
            // Hits closer than the hand's distance plus 0.1 are skipped, so the dragged cards
            // sitting at the hand are not chosen; hits at 100 or beyond are ignored too.
            float min_dist_stack = Vector3.Distance(ray.origin, hand.GetPos())+0.1f;
            if (hitArr.Length > 0)
            {
                for (int i = 0; i < hitArr.Length; i++)
                {
                    currentDist = hitArr[i].distance;
                    if (currentDist < minDist && currentDist > min_dist_stack)
                    {
                        minDist = currentDist;
                        bestHit = hitArr[i];
                    }
                }
            }
            if (minDist > min_dist_stack && minDist < 100)
            {
                target_card = bestHit.transform.GetComponent<Card>();
                target_stack = bestHit.transform.GetComponent<Stack>();

                if (target_card)
                {
                    if (target_card.stack == deck)
                    {
                        if (hand.cardlist.Count == 0)
                        {
                            target_card = deck.GetLast();
                            {
                                deck_flip.Add(target_card);
                            }
                        }
                    }
                    else
                    {
                        guess = target_card.stack;
                    }
                }

                // When a stack collider is hit, it overrides the stack of a hit card.
                if (target_stack)
                {
                    guess = target_stack;
                }
                if (guess != null)
                {
                    // Nothing can be dropped onto the waste, so the cards go home.
                    if (guess.type == Stack.STACK_DECK_FLIP)
                    {
                        ReleaseCards(null);
                    }
                    else
                    if (guess.type == Stack.STACK_RAW)
                    {
                        if (guess.GetFirstDR() == null) //empty stack
                        {
                            // Only a king may start an empty tableau pile.
                            if (hand.GetFirstDR().val == Card.CARD_VALUE_KING)
                            {
                                ReleaseCards(guess);
                            }
                            else
                            {
                                ReleaseCards(null);
                            }
                        }
                        else
                        if (hand.GetFirstDR().val + 1 == guess.GetLastDR().val)
                        {
                            if (hand.GetFirstDR().red != guess.GetLastDR().red && !guess.GetLastDR().flip) //first card color diff with last card of target (raw)
                            {
                                ReleaseCards(guess);
                            }
                            else
                            {
                                ReleaseCards(null);
                            }
                        }
                        else
                        {
                            ReleaseCards(null);
                        }
                    }
                    else
                    if (guess.type == Stack.STACK_SUIT)
                    {
                        // Foundations take one card at a time: an ace on an empty one, or a card
                        // of the same color one value higher than the top.
                        if (hand.GetSize()>1)
                        {
                            ReleaseCards(null);
                        }
                        else
                        if (guess.GetLastDR() == null && hand.GetFirstDR().val == Card.CARD_VALUE_ACE)
                        {
                            ReleaseCards(guess);
                        }
                        else
                        if (guess.GetLastDR() != null && hand.GetFirstDR().val - 1 == guess.GetLastDR().val && hand.GetFirstDR().color == guess.GetLastDR().color)
                        {
                            ReleaseCards(guess);
                        }
                        else
                        {
                            ReleaseCards(null);
                        }
                    }
                    else
                    {
                        ReleaseCards(null);
                    }
                }
            }
            // Always runs. After a successful release the hand is already empty and ReleaseCards
            // returns at once; otherwise the cards go back to their origin, which also covers a
            // release over nothing.
            ReleaseCards(null);
        }
    }

    /// <summary>
    /// Called from GS_INTRO on the first touch. It clears all stacks and counters and sets GS_INIT,
    /// where Update deals the next game; no-limit mode resumes from its saved score.
    /// </summary>
    public void Restart()
    {
        msc.SwitchMusic(music_game);
        Debug.Log("Restart");
        audio.pitch = 1;
        // Replaces the previous SaveGame, so its undo list and stored values no longer belong to
        // the new game.
        savegame = new SaveGame();
        state = GS_INIT;
        timer = 0;
        pause = false;
        speedrot_cnt = 0;
        deck.Reset();
        deck_flip.Reset();
        
        hand.Reset();
        gametime = 0.0f;
        if (SaveGame.GetGameMode() == GAME_MODE_NOLIMIT)
        {
            score = SaveGame.GetNoLimitScore();
        }
        else
        {
            score = 0;
        }
        moves = 0;
        
        for (int i=0; i < rawstacks.Count; i++)
        {
            rawstacks[i].Reset();
        }
        for (int i = 0; i < suitstacks.Count; i++)
        {
            suitstacks[i].Reset();
        }
    }

    /// <summary>
    /// Writes only while a game is running, so the intro, deal and result screens are not saved.
    /// </summary>
    public void Save()
    {
        if (savegame!=null && state == GS_GAME)
        {
            savegame.Save(this);
        }
    }

    /// <summary>
    /// While cards are held, highlights the tableau pile under the pointer for 0.25, using the same
    /// nearest-hit rule as PutDown. Unlike PutDown, a hit card's stack is preferred over a stack
    /// collider.
    /// </summary>
    void HighLightTest()
    {
        if (hand.GetSize()<=0) return;
        float minDist = 100;
        Card target_card;
        Stack target_stack;
        Ray ray;
        Stack guess = null;
        ray = Camera.main.ScreenPointToRay(Control.touch);
        RaycastHit[] hitArr = Physics.RaycastAll(ray);
        RaycastHit bestHit = new RaycastHit();
        float currentDist;
        float min_dist_stack = Vector3.Distance(ray.origin, hand.GetPos()) + 0.1f;
        if (hitArr.Length > 0)
        {
            for (int i = 0; i < hitArr.Length; i++)
            {
                currentDist = hitArr[i].distance;
                if (currentDist < minDist && currentDist > min_dist_stack)
                {
                    minDist = currentDist;
                    bestHit = hitArr[i];
                }
            }
        }
        if (minDist > min_dist_stack && minDist < 100)
        {
            target_card = bestHit.transform.GetComponent<Card>();
            target_stack = bestHit.transform.GetComponent<Stack>();

            if (target_card)
            {
                guess = target_card.stack;
            }
            else
                if (target_stack)
                {
                    guess = target_stack;
                }
        }
        if (guess != null)
        {
            if (guess.type == Stack.STACK_RAW)
            {
                guess.highlight = 0.25f;
            }
        }
    }

    /// <summary>
    /// True while the hand holds cards, updated each GS_GAME frame.
    /// </summary>
    public bool handon = false;
	MusicController msc;

    public float gametime;
    public int moves;
    public int score;
    topHud hud;

    /// <summary>
    /// Each frame syncs the turn button, then either counts timer down and returns, or runs one
    /// step of the state machine. After a step it floors the score at 0 and refreshes the HUD.
    /// </summary>
    void Update()
    {
        Card tmpcard;
        float delay = 0;

        // The deck's collider is switched with the button, so the empty stock takes taps only when
        // recycling is possible.
        if (turn_button.activeInHierarchy != isTurnButtonActive())
        {
            turn_button.SetActive(isTurnButtonActive());
            turn_button.transform.parent.collider.enabled = turn_button.activeInHierarchy;
        }

        delaytime += Time.deltaTime;

        if (timer > 0)
        {
            timer -= Time.deltaTime;
            return;
        }
        else
        {
            switch (state)
            {
                case GS_INTRO:
                        msc.SwitchMusic(music_game);
					    // Parks the whole card set far off-screen at x = 100000 until a touch
					    // starts the game.
					    Vector3 pos_temp = Vector3.zero;
					    pos_temp.x = 100000;
					    cards.transform.position = pos_temp;
					    if (Control.touch_press)
					    {
					        Restart();
					    }
                        break;
                case GS_INIT:
						Congratulations.on = false;
                        awards.Reset();
                        ComboReset(COMBO_DECK|COMBO_FLIP);
                        delay = 1.0f;
                        
                        // Gathers all cards into the stock, face down, rotated -180 and placed at
                        // (5, 20, 6). It clears delays and the suited flag so foundation points
                        // can be earned again.
                        foreach (Card i in cardlist)
                        {
                            deck.Add(i);
                            i.SetPos(5, 20, 6);
                            i.bimbam_delay = 0;
                            i.delay = 0;
                            i.suited = false;
                            i.rot = -180;
                            i.SetFlip(true);
							i.trgpos.Set(5,20,6);
                        }
                        // Seeds from the clock only to pick a random code; reseeding with
                        // LevelCode afterwards makes the shuffle the same for the same code.
                        Random.seed = (int)(Time.realtimeSinceStartup * 100000);

                        // A stored code that does not decode (-1) is passed over like no code.
                        if (PlayerPrefs.GetString("LevelCode") != null && DecodeLevelId(PlayerPrefs.GetString("LevelCode")) >= 0)
                        {
                            Debug.Log("Wake from levelcode: " + PlayerPrefs.GetString("LevelCode"));
                            LevelCode = DecodeLevelId(PlayerPrefs.GetString("LevelCode"));
                        }
                        else
                        {
                            LevelCode = Random.Range(0, pow(lvlcodechr.Length, 6));
                        }
                        // The stored code is removed once read, so it affects only this one deal.
                        PlayerPrefs.DeleteKey("LevelCode");
                        hud.setLevelCode(EncodeLevelId(LevelCode));
                        Random.seed = LevelCode;

                        // Shuffles by taking the stock's top card 1000 times and reinserting it at
                        // an index from Random.Range(0, Count - 1), whose integer upper bound is
                        // exclusive.
                        for (int i = 0; i < 1000; i++)
                        {
                            tmpcard = deck.GetLast();
                            deck.Insert(tmpcard, 0, Random.Range(0, cardlist.Count - 1));
                        }
                        // The stagger starts at 1 s and grows by 0.025 s per card in stock order.
                        foreach (Card i in deck.cardlist)
                        {
                            i.delay = delay;
                            delay += 0.025f;
                            i.SetSfx(SFX_DEAL_SINGLE[Random.Range(0, SFX_DEAL_SINGLE.Length)]);
                        }
                        delay = 1.5f;
                        int j = 0;
                        // Pile j gets j face-down cards and then one face-up card, 28 cards in
                        // all. The delay starts at 1.5 and gains 0.1 per hidden card and 0.025 per
                        // shown card: 1.5 + 21 × 0.1 + 7 × 0.025 ends at 3.775 s.
                        foreach (Stack i in rawstacks)
                        {
                            for (var k = 0; k < j; k++)
                            {
                                tmpcard = deck.GetLast();
                                if (tmpcard)
                                {
                                    delay += 0.1f;
                                    tmpcard.SetSfx(SFX_DEAL_SINGLE[Random.Range(0, SFX_DEAL_SINGLE.Length)]);
                                    tmpcard.pos.x = 0;
                                    tmpcard.pos.y = 5;
                                    tmpcard.pos.z = 10;
                                    i.Add(tmpcard, delay);
                                }
                            }
                            tmpcard = deck.GetLast();
                            delay += 0.025f;
                            if (tmpcard)
                            {
                                tmpcard.SetSfx(SFX_DEAL_SINGLE[Random.Range(0, SFX_DEAL_SINGLE.Length)]);
                                tmpcard.pos.x = 0;
                                tmpcard.pos.y = 8;
                                tmpcard.pos.z = 10;
                                tmpcard.SetFlip(false);
                                tmpcard.rot = 0;
                                i.Add(tmpcard, delay);
                            }
                            j++;
                        }
                        
                        state = GS_SHARE;
                        // Holds the machine before GS_SHARE until the last dealt card has been
                        // scheduled.
                        timer = delay;
                        if (SaveGame.GetGameMode() == GAME_MODE_NOLIMIT)
                        {
                            score = SaveGame.GetNoLimitScore();
                        }
                        else
                        {
                            score = 0;
                        }

						// The tutorial replaces the deal with its scripted scene. A continued game
						// instead loads the saved board over the deal, restores the saved code and
						// seed, and waits 2.5 s.
						if (PlayerPrefsM.game_mode == GAME_MODE_TUTORIAL)
						{
							TutorialSetup();
						}
						else if (SaveGame.IsContinue())
                        {	
                            savegame.Load(this);
                            hud.setLevelCode(EncodeLevelId(LevelCode));
                            Random.seed = LevelCode;
                            timer = 2.5f;
                        }

                        Vector3 pos = Vector3.zero;
                        cards.transform.position = pos;
                        break;
                    
                
                
                // Copies time, moves and score from savegame, a fresh one after Restart or the
                // loaded one when continuing; no-limit takes its carried score instead.
                case GS_SHARE:
						Congratulations.on = false;
                        state = GS_GAME;
                        gametime = savegame.gametime;
                        moves = savegame.moves;
                        if (SaveGame.GetGameMode() == GAME_MODE_NOLIMIT)
                        {
                            score = SaveGame.GetNoLimitScore();
                        }
                        else
                        {
                            score = savegame.score;
                        }
                        break;
                    
                case GS_GAME:
                        HighLightTest();
                        if (!pause)
                        {
                            gametime += Time.deltaTime;
                        }

                        // If press and release are both flagged in one frame, only PickUp runs.
                        // While the touch is held, the hand follows the pointer at depth 5 through
                        // CamController.
                        if (Control.touch_press)
                            PickUp();
						else
                        if (Control.touch_rel)
                            PutDown();
                        if (Control.touch_on)
                        {
                            Vector3 t = new Vector3(Control.touch.x, Control.touch.y, 5);
                            t = Camera.main.GetComponent<CamController>().getCamTrans(t);
                            hand.SetPos(t);
                        }
                        // Awards and the end condition are checked on every frame of play.
                        AwardTest();
                        EndTest();
                        if (hand.GetSize() > 0)
                        {
                            handon = true;
                        }
                        else
                        {
                            handon = false;
                        }
                        // Space moves state from GS_GAME to GS_PUTUP, ending the round.
                        if (Input.GetKeyDown(KeyCode.Space))
                        {
                            state++;
                        }
                    
                    break;
                // Runs once. It stops the game music, plays the result clip when sound is on, and
                // starts the auto-finish; in campaign it stores the level's score only if it beats
                // the stored one.
                case GS_PUTUP:
                    msc.SwitchMusic(null);
					if (PlayerPrefsM.sound > 0)
					{
						audio.PlayOneShot(music_result);
					}
                    state = GS_CONGRAT;
                    StartTakeAll();
                    if (SaveGame.GetGameMode() == GAME_MODE_CAMPAIGN)
                    {
                        int score_temp = SaveGame.GetCampaignLevelScore(Application.loadedLevelName, SaveGame.GetCampaignLevelIdx());
                        if (score_temp < score)
                        {
                            SaveGame.SetCampaignLevelScore(Application.loadedLevelName, SaveGame.GetCampaignLevelIdx(), score);
                        }
                        Debug.Log("Save player score, id: " + Application.loadedLevelName + " - " + SaveGame.GetCampaignLevelIdx()+"  score: " + score);
                    }
                    else
                    {
                        Debug.Log("Player score not saved, Game mode is not campaign!");
                    }
                    break;
                // Repeats on every frame once reached; no-limit stores the score each time so the
                // next game starts from it.
                case GS_CONGRAT:
					Congratulations.on = true;
                    if (SaveGame.GetGameMode() == GAME_MODE_NOLIMIT)
                    {
                        SaveGame.SetNoLimitScore(score);
                    }
                    break;
            }
        }
        // Floors the score at zero after each state step, which also bounds the loss from the
        // recycle penalty.
        if (score < 0)
        {
            score = 0;
        }
        hud.setHud(moves, score, (int)gametime);
        // On Android, each frame that Home, Escape or Menu is held saves straight through
        // savegame, without Save's state check.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
            {
                savegame.Save(this);
            }
        }
    }

    /// <summary>
    /// Auto-finishes the foundations in up to 50 passes over the tableau piles. Each pass moves a
    /// top card onto a non-empty foundation of the same color whose top is exactly one value lower,
    /// at most one card per pile per pass.
    /// </summary>
    void StartTakeAll()
    {
        float time = 0.5f;
        for (int j=0;j<50;j++)
        {
            for (int i = 0; i < rawstacks.Count; i++)
            {
                Card last_card = rawstacks[i].GetLastDR();
                if (last_card != null)
                {
                    for (int k = 0; k < suitstacks.Count; k++)
                    {
                        Card last_suit = suitstacks[k].GetLastDR();
                        if (last_suit != null)
                        {
                            if (last_card.val == last_suit.val + 1 && last_card.color == last_suit.color)
                            {
                                last_card = rawstacks[i].GetLast();
                                suitstacks[k].Add(last_card, time);
                                last_card.flip = false;
                                last_card.rot = -360;
                                last_card.SetSfx(SFX_FLIP[Random.Range(0, SFX_FLIP.Length)]);
                                score += SCORE_PUT_SUIT;
                                StartCoroutine(ShowCardScore(SCORE_PUT_SUIT, suitstacks[k], time + SCORE_FLIP_WAIT));


                                // Each move starts 0.18 s after the one before, and its score pops
                                // SCORE_FLIP_WAIT later. Three moves end at 0.5 + 3 × 0.18 = 1.04,
                                // so timer becomes 2.04 and holds GS_CONGRAT until they land.
                                time += 0.18f;
                                k = suitstacks.Count;
                            }
                        }
                    }
                }
            }
        }
        timer = time + 1;
    }

    /// <summary>
    /// Counts 3 + 4 + 7 conditions: hand, stock and waste empty, each foundation non-empty, and
    /// each tableau pile empty or with its bottom card face up. When all are true, state moves to
    /// GS_PUTUP after a 1 s wait.
    /// </summary>
    void EndTest()
    {
        int n = 0;
        if (hand.GetSize() == 0)
        {
            n++;
        }
        if (deck.GetSize() == 0)
        {
            n++;
        }
        if (deck_flip.GetSize() == 0)
        {
            n++;
        }
        for (int i = 0; i < suitstacks.Count; i++)
        {
            Card last = suitstacks[i].GetLastDR();
            if (last != null)
            {
                n++;
            }
        }
        for (int i = 0; i < rawstacks.Count; i++)
        {
            Card last = rawstacks[i].GetFirstDR();
            if (last == null || !last.flip)
            {
                n++;
            }
        }
        if (n == 3 + suitstacks.Count + rawstacks.Count)
        {
            state = GS_PUTUP;
            timer = 1;
        }
    }

    /// <summary>
    /// Highlights playable cards and spends one stored hint, returning at once when none are left.
    /// Tableau cards are checked first, then the waste, and only if neither shows anything does the
    /// whole stock bounce.
    /// </summary>
    public void Hint()
    {
        int hint_cnt = PlayerPrefsM.hint;
        if (hint_cnt <= 0)
            return;
        bool hint_on=false;
        for (int i = 0; i < rawstacks.Count; i++)
        {
            Card last = rawstacks[i].GetLastDR();
            if (last)
            {
                // A face-down top card is always hinted, since PickUp can always turn it up.
                if (last.flip)
                {
                    last.BimBam();
                    hint_on=true;
                }
                else
                {
                    for (int j = 0; j < suitstacks.Count; j++)
                    {
                        Card last2 = suitstacks[j].GetLastDR();
                        if ((last2 && last2.color == last.color && last2.val + 1 == last.val) || (last2 == null && last.val == Card.CARD_VALUE_ACE))
                        {
                            last.BimBam();
                            hint_on = true;
                        }
                    }
                }
            }
            // Only the lowest face-up card of each pile is tested. It qualifies if it fits onto
            // another pile's face-up top (one value higher, other color), or is a king not already
            // at the bottom with an empty pile to go to. Once it qualifies, succ_found stays set
            // and every card from there to the top bounces.
            bool dont_click = false;
            bool succ_found = false;
            for (int j=0; j < rawstacks[i].cardlist.Count; j++)
            {
                last = rawstacks[i].cardlist[j];
                if (last.flip==false && dont_click==false)
                {
                    dont_click = true;
                    for (int k = 0; k < rawstacks.Count;k++ )
                    {
                        if (k != i)
                        {
                            Card last2 = rawstacks[k].GetLastDR();
                            if (last2)
                            {
                                if (last2.val == last.val + 1 && last2.red != last.red && last2.flip == false)
                                {
                                    succ_found = true;
                                    k = 99;
                                }
                            }
                            else 
                            if (last2 == null && last.val == Card.CARD_VALUE_KING && j!=0)
                            {
                                succ_found = true;
                                k = 99;
                            }
                        }
                    }
                }
                if (succ_found)
                {
                    last.BimBam();
                    hint_on = true;
                }
            }
        }
        // Marks a hint made only of stock cards, which costs nothing.
        bool from_deck = false;
        if (hint_on == false)
        {
            Card last = deck_flip.GetLastDR();
            if (last)
            {
                for (int k = 0; k < rawstacks.Count; k++)
                {
                    Card last2 = rawstacks[k].GetLastDR();
                    if (last2)
                    {
                        if (last2.val == last.val + 1 && last2.red != last.red && last2.flip == false)
                        {
                            last.BimBam();
                            hint_on = true;
                        }
                    }
                    else
                        if (last2 == null && last.val == Card.CARD_VALUE_KING)
                        {
                            last.BimBam();
                            hint_on = true;
                        }
                }
                for (int j = 0; j < suitstacks.Count; j++)
                {
                    Card last2 = suitstacks[j].GetLastDR();
                    if ((last2 && last2.color == last.color && last2.val + 1 == last.val) || (last2 == null && last.val == Card.CARD_VALUE_ACE))
                    {
                        last.BimBam();
                        hint_on = true;
                    }
                }
            }
            if (hint_on == false)
            {
                for (int j = 0; j < deck.cardlist.Count; j++)
                {
                    hint_on = true;
                    from_deck = true;
                    deck.cardlist[j].BimBam();
                    // Staggers the stock bounce by 0.01 s per card.
                    deck.cardlist[j].delay = 0.01f * j;
                }
            }
        }
        if (hint_on)
        {
            Undo u = new Undo(this);
            // A hint is charged only when the board differs from the last charged one, so asking
            // again on the same board is free.
            if (latest_hint_used == null || (latest_hint_used!=null && (!latest_hint_used.Compare(u))))
            {
                latest_hint_used = new Undo(this);
                if (!from_deck)
                {
                    PlayerPrefsM.SetInt("hint", hint_cnt - 1);
                }
            }
        }
    }

    /// <summary>
    /// Runs on every frame of play. The ace award needs all four foundations started while
    /// awards.ace_timer is under 5 × 60; repeats are left to the one-shot check in AwardLaunch.
    /// </summary>
    public void AwardTest()
    {
        int n = 0; 
        for (int i = 0; i < 4; i++)
        {
            if (suitstacks[i].cardlist.Count > 0 && suitstacks[i].cardlist[0] != null)
            {
                n++;
            }
        }
        if (n == 4 && awards.ace_timer<5*60)
        {
            AwardLaunch(Awards.AWARD_ACE);
        }
        // For each pile whose lowest face-up card is a king and whose top card is an ace or a 2,
        // launches the award numbered by the king's color minus 1.
        for (int i = 0; i < rawstacks.Count; i++)
        {
            int j = rawstacks[i].cardlist.Count;
            Card f = null;
            for (int k = 0; k < j && f == null; k++)
            {
                if (rawstacks[i].cardlist[k].flip == false)
                {
                    f = rawstacks[i].cardlist[k];
                }
            }
            if (f!=null && f.val == Card.CARD_VALUE_KING)
            {
                Card tail = rawstacks[i].cardlist[rawstacks[i].cardlist.Count - 1];
                if (tail.val == Card.CARD_VALUE_ACE || tail.val==Card.CARD_VALUE_2)
                {
                    AwardLaunch(f.color - 1);
                }
            }
        }
    }

    public int GetScore() { return score; }
    /// <summary>
    /// Whole seconds, truncated.
    /// </summary>
    public int GetTime() { return (int)gametime; }


    /// <summary>
    /// Starts at 4, but Restart sets it to 0, so a game begun through Restart counts from zero.
    /// </summary>
    int speedrot_cnt = 4;
}
