/*
 * Deactivates its own object on enable, and whenever removead equals 1.
 */
using UnityEngine;

public class MenuPurchaseRestore: MonoBehaviour {
	void OnEnable() {
		gameObject.SetActive(false);
	}

	void Restore() {}

	void Update() {
		if (PlayerPrefsM.removead == 1) gameObject.SetActive(false);
	}
};
