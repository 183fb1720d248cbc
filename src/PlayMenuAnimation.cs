using UnityEngine;

public class PlayMenuAnimation : MonoBehaviour {

	// Use this for initialization
	private void Start () {
        // firstplay is static, so the camera intro plays only on the first load of this scene in a
        // session and stays skipped after later reloads.
        if (firstplay == true)
        {
            animation.Play("menu_camera");
            firstplay = false;
        }
	}
	
	// Update is called once per frame
    private void Update()
    {


    }

    public static bool firstplay = true;
}
