/*
 * Handles Android in-app purchases. Awake on the first instance registers the products, subscribes
 * to billing events and loads the store; once billing is set up, product details are fetched and
 * owned items are restored. A help-pack purchase is consumed at once, and the consume callback
 * credits the pack's item count, while remove-ad and unlock purchases are stored in PlayerPrefs.
 * Every purchase or consume reply starts a five-second timer in Update that reloads the store once
 * and then consumes any help pack still owned.
 */
using UnityEngine;
using System;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Google payment manager: In-app for Android
/// </summary>
public class GooglePaymentManager : MonoBehaviour {
	public static GooglePaymentManager instance;
	
//ANDROID ADD PRODUCTS
	
	public const string ANDROID_REMOVE_AD = "removead";
	public const string ANDROID_HELP_5 = "help_5";
	public const string ANDROID_HELP_20 = "help_20";
	public const string ANDROID_HELP_50 = "help_50";
	public const string ANDROID_HELP_200 = "help_200";
	public const string ANDROID_UNLOCK_DRAGON = "unlock_dragon";
	public const string ANDROID_UNLOCK_AZTEC = "unlock_aztec";

	/// <summary>
	/// Set at the start of init, so Update's retry timer works before product details arrive.
	/// </summary>
	static bool _isInited = false;
	/// <summary>
	/// Seconds left on the retry timer, counted in unscaled time; a value above 0 means a retry is
	/// pending.
	/// </summary>
	static float retry_consume = 0.0f;
	static bool refresh_store = false;

	void Awake () {
		if (instance != null)
		{
			DestroyObject(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
		if (!_isInited)
		{
			init();
		}
	}
	
	public static void init()
	{
		_isInited = true;
		
		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_REMOVE_AD);
		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_HELP_20);
		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_HELP_50);
		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_HELP_200);

		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_UNLOCK_DRAGON);
		AndroidInAppPurchaseManager.instance.AddProduct(ANDROID_UNLOCK_AZTEC);

		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
	
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		
		// Handlers are attached before LoadStore, so its setup reply reaches OnBillingConnected.
		AndroidInAppPurchaseManager.instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
	}
	
	public static void purchase(string SKU)
	{
		AndroidInAppPurchaseManager.instance.Purchase(SKU);
	}
	
	public static void consume(string SKU)
	{
		AndroidInAppPurchaseManager.instance.Consume(SKU);
	}

	public static bool isInited
	{
		get {
			return _isInited;
		}
	}

	/// <summary>
	/// Handles non-consumable products only: help packs match none of the branches and only reach
	/// Sync.
	/// </summary>
	static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		if (purchase.SKU == ANDROID_REMOVE_AD) {
			PlayerPrefs.SetInt(ANDROID_REMOVE_AD,1);
				PlayerPrefsM.removead = 1;
			PlayerPrefs.Save();
				ShowAdmob.showad = false;
		}

		if (purchase.SKU == ANDROID_UNLOCK_DRAGON) {
			PlayerPrefs.SetInt("UnlockDragon",1);
			PlayerPrefs.Save();
		}
		
		if (purchase.SKU == ANDROID_UNLOCK_AZTEC) {
			PlayerPrefs.SetInt("UnlockAztec",1);
			PlayerPrefs.Save();
		}

		
		PlayerPrefsM.Sync();
	}
	
	/// <summary>
	/// Item counts per pack are 20, 50 or 200; any other SKU adds nothing.
	/// </summary>
	static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		Debug.Log("OnProcessingConsumeProduct: "+purchase.SKU);
		if (purchase.SKU == ANDROID_HELP_20) {
			Shopping.AddItems(20);
		}
		if (purchase.SKU == ANDROID_HELP_50) {
			Shopping.AddItems(50);
		}
		
		if (purchase.SKU == ANDROID_HELP_200) {
			Shopping.AddItems(200);
		}
	}
	
	/// <summary>
	/// Help packs are consumed before the purchase is processed, and their items are credited only
	/// when OnProductConsumed reports success. The price comes from priceAmountMicros: for example,
	/// 990000 micros becomes 0.99 for the analytics transaction. An unparsable amount reports 0.
	/// </summary>
	static void OnProductPurchased(BillingResult result) {
		// Set even on failure, so every reply schedules a store reload and a consume retry.
		retry_consume = 5;
		refresh_store = true;
		if (result.isSuccess) {
			//consume it
			if (result.purchase.SKU == ANDROID_HELP_20 ||
			    result.purchase.SKU == ANDROID_HELP_50 ||
			    result.purchase.SKU == ANDROID_HELP_200)
			consume(result.purchase.SKU);
			OnProcessingPurchasedProduct(result.purchase);
			decimal price = new decimal(0);
			decimal.TryParse(AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(result.purchase.SKU).priceAmountMicros,out price);
			string inapp1 = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(result.purchase.SKU).priceCurrencyCode;
			Debug.Log("purchase_log: "+price+" "+inapp1+" ");
			UnityAnalytics.Transaction(result.purchase.SKU,price/(new decimal(1000000.0f)),inapp1,result.purchase.orderId,result.purchase.signature);
		}
	}
	
	static void OnProductConsumed(BillingResult result) {
		retry_consume = 5;
		refresh_store = true;
		if (result.isSuccess) {
			//process consumed product
			OnProcessingConsumeProduct(result.purchase);
		}
	}


	static void OnBillingConnected (BillingResult result) {
		// Unsubscribes so the setup reply is handled only once.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess) {
			//if everything is ok we will proceed
			AndroidInAppPurchaseManager.instance.RetrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		}
	}

	/// <summary>
	/// Swaps currency codes for symbols, so "0.99 USD" becomes "0.99 $". Any exception, such as
	/// details not yet loaded, returns defprice.
	/// </summary>
	public string GetItemPrice(string SKU,string defprice)
	{
		try {
			string price  = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails (SKU).price;
			if (price.Contains("EUR"))
			{
				price = price.Replace("EUR","€");
			}
			if (price.Contains("USD"))
			{
				price = price.Replace("USD","$");
			}
			if (price.Contains("GBP"))
			{
				price = price.Replace("GBP","£");
			}
			return price;
		} catch (System.Exception)
		{
			return defprice;
		}
	}
	
	/// <summary>
	/// Restores ownership from the store inventory. Remove-ad is set or cleared to match, unlocks
	/// are only ever set, and help packs still owned are consumed so their items get credited.
	/// </summary>
	static void OnRetriveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		if(result.isSuccess) {
			_isInited = true;
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_REMOVE_AD))
			{
				PlayerPrefs.SetInt(ANDROID_REMOVE_AD,1);
					PlayerPrefsM.removead = 1;
				PlayerPrefs.Save();
					ShowAdmob.showad = false;
			}
			else
			{
				PlayerPrefsM.removead = 0;
				PlayerPrefs.SetInt(ANDROID_REMOVE_AD,0);
				PlayerPrefs.Save();
					ShowAdmob.showad = true;
			}
			
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_UNLOCK_DRAGON))
			{
				PlayerPrefs.SetInt("UnlockDragon",1);
				PlayerPrefs.Save();
			}

			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_UNLOCK_AZTEC))
			{
				PlayerPrefs.SetInt("UnlockAztec",1);
				PlayerPrefs.Save();
			}
			
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_20)) {
				consume(ANDROID_HELP_20);
			}
			
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_50))
				consume(ANDROID_HELP_50);
			
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_200))
				consume(ANDROID_HELP_200);
			
		}
	}

	void Update()
	{
		if (!isInited) return;
		if (retry_consume > 0)
		{
			// Unscaled time keeps the timer running even when Time.timeScale is slowed.
			retry_consume -= Time.unscaledDeltaTime;
			// About one second after a reply, the store is reloaded once; when the timer reaches
			// zero, any help pack still owned is consumed again.
			if (retry_consume < 4 && refresh_store)
			{
				AndroidInAppPurchaseManager.instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
				refresh_store = false;
			}
			if (retry_consume <= 0)
			{
				if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_20))
					consume(ANDROID_HELP_20);

				if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_50))
					consume(ANDROID_HELP_50);
				
				if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(ANDROID_HELP_200))
					consume(ANDROID_HELP_200);
			}
		
		}
	}
}
