// Stand-in for the OpenIAB billing plugin (OnePF): answers unpaid; only a test's own TestSetPurchase lets one purchase go through.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int discoveryTimeoutMs;
		public int checkInventoryTimeoutMs;
		public bool checkInventory = true;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy;
	}

	public class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
	public class OpenIAB_iOS { public const string STORE = "appstore"; }

	public class Purchase
	{
		public string Sku { get; internal set; }
		public string OrderId { get; internal set; }
		public string Token { get; internal set; }
		public override string ToString() { return "Purchase sku=" + Sku + " order=" + OrderId; }
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
		public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
		public Purchase GetPurchase(string sku) { Purchase p; purchases.TryGetValue(sku, out p); return p; }
		public override string ToString() { return "Inventory purchases=" + purchases.Count; }
	}

	public class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void InventoryQueried(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
		internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
		internal static void Consumed(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	}

	public static class OpenIAB
	{
		const int RESULT_USER_CANCELED = 1;
		static readonly HashSet<string> allowed = new HashSet<string>();
		static readonly Dictionary<string, string> recorded = new Dictionary<string, string>();

		// Test only: the next purchaseProduct of this sku succeeds.
		public static void TestSetPurchase(string sku) { lock (recorded) allowed.Add(sku); }

		// For the purchase server stand-in: was this token made by a purchase of this sku that went through?
		public static bool IsRecordedPurchase(string token, string sku)
		{
			string s;
			lock (recorded) return token != null && recorded.TryGetValue(token, out s) && s == sku;
		}

		public static void mapSku(string sku, string storeName, string storeSku) { }

		/// <summary>
		/// Billing is always reported as supported on the next frame, and the options are ignored,
		/// unlike OpenIAB, which searches for a store using these options and can report billing as
		/// not supported.
		/// </summary>
		public static void init(Options options)
		{
			NativeCallbacks.Post(OpenIABEventManager.BillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			// The inventory is always empty here, so owned or unconsumed purchases are never
			// reported; OpenIAB's query returns the store's owned items for these skus.
			NativeCallbacks.Post(() => OpenIABEventManager.InventoryQueried(new Inventory()));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Purchase p = null;
			lock (recorded)
			{
				// No store UI is shown. A purchase succeeds only if TestSetPurchase allowed this
				// sku, and Remove uses that allowance up, so one call allows one purchase. Every
				// other purchase fails with code 1, as if the user had cancelled.
				if (allowed.Remove(sku))
				{
					p = new Purchase { Sku = sku, OrderId = "order-" + Guid.NewGuid().ToString("N"), Token = "token-" + Guid.NewGuid().ToString("N") };
					recorded[p.Token] = sku;
				}
			}
			Debug.Log("[billing] purchase " + sku + (p != null ? ": paid" : ": not paid"));
			if (p != null) NativeCallbacks.Post(() => OpenIABEventManager.PurchaseSucceeded(p));
			else NativeCallbacks.Post(() => OpenIABEventManager.PurchaseFailed(RESULT_USER_CANCELED, "Purchase not made"));
		}

		public static void consumeProduct(Purchase purchase)
		{
			// Consumption always succeeds with no store call, even for a purchase that this stub
			// never made.
			NativeCallbacks.Post(() => OpenIABEventManager.Consumed(purchase));
		}
	}
}
