// Stand-in for Google in-app billing, Prime31 (host plugin, headless): no store, so nothing is ever paid; owned products come only from a test; the inventory is answered at once.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase {
	public string productId;
	public override string ToString() { return "<GooglePurchase> productId: " + productId; }
}

/// <summary>
/// Prime31's GoogleSkuInfo also carries store details such as title and price; here only productId
/// exists.
/// </summary>
public class GoogleSkuInfo {
	public string productId;
	public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
}

public static class GoogleIABManager {
#pragma warning disable 0067 // never raised: nothing is paid here
	public static event Action<GooglePurchase> purchaseSucceededEvent;
#pragma warning restore 0067
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;

	internal static void inventory(List<GooglePurchase> owned, List<GoogleSkuInfo> skus) {
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned, skus);
	}

	internal static void inventoryFailed(string error) {
		if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
	}

	internal static void purchaseFailed(string error, int code) {
		if (purchaseFailedEvent != null) purchaseFailedEvent(error, code);
	}
}

public static class GoogleIAB {
	static readonly List<string> owned = new List<string>();

	public static void addOwnedProductForTest(string sku) { if (!owned.Contains(sku)) owned.Add(sku); }
	public static void clearOwnedProductsForTest() { owned.Clear(); }

	public static void init(string key) {
		Debug.Log("GoogleIAB: init (no store on this host)");
	}

	public static void queryInventory(string[] skus) {
		if (skus == null) { GoogleIABManager.inventoryFailed("no skus given"); return; }
		List<GooglePurchase> purchases = owned.ConvertAll(s => new GooglePurchase { productId = s });
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string s in skus) infos.Add(new GoogleSkuInfo { productId = s });
		GoogleIABManager.inventory(purchases, infos);
	}

	/// <summary>
	/// A purchase never raises purchaseSucceededEvent: it fails through EngineHost.Post with code 7
	/// if already owned and 3 otherwise, where Prime31 opens the store's purchase flow.
	/// </summary>
	public static void purchaseProduct(string sku) {
		bool have = owned.Contains(sku);
		Debug.Log("GoogleIAB: purchase " + sku + " not paid");
		if (have) EngineHost.Post(() => GoogleIABManager.purchaseFailed("Item already owned: " + sku, 7));
		else EngineHost.Post(() => GoogleIABManager.purchaseFailed("Billing unavailable: no store on this host, " + sku + " unpaid", 3));
	}
}

namespace Prime31 {
	public static class Utils {
		public static void logObject(object obj) {
			if (obj is IEnumerable items && !(obj is string)) {
				List<string> all = new List<string>();
				foreach (object o in items) all.Add(o == null ? "null" : o.ToString());
				Debug.Log("[" + string.Join(", ", all) + "]");
			}
			else Debug.Log(obj == null ? "null" : obj.ToString());
		}
	}
}
