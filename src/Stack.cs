/*
 * Holds one pile of cards and works out its kind from the object's name in Start. Adding a card
 * sets its face state, its hand flag and its owning stack. It also picks the card's fly and arrive
 * effect prefabs from the stack the card came from and from whether this pile is empty. GetLast
 * and GetFirst remove a card and record it as the card's prev_stack, while the DR variants only
 * peek. Each frame, Update places every card along this pile's layout. For any pile that isn't the
 * hand, it fades the pile's renderer in while the board's hand holds cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stack : MonoBehaviour {
	
	/// <summary>
	/// Type codes; an object whose name matches none of Start's checks keeps the default 0,
	/// STACK_DECK.
	/// </summary>
	public const int STACK_DECK = 0;
	public const int STACK_DECK_FLIP = 1;
	public const int STACK_SUIT = 2;
	public const int STACK_RAW = 3;
	public const int STACK_HAND = 4;
	
	public List<Card> cardlist;
	public Vector3 pos;
	
	public int type;
	
	public GameObject effect_from_deck_flyto;
	public GameObject effect_from_deck_arrived;
	public GameObject effect_from_deck_first_arrived;
	
	public GameObject effect_from_deckflip_flyto;
	public GameObject effect_from_deckflip_arrived;
	public GameObject effect_from_deckflip_first_arrived;
	
	public GameObject effect_from_raw_flyto;
	public GameObject effect_from_raw_arrived;
	public GameObject effect_from_raw_first_arrived;
	
	public GameObject effect_from_suit_flyto;
	public GameObject effect_from_suit_arrived;
	public GameObject effect_from_suit_first_arrived;
	
	// use only for hand
	public ParticleSystem effect_handparticle;
	
	// used by dargdrop
	public float highlight;
	
	/// <summary>
	/// Opacity of the pile's renderer, kept in the range 0 to 1 by Update.
	/// </summary>
	private float fadein;
	
	void Start () {
		string myname = transform.name;
		
		// The checks are not exclusive, so a later match overrides an earlier one; a name
		// containing both "raw" and "suit" ends up as STACK_SUIT.
		if(myname.Contains("hand")) {
			type = STACK_HAND;
		}
		if(myname.Contains("raw")) {
			type = STACK_RAW;
		}
		if(myname.Contains("suit")) {
			type = STACK_SUIT;
		}
		if(myname.Contains("deck_flip")) {
			type = STACK_DECK_FLIP;
		}
		
		cardlist = new List<Card>();
		pos = GetComponent<Transform>().position;
		// Card targets start 0.015 above the transform's position; SetPos applies the same lift.
		pos.y += 0.015f;
		highlight = 0;
		fadein = 0;
		if(type == STACK_HAND) {
			// The hand's own renderer stays hidden, because Update only fades the renderers of
			// other stacks.
			renderer.enabled = false;
		}
	}
	
	public void SetPos(Vector3 p) {
		// Every component read from the transform is overwritten below, so the result depends only
		// on p.
		pos = GetComponent<Transform>().position;
		pos.x = p.x;
		pos.y = p.y;
		pos.z = p.z;
		pos.y += 0.015f;
	}
	
	public void Reset() {
		cardlist.Clear();
	}
	
	public Vector3 GetPos() {
		return pos;
	}
	
	public void Add(Transform in_card, float in_delay) {
		Card c = in_card.GetComponent<Card>();
		if(c != null) {
			Add(c, in_delay);
		}
	}
	
	/// <summary>
	/// Must run before the card enters cardlist, because GetSize() == 0 selects the "first arrived"
	/// variant. While Board.instance.state is below 3, both effects are cleared. Otherwise the
	/// card's prev_stack must be set, since the switch reads its type, and a card coming from the
	/// hand keeps whatever effects it already had.
	/// </summary>
	private void EffectSetup(Card in_card) {
		if(Board.instance.state < 3) {
			in_card.effect_flyto = null;
			in_card.effect_arrived = null;
		} else {
			switch(in_card.prev_stack.type) {
			case STACK_DECK:
				if(GetSize() > 0) {
					in_card.effect_arrived = effect_from_deck_arrived;
				} else {
					in_card.effect_arrived = effect_from_deck_first_arrived;
				}
				
				in_card.effect_flyto = effect_from_deck_flyto;
			break;
			
			case STACK_DECK_FLIP:
				if(GetSize() > 0) {
					in_card.effect_arrived = effect_from_deckflip_arrived;
				} else {
					in_card.effect_arrived = effect_from_deckflip_first_arrived;
				}
				
				in_card.effect_flyto = effect_from_deckflip_flyto;
			break;
			
			case STACK_RAW:
				if(GetSize() > 0) {
					in_card.effect_arrived = effect_from_raw_arrived;
				} else {
					in_card.effect_arrived = effect_from_raw_first_arrived;
				}
				
				in_card.effect_flyto = effect_from_raw_flyto;
			break;
			
			case STACK_SUIT:
				if(GetSize() > 0) {
					in_card.effect_arrived = effect_from_suit_arrived;
				} else {
					in_card.effect_arrived = effect_from_suit_first_arrived;
				}
				
				in_card.effect_flyto = effect_from_suit_flyto;
			break;
			
			case STACK_HAND:
			break;
			}
		}
	}
	
	public void Add(Card in_card, float in_delay = 0) {
		in_card.delay = in_delay;
		
		// Deck cards get flip true, while flipped-deck and suit cards get false; raw and hand
		// piles leave the flip state as it is.
		if(type == STACK_DECK) {
			in_card.SetFlip(true);
		}
		if(type == STACK_DECK_FLIP) {
			in_card.SetFlip(false);
		}
		if(type == STACK_SUIT) {
			in_card.SetFlip(false);
		}
		
		if(type == STACK_HAND) {
			in_card.inhand = true;
		} else {
			in_card.inhand = false;
		}
		
		in_card.stack = this;
		
		// effect pre-setting
		
		EffectSetup(in_card);
		
		cardlist.Add(in_card);
	}
	
	/// <summary>
	/// Restores a card with an explicit flip state, and sets no delay, hand flag or effects.
	/// </summary>
	public void AddUndoCard(Card in_card, bool flip) {
		in_card.SetFlip(flip);
		in_card.stack = this;
		cardlist.Add(in_card);
	}
	
	public void Insert(Card in_card, float in_delay = 0) {
		in_card.delay = in_delay;
		if(type == STACK_HAND) {
			in_card.inhand = true;
		} else {
			in_card.inhand = false;
		}
		in_card.stack = this;
		
		EffectSetup(in_card);
		
		// Index 0 is the bottom of the pile, since Update lays cards out in list order.
		cardlist.Insert(0 , in_card);
	}
	
	public void Insert(Card in_card, float in_delay, int pos) {
		in_card.delay = in_delay;
		if(type == STACK_HAND) {
			in_card.inhand = true;
		} else {
			in_card.inhand = false;
		}
		in_card.stack = this;
		
		EffectSetup(in_card);
		
		cardlist.Insert(pos, in_card);
	}
	
	public Card GetLast() {
		if(cardlist.Count <= 0) {
			return null;
		}
		Card c = cardlist[cardlist.Count - 1];
		cardlist.Remove(c);
		// Cards leaving the hand keep their earlier prev_stack, so effects are still chosen from
		// the pile they were first picked up from.
		if(type != STACK_HAND) {
			c.prev_stack = this;
		}
		return c;
	}
	
	public Card GetFirst() {
		if(cardlist.Count <= 0) {
			return null;
		}
		Card c = cardlist[0];
		cardlist.Remove(c);
		if(type != STACK_HAND) {
			c.prev_stack = this;
		}
		return c;
	}
	
	/// <summary>
	/// Returns the top card without removing it or touching prev_stack.
	/// </summary>
	public Card GetLastDR() {
		if(cardlist.Count <= 0) {
			return null;
		}
		Card c = cardlist[cardlist.Count - 1];
		return c;
	}
	
	public Card GetFirstDR() {
		if(cardlist.Count <= 0) {
			return null;
		}
		Card c = cardlist[0];
		return c;
	}
	
	public int GetSize() {
		return cardlist.Count;
	}
	
	void Update () {
		Vector3 p = new Vector3(pos.x, pos.y, pos.z);
		
		if(type == STACK_HAND) {
			p.z += 0.4f;
		} else {
			float fadein_last = fadein;
			if(Board.instance.hand.GetSize() > 0) {
				// A rate of 2 per second means a full fade takes 0.5 seconds.
				fadein += Time.deltaTime * 2;
			} else {
				fadein -= Time.deltaTime * 2;
			}
			
			if(fadein > 1)
				fadein = 1;
			if(fadein < 0)
				fadein = 0;
			
			renderer.enabled = fadein > 0;
			// The material colour is written only when the opacity actually moved.
			if(fadein_last != fadein) {
				renderer.material.color = Vector4.one * fadein;
			}
		}
		
		// pos shift for each stack, for every card
		
		bool first = true;
		float handbimbam_add = 0;
		Card firstcard = null;
		
		if(type == STACK_HAND) {
			// The hand shifts right by a ninth of its own x; for example, pos.x 9 gives p.x 10.
			p.x += pos.x / 9;
		}
		
		if(highlight > 0) {
			p.y += 0.4f;
			// Clearing highlight means the raise lasts one frame, so the drag code must set it
			// again every frame.
			highlight = 0;
		}
		
		foreach(Card c in cardlist) {
			
			if(type == STACK_DECK_FLIP) {
				p.x = pos.x;
				// Flipped-deck cards restart at the pile's x and spread left by 0.2 per
				// klondike3_offset unit.
				p.x -= c.klondike3_offset * 0.2f;
			}
		
			c.SetTarget(p);
			
			// overlapped
			p.y += 0.01f;
			
			// hand features
			
			if(type == STACK_HAND) {
				// The first hand card is the reference; every later card copies its bimbam motion
				// values and lags it by a further 0.18 along z.
				if(first) {
					first = false;
					firstcard = c;
					
					c.handbimbamstackoffset = 0;
				} else {
					c.handbimbamstackoffset = handbimbam_add;
					
					c.handbimbam = firstcard.handbimbam;
					c.handbimbamf = firstcard.handbimbamf;
					c.handbimbam_spd = firstcard.handbimbam_spd;
					c.handbimbamf_spd = firstcard.handbimbamf_spd;
				}
				
				p.z += 0.18f;
				handbimbam_add += 0.18f;
			}
			
			// raw features
			
			if(type == STACK_RAW) {
				if(c.flip) {
					// Cards with flip set step 0.13 along z, and others step 0.3. On piles of more
					// than 10 cards the flipped step shrinks by Count/200; with 20 cards it
					// becomes 0.03.
					if(cardlist.Count > 10) {
						p.z += 0.13f - cardlist.Count / 200f;
					} else {
						p.z += 0.13f;
					}
				} else {
					p.z += 0.3f;
				}
			}
		}
		
		// hand particle stuff
		
		if(type == STACK_HAND && effect_handparticle != null) {
			// The hand stack's transform follows pos, so the particle system moves with it and
			// emits only while the hand holds cards.
			transform.position = pos;
			effect_handparticle.enableEmission = cardlist.Count > 0;
		}
	}
}
