/*
 * Moves the camera toward the player's touch while a card is held and eases it back afterwards,
 * and drives the intro animations according to the board state. Update branches on board.state:
 * intro plays the clips in turn, init resets the pose and plays the starter clip, and any other
 * state runs GameUpdate. Start records the resting position strpos. getCamTrans and GameUpdate
 * briefly restore it, so ScreenToWorldPoint is computed from the unshifted camera.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
    public Board board;
	public AnimationClip[] intro;
	public AnimationClip starter;
    public bool TransparentSort_mode2 = true;
	
    public float offset_speed = 1.0f;
    public float offset_force_x = 0.1f;
    public float offset_force_y = 0.1f;
    public float offset_force_z = 0.1f;
	float delay = 0;
	int animidx = 0;
    float offset_timer = 0;
    Vector3 trgpos, strpos, prevpos, pos;
    Quaternion baserot=new Quaternion();
    Quaternion baserot_loc=new Quaternion();

    /// <summary>
    /// Converts a screen point to world space as seen from the resting position, then puts the
    /// camera back at its current offset position.
    /// </summary>
    public Vector3 getCamTrans( Vector3 touch ) {
        transform.position = strpos;
        Vector3 p = touch;
        p = Camera.main.ScreenToWorldPoint(p);
        transform.position = pos;
        return p;
    }

    // Use this for initialization
    void Start()
	{
		animidx=0;
        if( TransparentSort_mode2 ) {
            camera.transparencySortMode = TransparencySortMode.Orthographic;
        } else {
            camera.transparencySortMode = TransparencySortMode.Perspective;
        }
        strpos = transform.position;
        trgpos = strpos;
        prevpos = strpos;
        pos = strpos;
        baserot=transform.rotation;
        baserot_loc=transform.localRotation;
    }
	
	// Update is called once per frame
	void Update()
	{
		switch(board.state){
		case Board.GS_INTRO :
		delay -= Time.deltaTime ;
			if( delay < 0 ) {
				animation.Stop();
				// Each clip runs for its own length before the next one starts, and animidx wraps
				// to 0 after the last clip.
				animation.Rewind( intro[animidx].name ) ;
				animation.Play( intro[animidx].name ) ;
				delay = intro[animidx].length ;
				animidx++;
				if( animidx == intro.GetLength(0) ) animidx = 0 ;
			}
			break;
		case Board.GS_INIT :
			animation.Stop();
			animation.Play( starter.name ) ;
			transform.rotation = baserot;
			transform.localRotation = baserot_loc;
			transform.position = strpos ;
		break ;
		default :
				GameUpdate();
			break;
		}
	}

	void GameUpdate() {
        if (Control.touch_press || Control.touch_rel)
        {
            prevpos = pos;
            offset_timer = 0;
        }
        // The timer restarts at each press or release. The move from prevpos to the new target is
        // complete once the timer reaches 1, which is after 1/offset_speed seconds.
        offset_timer += Time.deltaTime * offset_speed;

        if (Control.touch_on && Board.instance.handon)
        {
            transform.position = strpos;
            Vector3 touch = new Vector3(Control.touch.x, Control.touch.y, 3);
            touch = Camera.main.ScreenToWorldPoint(touch);
            // Each axis blends the touch point and the rest position by its force factor. For
            // example, with force 0.1, touch x 2 and rest x 0 give a target x of 0.2.
            trgpos.x = (touch.x * offset_force_x + strpos.x * (1 - offset_force_x));
            trgpos.y = (touch.y * offset_force_y + strpos.y * (1 - offset_force_y));
            trgpos.z = (touch.z * offset_force_z + strpos.z * (1 - offset_force_z));
        }
        else
        {
            trgpos = strpos;
        }
        if( offset_timer > 1){
            offset_timer = 1;
        }
        if( offset_timer < 0){
            offset_timer = 0;
        }
        // The squared sine eases in and out. A timer of 0.5 gives about 0.5, and a timer of 1
        // gives just under 1, since 3.14 is used rather than exact pi.
        float ease = Mathf.Sin(offset_timer*3.14f/2f)*Mathf.Sin(offset_timer*3.14f/2f);
        pos.x = trgpos.x*ease + prevpos.x*(1-ease);
        pos.y = trgpos.y*ease + prevpos.y*(1-ease);
        pos.z = trgpos.z*ease + prevpos.z*(1-ease);
        transform.position = pos;
	}
}
