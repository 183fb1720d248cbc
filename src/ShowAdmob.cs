/*
 * Keeps one instance of this ad component across scenes and destroys later copies. Its
 * interstitial methods forward load, show and start calls to the AndroidAdMobController singleton.
 * Two callbacks track whether an interstitial is ready: loading sets the flag and opening clears
 * it.
 */
using UnityEngine;


public class ShowAdmob : MonoBehaviour {
	
	private const string MY_AD_UNIT_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
	
	public static bool showad;
	public static bool hide;
	
	public static bool refreshad;
	
	public static ShowAdmob instance;
	private bool prev_showad;
	
	/// <summary>
	/// True after OnInterstisialsLoaded and false again after OnInterstisialsOpen.
	/// </summary>
	private bool IsInterstisialsAdReady;
	
	GoogleMobileAdBanner banner1;
	
	void Awake()
	{
		if(instance != null) 
		{
			Destroy(gameObject);
			Debug.Log("ShowAd: destroy duplicated");
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	public void LoadIntersialAd()
	{
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}
	
	public void ShowIntersialAd()
	{
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}
	
	public void StartIntersialAd()
	{
		SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
	}
	
	void OnInterstisialsLoaded() 
	{
		IsInterstisialsAdReady = true;
	}
	
	void OnInterstisialsOpen() 
	{
		IsInterstisialsAdReady = false;
	}
	
	
	
	void Start()
	{
	}
	
	public bool isAdOnScreen()
	{
		return false;
	}
	
	void Update()
	{
	}
}
