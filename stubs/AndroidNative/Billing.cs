// Stand-in for the phone plug-in's billing (Google Play in-app purchases). It answers unpaid: setup
// and product details succeed with an empty inventory, and a purchase fails. Only a test's own call
// to MarkPaid puts a product on the account: then it is owned, and buying it succeeds. Answers come
// on the next frame, as the store's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate { public string SKU, orderId = string.Empty, signature = string.Empty; }

public class GoogleProductTemplate { public string SKU, price = string.Empty, priceAmountMicros = string.Empty, priceCurrencyCode = string.Empty; }

public class BillingResult
{
	public bool isSuccess;
	public GooglePurchaseTemplate purchase;
	public BillingResult(bool success, string sku = null) { isSuccess = success; purchase = sku == null ? null : new GooglePurchaseTemplate { SKU = sku }; }
}

public class AndroidInventory
{
	internal static HashSet<string> owned = new HashSet<string>();
	internal readonly Dictionary<string, GoogleProductTemplate> details = new Dictionary<string, GoogleProductTemplate>();
	public bool IsProductPurchased(string sku) { return owned.Contains(sku); }
	public GoogleProductTemplate GetProductDetails(string sku) { details.TryGetValue(sku, out var d); return d; }
}

public class AndroidNativeSettings
{
	public static AndroidNativeSettings Instance = new AndroidNativeSettings();
	public string base64EncodedPublicKey = string.Empty;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionProductPurchased = delegate { };
	public static event Action<BillingResult> ActionProductConsumed = delegate { };
	public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };

	public AndroidInventory inventory = new AndroidInventory();
	readonly List<string> products = new List<string>();
	readonly List<Action> answers = new List<Action>();

	/// <summary>For tests only: the account has paid for this product.</summary>
	public static void MarkPaid(string sku) { AndroidInventory.owned.Add(sku); }

	public void AddProduct(string sku) { products.Add(sku); }
	public void LoadStore(string key) { answers.Add(() => ActionBillingSetupFinished(new BillingResult(true))); }

	public void RetrieveProducDetails()
	{
		foreach (string sku in products) inventory.details[sku] = new GoogleProductTemplate { SKU = sku };
		answers.Add(() => ActionRetrieveProducsFinished(new BillingResult(true)));
	}

	public void Purchase(string sku)
	{
		bool success = inventory.IsProductPurchased(sku);
		Console.WriteLine("Store: purchase " + sku + (success ? " paid" : " not paid"));
		answers.Add(() => ActionProductPurchased(new BillingResult(success, sku)));
	}

	public void Consume(string sku)
	{
		bool success = AndroidInventory.owned.Remove(sku);
		answers.Add(() => ActionProductConsumed(new BillingResult(success, sku)));
	}

	void Update()
	{
		var now = answers.ToArray();
		answers.Clear();
		foreach (var answer in now) answer();
	}
}

/// <summary>The plug-in's native dialog: printed.</summary>
public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		Console.WriteLine("Dialog: " + title + ": " + message);
		return new AndroidMessage();
	}
}

/// <summary>The plug-in's AdMob interstitials: printed, nothing is fetched.</summary>
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public void LoadInterstitialAd() { Console.WriteLine("AdMob: load interstitial"); }
	public void ShowInterstitialAd() { Console.WriteLine("AdMob: show interstitial"); }
	public void StartInterstitialAd() { Console.WriteLine("AdMob: start interstitial"); }
}

public class GoogleMobileAdBanner { }

/// <summary>The plug-in's singletons: one kept object, made on first use.</summary>
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	static T _instance;
	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
	public static bool IsDestroyed { get { return _instance == null; } }
}

/// <summary>The plug-in's status line: printed.</summary>
public static class SA_StatusBar
{
	public static string text { set { Console.WriteLine("Status: " + value); } }
}
