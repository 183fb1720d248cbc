/*
 * Forwards shop button presses to Shopping.instance, and on Start gives Shopping the confirmation
 * popup to show.
 */
using UnityEngine;

public class MenuShop : MonoBehaviour
{
    public GameObject popup_shopok;
    
	public void StartBuy(string item) {
        Shopping.instance.StartBuy(item);
    }

    void Start()
    {
        Shopping.shoppopup = popup_shopok;
    }

    void Restore()
    {
    }
}
