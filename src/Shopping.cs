/*
 * Keeps one persistent purchase front for Google Play billing. Start initializes
 * GooglePaymentManager if needed. StartBuy passes one of six known product IDs to purchase, or
 * shows an Android error dialog. AddItems credits undo and hint counts and tells shoppopup.
 * isAdremoved checks a local flag before asking the purchase inventory.
 */
using UnityEngine;

public class Shopping : MonoBehaviour {
	
	public static Shopping instance;

	void Awake()
	{
		if(instance != null) 
		{
			DestroyObject(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	void Start () {
		Init();
	}
	
	/// <summary>
	/// Must be assigned before AddItems runs, because AddItems sends it the "Shop" message.
	/// </summary>
	public static GameObject shoppopup;
	
	public void Init()
	{
		if (!isInited())
		{
			GooglePaymentManager.init();
		}
	}
	
	public bool isInited()
	{
		return GooglePaymentManager.isInited;
	}
	
	public void StartBuy(string item)
	{
		if (isInited())
		{
			if (item == "removead") GooglePaymentManager.purchase("removead");
			else if (item == "help_20") GooglePaymentManager.purchase("help_20");
			else if (item == "help_50") GooglePaymentManager.purchase("help_50");
			else if (item == "help_200") GooglePaymentManager.purchase("help_200");
			else if (item == "unlock_dragon") GooglePaymentManager.purchase("unlock_dragon");
			else if (item == "unlock_aztec") GooglePaymentManager.purchase("unlock_aztec");
			else AndroidMessage.Create("Error", "Invalid Payment item error!");
		}
		else
		{
			AndroidMessage.Create("Error", "Payment Manager error!");
		}
	}
	
	/// <summary>
	/// Adds num to both counters. With undo 3, hint 1 and num 20, they become 23 and 21, and "Shop"
	/// is sent with "20".
	/// </summary>
	public static void AddItems(int num)
	{
		int un = PlayerPrefsM.GetInt("undo",0);
		int hi = PlayerPrefsM.GetInt("hint",0);
		PlayerPrefsM.SetInt("undo",num+un);
		PlayerPrefsM.SetInt("hint",num+hi);
		PlayerPrefsM.Sync();
		shoppopup.SendMessage("Shop", string.Empty + num);
	}
	
	public bool isAdremoved()
	{
		// The inventory is consulted only when the saved removead value is 0 or missing.
		bool b = PlayerPrefs.GetInt("removead", 0) > 0;
		if (b)
			return true;
		return AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("removead");
	}
	
	void OpenGooglePlay()
	{
		Application.OpenURL("http://www.puzzlestudio.example");
	}
}
