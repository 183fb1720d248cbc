/*
 * Keeps one persistent instance that initializes Unity Ads in Awake and shows rewarded or
 * default-zone videos. When a show finishes, the result string is logged and sent as "AdClosed" to
 * the GameObject passed in, if that object is not null.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAd : MonoBehaviour {
	
	public static UnityAd instance;
	
	GameObject adclosed;
	
	private bool wait = true;
	
	void Awake(){
		if (instance == null){
			instance = this;
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}
	
	public void ShowAdReward(GameObject from){
		adclosed = from;
		Advertisement.Show("rewardedVideoZone", new ShowOptions { 
			resultCallback = result => {
				Debug.Log(result.ToString());
				if (adclosed != null) adclosed.SendMessage("AdClosed", result.ToString());
				}
		});
	}
	
	public void ShowAdSimple(GameObject from = null){
		adclosed = from;
		Advertisement.Show("defaultZone", new ShowOptions { 
			resultCallback = result => {
				Debug.Log(result.ToString());
				if (adclosed != null) adclosed.SendMessage("AdClosed", result.ToString());
			}
		});
	}
	
	public bool hasAdSimple(){
		// Simple ads count as available only when PlayerPrefsM.removead is 0 and the default zone
		// is ready.
		return (PlayerPrefsM.removead == 0) && Advertisement.IsReady("defaultZone");
	}
	
	public bool hasAdRewarded(){
		return Advertisement.IsReady("rewardedVideoZone");
	}
	
	public bool isShowing(){
		return Advertisement.isShowing;
	}
}
