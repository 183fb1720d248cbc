using UnityEngine;

public class AlphaSort : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        // 3000 is Unity's Transparent queue, so this material draws after opaque geometry.
        gameObject.renderer.material.renderQueue = 3000;
	}
}
