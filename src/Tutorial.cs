/*
 * Loads the tutorial text asset from Resources during Awake and exposes this component through a
 * static instance field.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{

    public static Tutorial instance;

    public string txt_scene;

    void Awake()
    {
        var scene = Resources.Load("tutorial") as TextAsset;
        txt_scene = scene.text;
        instance = this;
    }

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
