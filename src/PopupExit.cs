using UnityEngine;

public class PopupExit : MonoBehaviour {
	
	Transform c;

	// Use this for initialization
	void Start () {
		c = transform.GetChild(0);
	}
	
	void Exit() {
		Debug.Log ("Exit");
		Application.Quit();
	}
    void Close()
    {
    }

	// Update is called once per frame
	void Update () {
		// The exit popup counts as open when its first child sits above y = -0.5; back then quits.
		if (c.localPosition.y>-0.5f && Control.back_press) Exit();
	}
}
