/*
 * Tracks and shows award pop-ups for a round. Start calls Reset and hides every award button by
 * turning off its renderer and collider; StartAward then plays a sound, bumps the count in
 * activated and pushes the matching MenuButton. Single awards fire once until Reset, while the two
 * combo types repeat and pick a button from the combo counters, which this class only zeroes.
 */
using UnityEngine;

public class Awards : MonoBehaviour {

	public int[] activated = new int[8];
	
	public MenuButton AceAward;
	public MenuButton KingAward_C;
	public MenuButton KingAward_K;
	public MenuButton KingAward_P;
	public MenuButton KingAward_T;
	public MenuButton SpeedAward;
	public MenuButton[] DeckFlip;
	public MenuButton[] Reverse;
	public GUISkin Skin_award;

	public const int AWARD_KING_1 = 0;
	public const int AWARD_KING_2 = 1;
	public const int AWARD_KING_3 = 2;
	public const int AWARD_KING_4 = 3;
	public const int AWARD_ACE = 4;
	public const int AWARD_SPEEDROT = 5;
	public const int COMBO_REVERSE = 6;
	public const int COMBO_DECKFLIP = 7;
	
	/// <summary>
	/// Points per award, indexed by the same constants as activated.
	/// </summary>
	public readonly int[] award_scores = { 10000, 10000, 10000,10000,10000, 10000, 1000, 1000 };

	/// <summary>
	/// Seconds since the last Reset, advanced every frame by Update.
	/// </summary>
	public float ace_timer = 0f;
	public int combo_flipup_cnt = 0;
	public int combo_putdown_cnt = 0;

	private void Start()
	{
		this.Reset();
		AceAward.renderer.enabled = false;
		AceAward.collider.enabled = false;
		KingAward_C.renderer.enabled = false;
		KingAward_C.collider.enabled = false;
		KingAward_K.renderer.enabled = false;
		KingAward_K.collider.enabled = false;
		KingAward_P.renderer.enabled = false;
		KingAward_P.collider.enabled = false;
		KingAward_T.renderer.enabled = false;
		KingAward_T.collider.enabled = false;
		SpeedAward.renderer.enabled = false;
		SpeedAward.collider.enabled = false;

		for (int i = 0; i < DeckFlip.Length; i++)
		{
			DeckFlip[i].renderer.enabled = false;
			DeckFlip[i].collider.enabled = false;
		}
		for (int i = 0; i < Reverse.Length; i++)
		{
			Reverse[i].renderer.enabled = false;
			Reverse[i].collider.enabled = false;
		}
	}
	
	private void Update()
	{
		ace_timer += Time.deltaTime;
	}
	
	public void Reset()
	{
		ace_timer = 0f;
		combo_flipup_cnt = 0;
		combo_putdown_cnt = 0;
		for (int i = 0; i < 8; i++)
		{
			activated[i] = 0;
		}
	}
	
	public void StartAward(Board b, int type)
	{
		// Indices below COMBO_REVERSE fire once until Reset; both combo types pass through every
		// time.
		if (type < Awards.COMBO_REVERSE && activated[type] > 0)
			return;
		this.audio.PlayOneShot(b.SFX_AWARD, PlayerPrefsM.sound);
		activated[type]++;
		switch(type)
		{
		case Awards.AWARD_ACE:
			AceAward.Push();
			break;
		case Awards.AWARD_KING_1:
			KingAward_C.Push();
			break;
		case Awards.AWARD_KING_2:
			KingAward_K.Push();
			break;
		case Awards.AWARD_KING_3:
			KingAward_P.Push();
			break;
		case Awards.AWARD_KING_4:
			KingAward_T.Push();
			break;
		case Awards.AWARD_SPEEDROT:
			SpeedAward.Push();
			break;
		case Awards.COMBO_REVERSE:
		{
			// Clamps the counter into slots 0–4: 2 or less gives 0, 5 gives 3, 6 or more gives 4,
			// so Reverse needs at least five entries.
			int index = combo_flipup_cnt - 2;
			if (index < 0) index = 0;
			if (index > 4) index = 4;
			Reverse[index].Push();
		}
			break;
		case Awards.COMBO_DECKFLIP:
		{
			// Same clamping for the put-down counter into DeckFlip slots 0–4.
			int index = combo_putdown_cnt - 2;
			if (index < 0) index = 0;
			if (index > 4) index = 4;
			DeckFlip[index].Push();
		}
			break;
		}
	}
}
