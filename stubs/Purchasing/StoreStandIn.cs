// Stand-in for the in-app purchase store (Unity IAP / Google Play billing) that the game class
// Purchaser sits on: a tiny store API, not the real plug-in's. No store is reached and nothing is
// ever charged, so a purchase is not paid: Buy answers at once with a failure, reason "unpaid".
// Restore gives back the products paid in this process, so none outside a test.
// Test hook: StoreStandIn.PayNextPurchases = true, set ONLY by a test's own code, makes the
// following purchases succeed (until the test sets it back to false). The game never sets it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		public const string UNPAID = "unpaid";
		public const string NOT_INITIALIZED = "store not initialized";
		public const string UNKNOWN_PRODUCT = "unknown product";

		// Test hook only (see header).
		public static bool PayNextPurchases;

		private static HashSet<string> products;
		private static readonly List<string> paid = new List<string>();

		public static bool IsInitialized { get { return products != null; } }

		// Declares the products on sale; answers true at once.
		public static void Initialize(IEnumerable<string> productIds, Action<bool> onInitialized)
		{
			products = new HashSet<string>(productIds);
			if (onInitialized != null) onInitialized(true);
		}

		// Buys one product: onPurchased(productId) when paid, else onFailed(productId, reason).
		public static void Buy(string productId, Action<string> onPurchased, Action<string, string> onFailed)
		{
			string reason = !IsInitialized ? NOT_INITIALIZED
				: !products.Contains(productId) ? UNKNOWN_PRODUCT
				: !PayNextPurchases ? UNPAID
				: null;
			if (reason != null) {
				if (onFailed != null) onFailed(productId, reason);
				return;
			}
			paid.Add(productId);
			if (onPurchased != null) onPurchased(productId);
		}

		// Gives back the ids of the products paid so far (each once).
		public static void Restore(Action<string[]> onRestored)
		{
			if (onRestored != null) onRestored(paid.Distinct().ToArray());
		}
	}
}
