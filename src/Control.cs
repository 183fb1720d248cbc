using UnityEngine;

/// <summary>
/// The touch state of this frame, read from Input; one instance in each scene updates it first.
/// </summary>
public class Control : MonoBehaviour
{
	public enum SWIPES
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN
	};

	public static Vector3 touch;
	public static bool touch_press;
	public static bool touch_on;
	public static bool touch_rel;
	public static bool back_press;
	public static GameObject touching;
	public static SWIPES swipe = SWIPES.NONE;

	// A move longer than this share of the screen height counts as a swipe.
	public float swipe_length = 0.15f;
	Vector3 touch_start;

	void Update()
	{
		touch_press = Input.GetMouseButtonDown(0);
		touch_on = Input.GetMouseButton(0);
		touch_rel = Input.GetMouseButtonUp(0);
		back_press = Input.GetKeyDown(KeyCode.Escape);
		if (touch_press || touch_on || touch_rel) touch = Input.mousePosition;
		if (touch_press) touch_start = touch;

		swipe = SWIPES.NONE;
		Vector3 d = touch - touch_start;
		if (touch_rel && d.magnitude > Screen.height * swipe_length)
		{
			if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) swipe = d.x > 0 ? SWIPES.RIGHT : SWIPES.LEFT;
			else swipe = d.y > 0 ? SWIPES.UP : SWIPES.DOWN;
		}

		touching = null;
		RaycastHit hit;
		if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(touch), out hit, 1000))
			touching = hit.transform.gameObject;
	}
}
