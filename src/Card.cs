/*
 * Animates one playing card. It parses its value and suit from the object name, then each frame
 * eases its position and flip rotation toward targets set through SetTarget, SetPos and SetFlip.
 * Cards in hand get a spring-driven sway around a point offset along z, and BimBam starts a
 * decaying wobble. The card plays a queued sound and one-shot effects once, and writes the board's
 * delaytime while it is double-clicked or moving. Update hides the renderer while the board is
 * paused, and otherwise does nothing while the card is delayed or has no stack.
 */
using UnityEngine;
using System.Collections;

public class Card : MonoBehaviour
{
    public Vector3 pos, trgpos;
	public Quaternion defrot ;
	public bool inhand;
    public bool flip;
    public Stack stack, prev_stack;
    public float rot, trgrot;
    public float delay;
    public float bimbam_delay;
    public float handbimbam_spd, handbimbam ;
    public float handbimbamf_spd, handbimbamf ;
    public float handbimbamstackoffset ;
    bool wasinhand ;
    public float doubleclick;
    /// <summary>
    /// Rank from 1 to 13, taken from the name's text after its first two characters. It stays 0 if
    /// nothing matches.
    /// </summary>
    public int val;
    /// <summary>
    /// Suit from 1 to 4, found by matching the first character of the name against colors. Suits 1
    /// and 2 set red.
    /// </summary>
    public int color;
    public bool red, suited;
    public int klondike3_offset;
    AudioClip sfx;
    public Vector3 rotZ;
    public Vector3 rotY;
    public const int CARD_VALUE_ACE = 1, CARD_VALUE_2 = 2, CARD_VALUE_KING = 13;
    public readonly string[] values = "A,2,3,4,5,6,7,8,9,10,J,Q,K".Split(','),
        colors = "C,K,P,T".Split(',');
    Transform card_t;
    public GameObject effect_flyto, effect_arrived ;

    Board board;
    GameObject sndplayer;

    // Use this for initialization
    void Start()
    {
        card_t = GetComponent<Transform>();
        val = 0;
        suited = false;
        red = false;
        color = 0;
        doubleclick = 0;
        // For example, a name whose text from index 2 is "10" gives val 10, because "10" sits at
        // index 9 of values.
        for (int i = 0; i < values.Length; i++)
            if (card_t.name.Substring(2) == values[i])
                val = i + 1;
        if (val < 1)
            MonoBehaviour.print("Card value error:  " + card_t.name);
        for (int i = 0; i < 4; i++)
            if (card_t.name[0] == colors[i][0])
                color = (i + 1);
        if (color < 1)
            MonoBehaviour.print("Card color error: " + card_t.name);
        if (color == 1 || color == 2)
            red = true;
        pos.x = 0;
        pos.y = 0;
        pos.z = 0;
        stack = null;
        rotZ = new Vector3(0f, 0f, 1f);
        rotY = new Vector3(0f, 1f, 0f);
        card_t.localPosition.Set(0f, 0f, 0f);
        trgpos = pos;
        flip = true;
        // Cards start with flip set and rot already at its -180 target, so no turn animates on the
        // first frame.
        trgrot = 180f * -1f;
        rot = 180f * -1f;
        delay = 0f;
        bimbam_delay = 0;
        defrot = card_t.rotation;
        // Board comes from the root object and the sound source from the grandparent. The
        // grandparent is used through its audio component when a sound is queued.
        board = this.transform.root.GetComponent<Board>();
        sndplayer = this.transform.parent.transform.parent.gameObject;
    }

    public void BimBam() {
        // Starts the wobble near pi. Update lowers it by 2.5 per second, so it lasts about 1.26
        // seconds.
        bimbam_delay = 3.14f;
    }
    
    public void SetTarget(float x, float y, float z)
    {
        trgpos.x = x;
        trgpos.y = y;
        trgpos.z = z;
    }

    public void SetPos(float x, float y, float z)
    {
        pos.x = x;
        pos.y = y;
        pos.z = z;
        card_t.position = pos;
        // The local assignment comes last, so pos ends up in the parent's space.
        card_t.localPosition = pos;
    }
    public bool isLast() {
        return stack.GetLastDR() == this ;
    }

    public void SetTarget(Vector3 i)
    {
        trgpos = i;
    }

    public void SetFlip(bool i)
    {
        flip = i;
    }

    public void SetSfx(AudioClip s)
    {
        sfx = s;
    }

    // Update is called once per frame
    void Update()
    {
        if( board.pause ) {
            this.renderer.enabled = false ;
            return ;
        } else if( !this.renderer.enabled ) {
            this.renderer.enabled = true ;
        }
        // tr is 0 at the rotation target and 1 when half a turn away. It raises the y target
        // during a turn, so the card lifts mid-flip.
        float t = Time.deltaTime, tr = Mathf.Abs( trgrot-rot )/180.0f ;
        // A pending delay or a missing stack freezes the card. While stack is null, delay keeps
        // counting down below zero.
        if (delay > 0 || stack == null) {
            delay -= Time.deltaTime;
            return ;
        }

        // The fly-to effect is spawned once, parented to the card so it follows it, and then
        // cleared.
        if( effect_flyto != null ) {
            GameObject tempObject = (GameObject)Instantiate(effect_flyto, transform.position, transform.rotation);
            tempObject.transform.parent = transform;
            effect_flyto = null ;
        }

        if( effect_arrived != null ) {
            // The arrival effect waits until the card is within 0.1 units of its target.
            if (Vector3.Distance(pos, trgpos) < 0.1f)
            {
                Instantiate(effect_arrived, transform.position, transform.rotation);
                effect_arrived = null;
            }
        }

        if (sfx != null)
        {
            if ( PlayerPrefsM.sound > 0 )
            {
                sndplayer.audio.PlayOneShot(sfx, 1.0f);
            }
            sfx = null;
        }

        if (doubleclick > 0)
        {
            doubleclick -= Time.deltaTime;
            board.delaytime = 1.0f;
        }

        // f is 8 times dt, capped at 1. At 60 fps it is about 0.13, so rot closes about 13% of the
        // gap each frame.
        float f = t * 8f;
        if (f > 1f)
            f = 1f;
		// t is clamped after f is computed, so the 0.2-second cap limits the wobble decay and the
		// position step below, but not the rotation step.
		if( t > 0.2f ) t = 0.2f;

        if (flip)
            trgrot = 180f * -1f;
        else
            trgrot = 0f;
        rot += (trgrot - rot) * f;
		card_t.rotation = defrot ;
        card_t.RotateAroundLocal(rotZ, rot / 180.0f * 3.14f);
        if (bimbam_delay > 0)
        {
            bimbam_delay -= t * 2.5f;
        }
        else {
            bimbam_delay = 0;
        }
        // The y-axis wobble is a sine scaled by the remaining bimbam_delay and turned from degrees
        // to radians with 3.14, so it fades to 0 as the delay runs out.
        card_t.RotateAroundLocal( rotY, Mathf.Sin(bimbam_delay * 4.0f)/180.0f*3.14f * 11 * bimbam_delay );

        f = t * 10f;
        if (f > 1f)
            f = 1f;
        pos.x += (trgpos.x - pos.x) * f;

		pos.y += (trgpos.y+tr -pos.y) * f;
        pos.z += (trgpos.z - pos.z) * f;
        if (inhand) {
            // In hand, the x gap feeds handbimbam_spd and the y and z gaps feed handbimbamf_spd.
            // Dragging therefore builds sway speed, which the spring below pulls back.
            handbimbam_spd += (trgpos.x - pos.x) * 50 * Time.deltaTime * 40;
            handbimbam += handbimbam_spd * Time.deltaTime * 1.5f ;

            handbimbamf_spd += (trgpos.y - pos.y) * 25 * Time.deltaTime * 40;
            handbimbamf_spd += (trgpos.z - pos.z) * 25 * Time.deltaTime * 40;
            handbimbamf += handbimbamf_spd * Time.deltaTime * 1.5f;

            // For stacks of more than one card, the sway decays at dt divided by 1/size, so it
            // dies out faster the more cards the stack holds.
            if (stack.GetSize() > 1) {
                float coef = 1.0f / stack.GetSize();
                if (coef > 5.0f) coef = 5.0f;
                handbimbam -= handbimbam * Time.deltaTime / coef;
                handbimbamf -= handbimbamf * Time.deltaTime / coef;
            }

            // Two extra easing passes make held cards close in on their target three times per
            // frame instead of once.
            pos.x += (trgpos.x - pos.x) * f;

            pos.y += (trgpos.y + tr - pos.y) * f;
            pos.z += (trgpos.z - pos.z) * f;

            pos.x += (trgpos.x - pos.x) * f;

            pos.y += (trgpos.y + tr - pos.y) * f;
            pos.z += (trgpos.z - pos.z) * f;
        }

        if (doubleclick <= 0)
        {
            // When a card's whole-number x changes outside the waste pile, the board delay drops to
            // 0.1 seconds.
            if ((int)card_t.localPosition.x * 8 != (int)pos.x * 8 && stack.type!=Stack.STACK_DECK_FLIP)
            {
                board.delaytime = 0.1f;
            }
        }

        card_t.localPosition = pos;
        // Sway is applied only when either angle exceeds 0.01. It rotates around the y axis and
        // then the x axis, about a point shifted along z by 0.47 plus handbimbamstackoffset.
        if (Mathf.Abs(handbimbam) > 0.01f || Mathf.Abs(handbimbamf) > 0.01f) {
            Vector3 point = card_t.position;
            Vector3 axis = Vector3.zero;
            point.z -= 0.47f + handbimbamstackoffset;
            axis.y = 1;
            card_t.RotateAround( point, axis, -handbimbam );
            axis = Vector3.zero;
            axis.x = 1;
            card_t.RotateAround( point, axis, -handbimbamf );
            
            handbimbamf_spd -= handbimbamf_spd * Time.deltaTime;

            handbimbam_spd -= handbimbam_spd * Time.deltaTime ;
            float coef = Time.deltaTime * 50 ;
            // Each angle pulls back on its speed with stiffness 50 times dt, which forms a damped
            // spring. Outside the hand, the angles also decay directly.
            handbimbam_spd -= handbimbam * coef;

            handbimbamf_spd -= handbimbamf * coef;

            if (!inhand) {
                handbimbam -= handbimbam* Time.deltaTime * 5f ;
                handbimbamf -= handbimbamf * Time.deltaTime * 10f;
            }
            else {
                wasinhand = true ;
            }

            // Once a card has been in hand, the BimBam wobble is damped quickly until it reaches
            // zero, which clears wasinhand.
            if (wasinhand) {
                bimbam_delay -= bimbam_delay * Time.deltaTime * 50 ;
            }

            if (bimbam_delay <= 0) {
                wasinhand = false;
                bimbam_delay = 0;
            }
        }

    }
}
