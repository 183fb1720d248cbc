/*
 * Keeps one persistent object that drives all Facebook SDK use. It initializes the SDK, logs in,
 * and posts scores, screenshots and feed stories. It also sends friend invites and caches the
 * score, request and friend lists as raw response text. Update runs a countdown timer, and each
 * time the timer expires it takes one step, in this order: initialize, then log in, then run a
 * queued action, then refresh the cached lists. ShareScreen and InviteFriend queue their action in
 * next_action while login_failed is set, and raise trylogin, which Update turns into a login
 * attempt.
 */
using UnityEngine;
using Facebook;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Facebook manager: Login, share, scores, invite friends.
/// </summary>
public class FacebookManager : UnityEngine.MonoBehaviour {	
	
	/// <summary>
	/// Set by the first Awake; any later copy destroys itself.
	/// </summary>
	public static FacebookManager instance;
	
	public static string APP_ID = "YOUR_FACEBOOK_APP_ID";
	
	public static string FriendSelectorTitle="Legacy of Solitaire";
	public static string FriendSelectorMessage="Join to Legacy of Solitaire!";
	public static string FriendSelectorData="{}";
	public static string FriendSelectorExcludeIds="";
	public static string FriendSelectorMax="";
	private int FriendFilterSelection;
	private int NumFriendFilterGroups;
	private string[] FriendFilterTypes = new string[]{"app_non_users"};
	private List<string> FriendFilterGroupNames = new List<string>();
	private List<string> FriendFilterGroupIDs = new List<string>();

	/// <summary>
	/// Raw text of the last scores reply; null until RefreshScores gets an answer.
	/// </summary>
	public static string hiscores;
	
	public static string invitablefriends;
	
	public static string requests;
	
	
	/// <summary>
	/// Action for Update to run after login: "" for none, otherwise "ShareScreen" or
	/// "InviteFriend". Only one can be queued, and requests that arrive while it is set are
	/// dropped.
	/// </summary>
	string next_action = "";
	
	/// <summary>
	/// When false, Update skips every SDK step and holds time at 0.1.
	/// </summary>
	public static bool FBmode = true;
	
	/// <summary>
	/// While true, Update takes no SDK steps and the refresh methods return early. It starts true
	/// until a login has succeeded once on this device.
	/// </summary>
	public static bool login_failed ;
	
	public void FacebookLike()
	{
		Application.OpenURL("http://www.facebook.com/legacyofsolitaire");
	}
	
	public static int myscore = -1;
	
	/// <summary>
	/// Seconds until Update's next SDK step. Callbacks set it to 0 so the next step follows within
	/// about two frames.
	/// </summary>
	public static float time;
	
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		time = 0;
	}
	
	/// <summary>
	/// Number of failed logins allowed before login_failed stops the retries. It is static, so the
	/// count lasts for the whole run.
	/// </summary>
	private static int tryouts = 2;
	
	private string sendheartid = "";
	
	public static bool trylogin;
	
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}
	
	/// <summary>
	/// The three branches only build log text and set flags; the retry count below is applied to
	/// every reply that leaves the user logged out. For example, with tryouts at 2, two failed
	/// logins drop it to 0 and Update retries 3 seconds after each one. The third failure sets
	/// login_failed, and the loop stops until trylogin clears it.
	/// </summary>
	private void LoginCallback(FBResult result)
	{		
		string resp = "";
		if (result.Error != null)
		{
			resp = "Error Response:\n" + result.Error;
		}
		else if (!FB.IsLoggedIn)
		{
			resp = "Login cancelled by Player";
			login_failed = true;
		}
		else
		{
			resp = "Login was successful!";
			FB.ActivateApp();
			login_failed = false;
			// The first successful login is remembered, so later launches start with login_failed
			// false and log in automatically.
			if (PlayerPrefs.GetInt("facebook_first_login",0) == 0)
			{
				PlayerPrefs.SetInt("facebook_first_login",1);
				PlayerPrefs.Save();
			}
			
		}
		time = 0;
		if (FB.IsLoggedIn == false)
		{
			if (tryouts > 0)
			{
				tryouts--;
			}
			else
			{
				login_failed = true;
			}
		}
		Debug.LogWarning("FB resp: "+resp);
	}
	
	public void DeleteRequest(string id)
	{
		FB.API(id,HttpMethod.DELETE, Callback,new WWWForm());
	}
		
		
	//2: http://developers.facebook.com/docs/games/scores
	public void PublishMyScore(int score)
	{
		Debug.LogWarning("FB: Try send score: "+score);
		if (FB.IsLoggedIn)
		{
			WWWForm wwwForm_score = new WWWForm();
			wwwForm_score.AddField("score", ""+score);
			Debug.LogWarning("FB: SEND SCORE!");
			FB.API("me/scores", HttpMethod.POST, Callback, wwwForm_score);
		}
	}						
					
		
	void Awake()
	{
		FBmode = true;
		if (instance == null)
		{
			instance = this;
			// Until a first login succeeds, automatic login stays off, and ShareScreen or
			// InviteFriend must request it through trylogin.
			login_failed = PlayerPrefs.GetInt("facebook_first_login",0) == 0;
			DontDestroyOnLoad(gameObject);
			Debug.Log("Try to init facebook");
			FB.Init(OnInitComplete, OnHideUnity);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	
	private GameObject next_shareobj;
	
	private string next_sharemsg;
	
	private float sharetime;
	
	private bool refreshflip;
		
	/// <summary>
	/// Game time is nearly frozen so nothing moves while the frame is captured. WaitForEndOfFrame
	/// is needed because ReadPixels reads the finished frame. The screen is encoded as JPEG at
	/// quality 80 and uploaded with the localized message and the store link. The target gets
	/// ImageShared as soon as the request is sent, not when the upload finishes, and then the
	/// earlier timeScale is restored.
	/// </summary>
	private IEnumerator TakeScreenshot(GameObject trg, string msg)
	{
		sharetime = Time.timeScale;
		Time.timeScale = 0.0001f;
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;        
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToJPG(80);
		Destroy(tex);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "score.jpg");
		wwwForm.AddField("message", TextManager.instance.GetLoc(msg)+" "+FeedLink);
		Debug.Log("send screen to facebook, use API");
		FB.API("me/photos", HttpMethod.POST, Callback, wwwForm);
		if (trg != null)
			trg.SendMessage("ImageShared");
		Time.timeScale = sharetime;
    }

	public void ShareScreen(GameObject trg,string msg)
	{
		// When not logged in, this keeps the target and message and asks Update to log in; Update
		// calls back here once logged in. If another action is already queued, this request is
		// dropped.
		if (login_failed == true)
		{
			if (next_action != "") return;
			trylogin = true;
			next_action = "ShareScreen";
			next_sharemsg = msg;
			next_shareobj = trg;
			return;
		}
		instance.StartCoroutine(TakeScreenshot(trg,msg));
	}

	private int GetTimeSec()
	{
		return System.DateTime.Now.Second + System.DateTime.Now.Minute*60+System.DateTime.Now.Hour*60*60+System.DateTime.Now.DayOfYear*60*60*24;
	}
	
	/// <summary>
	/// Builds the invite dialog from the static settings. A FriendSelectorMax that fails to parse
	/// is logged and leaves no limit, and FriendSelectorExcludeIds is split on commas, with ""
	/// meaning none.
	/// </summary>
	void CallAppRequestAsFriendSelector()
	{
		int? maxRecipients = null;
		if (FriendSelectorMax != "")
		{
			try {
				maxRecipients = int.Parse(FriendSelectorMax);
			}catch (Exception e) { Debug.LogError(e.Message);}
		}
	
		string[] filters = FriendSelectorExcludeIds == "" ? null : FriendSelectorExcludeIds.Split (',');
	
		List<object> filterToUse = new List<object>();
		// FriendFilterSelection indexes FriendFilterTypes, with 0 meaning no type filter. Each
		// filter group pairs FriendFilterGroupNames[i] with the comma-separated id list in
		// FriendFilterGroupIDs[i].
		if(this.FriendFilterSelection > 0)
		{
			filterToUse.Add(this.FriendFilterTypes[this.FriendFilterSelection]);
		}
		if(this.NumFriendFilterGroups > 0)
		{
			for(int i = 0; i < NumFriendFilterGroups; i++)
			{
				filterToUse.Add(new FBAppRequestsFilterGroup(this.FriendFilterGroupNames[i], this.FriendFilterGroupIDs[i].Split (',').ToList()));
			}
		}

		// Title and message are replaced by localized text on every call, so values assigned to
		// these static fields beforehand are not used.
		FriendSelectorTitle = TextManager.instance.GetLoc("@fb_friendselectortitle");
		FriendSelectorMessage = TextManager.instance.GetLoc("@fb_friendselectormessage"); 
	
		FB.AppRequest(
			FriendSelectorMessage,
			null, //to
			((filterToUse.Count > 0) ? filterToUse : null), //filters
			filters,
			maxRecipients, //max_recipients 
			FriendSelectorData,  //data
			FriendSelectorTitle,  //title
			Callback);
	}
	
	/// <summary>
	/// Errors from the SDK call are logged and swallowed, so callers never see an exception.
	/// </summary>
	public void InviteFriends()
	{
		try{
			CallAppRequestAsFriendSelector ();
			Debug.Log("FB: Friend Selector called");
	
		}catch (System.Exception e)
		{
			Debug.LogWarning("FB exception: "+e.Message);
		}
	}
	
	
	public void InviteFriend(string id)
	{
		if (login_failed == true)
		{
			if (next_action != "") return;
			trylogin = true;
			// Only the action name is queued; Update shows the friend selector once logged in.
			next_action = "InviteFriend";
			return;
		}
		InviteFriends();
	}

	/// <summary>
	/// Only classifies and logs the reply; nothing acts on its contents.
	/// </summary>
	protected void Callback(FBResult result)
		{
		string resp = "";
        if (!string.IsNullOrEmpty(result.Error))
        {
            resp = "Error Response:\n" + result.Error;
        }
        else if (!string.IsNullOrEmpty(result.Text))
        {
            resp = "Success Response:\n" + result.Text;
        }
        else if (result.Texture != null)
        {
            resp = "Success Response: texture\n";
        }
        else
        {
            resp = "Empty Response\n";
        }
		Debug.LogWarning("FB resp: "+resp);
    }

	
	/// <summary>
	/// These three queries do nothing while login_failed is set. Each overwrites its cached text
	/// with whatever text the reply carries.
	/// </summary>
	public void RefreshScores()
	{
		if (login_failed == true)
		{
			return;
		}
		FB.API("/"+APP_ID+"/scores", HttpMethod.GET, delegate (FBResult r) 
		{
			hiscores = r.Text;
		});
	}
	
	public void RefreshRequests()
	{
		if (login_failed == true)
		{
			return;
		}
		FB.API("/me/apprequests", HttpMethod.GET, delegate (FBResult r) 
		{
			requests = r.Text;
		});
	}
	
	public void RefreshInviteFriends()
	{
		if (login_failed == true)
		{
			return;
		}
		Debug.Log("FB download invitable.");
		FB.API("/me/taggable_friends", HttpMethod.GET, delegate (FBResult r) 
		{
			invitablefriends = r.Text;
		});
	}
	
	/// <summary>
	/// Clearing login_failed here lets the countdown below start a login.
	/// </summary>
	void Update()
	{
		if (trylogin)
		{
			login_failed = false;
			trylogin = false;
		}
		if (FBmode && !login_failed)
		{
			// Outside the first scene, the countdown runs at one tenth speed until it drops below
			// 1. For example, after a refresh sets time to 60, the next step comes about 60
			// seconds later in scene 0. Elsewhere it comes about 591 seconds later: 59 units at a
			// tenth of the speed, then one unit at full speed.
			if (time >= 0)
			{
				if (Application.loadedLevel == 0 || time < 1)
				{
					time -= Time.deltaTime;
				}
				else
				{
					time -= Time.deltaTime / 10;
				}
			}
			else
			{
				// Exactly one step runs per expiry, and the 3-second default spaces out init and
				// login retries.
				time = 3;
				if (FB.IsInitialized == false)
				{
					Debug.Log("Try to init facebook");
					FB.Init(OnInitComplete, OnHideUnity);
				}
				else
				if (FB.IsLoggedIn == false)
				{
					Debug.Log("Try to log in to facebook");
					FB.Login("public_profile,publish_actions", LoginCallback);
				}
				else
				if (next_action != "")
				{
					if (next_action == "ShareScreen")
					{
						// ShareScreen now finds login_failed false and starts the screenshot.
						ShareScreen(next_shareobj,next_sharemsg);
						next_action = "";
					}
					if (next_action == "InviteFriend") InviteFriends();
					
					next_action = "";
				}
				else
				{
					// The feed dialog is shown once per install, on the first refresh cycle after
					// login.
					if (PlayerPrefs.GetInt("AdFeed",0) == 0)
					{
						PlayerPrefs.SetInt("AdFeed",1);
						PlayerPrefs.Save();
						CallFBFeed();
					}
					try
					{
						RefreshInviteFriends();
						RefreshScores();
						RefreshRequests();
					}catch (Exception e) {
						Debug.LogWarning(e.ToString());
					}
					
					// A full refresh repeats each time these 60 timer units run out.
					time = 60;
				}
			}
		}
		else
		{
			// Holds the timer just above zero so a step follows soon after login becomes allowed.
			time = 0.1f;
		}
	}
	
	private string FeedLink = "https://play.google.com/store/apps/details?id=com.renlaza.los";
	
	private string FeedLinkName = "I found a great game!";
	private string FeedLinkCaption = "Legacy of Solitaire";
	private string FeedLinkDescription = "Join the Legacy of Solitaire players community and increase your scores.\nClick here to Download the game!";
	private string FeedPicture = "https://lh3.googleusercontent.com/3sZ4xbXqFn6B7flwDR7g7yjSrekBuKAAb1L56rMdMdURNoYbqdxYHasw55VwQmdLWoU=w150-rw";
	/// <summary>
	/// Posts a feed story with the store link, the localized name, caption and description, and the
	/// fixed picture.
	/// </summary>
	public void CallFBFeed()
	{
		FeedLinkName = TextManager.instance.GetLoc("@feedlinkname");
		FeedLinkCaption = TextManager.instance.GetLoc("@feedlinkcaption");
		FeedLinkDescription = TextManager.instance.GetLoc("@feedlinkdescription");
		string myurl = FeedLink;
		FB.Feed("", myurl,FeedLinkName,FeedLinkCaption,FeedLinkDescription,FeedPicture,"","","","",null,Callback);
	}
}
