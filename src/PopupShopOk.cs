/*
 * Shop hides every value object and then shows one by amount: "20" shows entry 1, "50" shows 2,
 * "200" shows 3, and anything else shows 0. It then opens the popup. values needs at least four
 * entries.
 */
using UnityEngine;

public class PopupShopOk : MonoBehaviour {
	
	public MenuButton pop;
	public GameObject[] values;
	
	void Shop(string num) {
		for(int i = 0;i<values.Length;++i) {
			values[i].SetActive(false);
		}
		if (num=="20") values[1].SetActive(true);
		else if (num=="50") values[2].SetActive(true);
		else if (num=="200") values[3].SetActive(true);
		else values[0].SetActive(true);
		
		pop.Push();
	}
}
