// Stand-in for the ads service (UnityEngine.Advertisements): ready once initialised; Show prints the
// zone and answers Finished. No ad is fetched or shown.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		static bool initialized;
		public static bool isShowing { get { return false; } }
		public static void Initialize(string gameId, bool testMode) { initialized = true; }
		public static bool IsReady(string zone) { return initialized; }
		public static void Show(string zone, ShowOptions options)
		{
			Console.WriteLine("Ad shown: " + zone);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
