/*
 * Captures a board as a flat list of card records, compares two snapshots, and rebuilds the board
 * from one; the empty constructor and XML attributes let snapshots be archived.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Undo")]
public class Undo {


	// class must be serializable for archiving


	[XmlArray("cards"), XmlArrayItem("UndoCard")]
	public List<UndoCard> cards;

	


	/// <summary>
	/// Cards are stored stack by stack in list order, so stackid indexes allstacks and Restore
	/// re-adds them in that same order.
	/// </summary>
	public Undo(Board b)
	{
		this.cards = new List<UndoCard>() ;
		
		for (int si=0 ; si< b.allstacks.Count ; si++)
		{	 
			Stack s = b.allstacks[si];
			for (int ci=0 ; ci<s.cardlist.Count  ; ci++)	
			{
				Card c = s.cardlist[ci];
				UndoCard ucard = new UndoCard();
				ucard.val = c.val;
				ucard.color = c.color;
				ucard.flip = c.flip;
				ucard.stackid = si;
				cards.Add(ucard);
		
			}
				
		}


	}


	public Undo() {
		this.cards = new List<UndoCard>() ;
	}




	/// <summary>
	/// True only when every position matches in stack, flip and value; color is ignored, and prev
	/// needs at least as many cards or indexing throws.
	/// </summary>
	public bool Compare(Undo prev)
	{
		int eqc = 0;
		for (int i=0 ; i<cards.Count ; i++)
		{
			UndoCard uca = cards[i];
			UndoCard ucb = prev.cards[i];
		
			if (uca.stackid == ucb.stackid && uca.flip == ucb.flip && uca.val == ucb.val)
				eqc++;			
		}
		return (eqc == cards.Count);	
	}


	/// <summary>
	/// After emptying all stacks, each saved card re-adds any board card with the same value and
	/// color to its saved stack.
	/// </summary>
	public void Restore(Board b)
	{
		for (int i=0 ; i<b.allstacks.Count; i++)
		{
			Stack s = b.allstacks[i];
			s.Reset ();
		}

		for (int si=0 ; si<cards.Count ; si++)
		{
			UndoCard uca = cards[si];
			
			for (int oi=0 ; oi< b.cardlist.Count ; oi++)
			{					
				Card oc = b.cardlist[oi];
				if (oc.val == uca.val && oc.color == uca.color)
				{				
			
					Stack s = b.allstacks[uca.stackid];
					s.AddUndoCard(oc, uca.flip);
					
				
				}
			}
			
		}

		
	}



	[XmlRoot("UndoCard")]
	public class UndoCard
	{
		[XmlAttribute("val")]
		public int val;
		[XmlAttribute("color")]
		public int color;
		[XmlAttribute("flip")]
		public bool flip;
		[XmlAttribute("stackid")]
		public int stackid;
	}	



}
