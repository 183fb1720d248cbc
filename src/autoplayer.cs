using UnityEngine;

public class autoplayer : MonoBehaviour {


    // Use this for initialization
	void Start () {
        // The object needs a legacy Animation component with a clip named idle.
        animation.Play("idle");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
