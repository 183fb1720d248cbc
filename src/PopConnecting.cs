/*
 * Shows the connecting popup while a FacebookManager exists, the login has not failed and the user
 * is not logged in. SetActive is called only when visibility changes.
 */
using UnityEngine;

public class PopConnecting : MonoBehaviour {
    
	public GameObject popup_connecting;
	// Update is called once per frame
	void Update () {
        bool visible = ((FacebookManager.instance != null) && !FacebookManager.login_failed && !FB.IsLoggedIn);

        if (popup_connecting.activeInHierarchy != visible) popup_connecting.SetActive(visible);
	}
}
