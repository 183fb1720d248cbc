// Stand-in for the Facebook SDK (class FB and namespace Facebook): a sign-in stand-in. Init and Login
// succeed for a local user; API, AppRequest and Feed print the request and answer with an empty
// successful result. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public enum HttpMethod { GET, POST, DELETE }

	public class FBResult
	{
		public string Error, Text = string.Empty;
		public Texture2D Texture;
	}

	public interface IFacebook { }
	public class IOSFacebook : MonoBehaviour, IFacebook { }

	public static class FBComponentFactory
	{
		public static T GetComponent<T>() where T : MonoBehaviour, new() { return new GameObject(typeof(T).Name).AddComponent<T>(); }
	}

	public class FBAppRequestsFilterGroup
	{
		public string name;
		public List<string> user_ids;
		public FBAppRequestsFilterGroup(string name, List<string> user_ids) { this.name = name; this.user_ids = user_ids; }
	}
}

public class FB
{
	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract IFacebook fb { get; }
	}

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	/// <summary>
	/// The onHideUnity callback is never called in this stub, while the real SDK calls it when its
	/// dialogs cover or uncover the game.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		IsInitialized = true;
		onInitComplete?.Invoke();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Console.WriteLine("Facebook: signed in local user (" + scope + ")");
		IsLoggedIn = true;
		callback?.Invoke(new FBResult());
	}

	public static void ActivateApp() { }

	/// <summary>
	/// Nothing is requested in this stub: the query and form fields are printed, and the callback
	/// gets an empty result, unlike the real SDK, which makes a Graph API call.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm form = null)
	{
		Console.WriteLine("Facebook: " + method + " " + query + (form == null ? "" : " " + string.Join(", ", form.fields)));
		callback?.Invoke(new FBResult());
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Console.WriteLine("Facebook: app request \"" + title + "\": " + message);
		callback?.Invoke(new FBResult());
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
		string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Console.WriteLine("Facebook: feed " + link + " \"" + linkName + "\" \"" + linkCaption + "\": " + linkDescription);
		callback?.Invoke(new FBResult());
	}
}
