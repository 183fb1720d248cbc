// Stand-in for the analytics service (UnityEngine.Cloud.Analytics): prints what would be sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId) { Console.WriteLine("Analytics: started " + appId); }

		public static void CustomEvent(string name, IDictionary<string, object> data)
		{
			Console.WriteLine("Analytics: " + name + " " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
		}

		/// <summary>
		/// This stub ignores the receipt and signature and prints only the product, amount and
		/// currency.
		/// </summary>
		public static void Transaction(string productId, decimal amount, string currency, string receipt, string signature)
		{
			Console.WriteLine("Analytics: transaction " + productId + " " + amount + " " + currency);
		}
	}
}
