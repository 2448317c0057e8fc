// Stands in for Prime31's Google Play In-App Billing plugin (GoogleIAB): the calls the store makes, answered through GoogleIABManager's events. No payment is ever taken.
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		// Google Play's billing response codes.
		const int RESULT_USER_CANCELED = 1;
		const int RESULT_ITEM_UNAVAILABLE = 4;
		const int RESULT_ITEM_ALREADY_OWNED = 7;

		// The stand-in's own catalog: product id, title, description, price in US dollars.
		static readonly string[][] catalog =
		{
			new[] { "revives_5", "5 Revives", "Five revives to keep running.", "0.99" },
			new[] { "revives_15", "15 Revives", "Fifteen revives to keep running.", "2.99" },
			new[] { "justice_packs_3", "3 Justice Packs", "Three blind bags of rewards.", "1.99" },
			new[] { "justice_packs_10", "10 Justice Packs", "Ten blind bags of rewards.", "4.99" },
		};
		const string CURRENCY = "USD";

		/// <summary>
		/// Only a test sets this: the next purchaseProduct is then paid (and this goes back to false).
		/// Without it every purchase fails unpaid.
		/// </summary>
		public static bool TestPayNextPurchase;

		static bool initialized;
		/// <summary>
		/// Ownership lives only in this static list for the running session, while Google Play
		/// keeps a user's purchases on its servers across restarts and reinstalls.
		/// </summary>
		static readonly List<string> owned = new List<string>();
		static int orderCount;

		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB: init");
			initialized = true;
			// Init always reports billing as supported and ignores the public key, whereas the
			// real plugin hands the key to the native billing code and raises
			// billingNotSupportedEvent on a device that can't bill.
			NativeCallbacks.Post(() => GoogleIABManager.RaiseBillingSupported());
		}

		public static void queryInventory(string[] skus)
		{
			if (!initialized)
			{
				NativeCallbacks.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing is not set up: call init first"));
				return;
			}
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus ?? new string[0])
			{
				string[] entry = Find(sku);
				if (entry == null)
					continue; // Google leaves out the ids it doesn't know
				skuInfos.Add(new GoogleSkuInfo
				{
					productId = entry[0],
					title = entry[1],
					description = entry[2],
					price = FormatPrice(entry[3]),
					priceCurrencyCode = CURRENCY,
				});
				if (owned.Contains(sku))
					purchases.Add(new GooglePurchase { productId = sku });
			}
			Debug.Log("GoogleIAB: queryInventory " + skuInfos.Count + " of " + (skus == null ? 0 : skus.Length) + " products found, " + purchases.Count + " owned");
			NativeCallbacks.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos));
		}

		public static void purchaseProduct(string sku)
		{
			bool pay = TestPayNextPurchase;
			TestPayNextPurchase = false;
			if (Find(sku) == null)
			{
				Debug.Log("GoogleIAB: purchase of " + sku + " failed: item unavailable");
				NativeCallbacks.Post(() => GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + sku, RESULT_ITEM_UNAVAILABLE));
				return;
			}
			if (owned.Contains(sku))
			{
				Debug.Log("GoogleIAB: purchase of " + sku + " failed: item already owned");
				NativeCallbacks.Post(() => GoogleIABManager.RaisePurchaseFailed("Item already owned: " + sku, RESULT_ITEM_ALREADY_OWNED));
				return;
			}
			if (!pay)
			{
				Debug.Log("GoogleIAB: purchase of " + sku + " not paid");
				NativeCallbacks.Post(() => GoogleIABManager.RaisePurchaseFailed("Purchase not paid: " + sku, RESULT_USER_CANCELED));
				return;
			}
			orderCount++;
			owned.Add(sku);
			string purchaseData = "{\"orderId\":\"GPA.STANDIN-" + orderCount.ToString("D4", CultureInfo.InvariantCulture)
				+ "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}";
			// A Base64 SHA-256 hash of the purchase data stands in for the signature, not the RSA
			// signature Google Play makes, so it cannot pass a check against the app's public key.
			string signature = System.Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchaseData)));
			Debug.Log("GoogleIAB: purchase of " + sku + " paid (test)");
			NativeCallbacks.Post(() =>
			{
				GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchaseData, signature);
				GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase { productId = sku });
			});
		}

		public static void consumeProduct(string sku)
		{
			if (owned.Remove(sku))
			{
				Debug.Log("GoogleIAB: consumed " + sku);
				NativeCallbacks.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase { productId = sku }));
			}
			else
			{
				NativeCallbacks.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
			}
		}

		public static void consumeProducts(string[] skus)
		{
			foreach (string sku in skus)
				consumeProduct(sku);
		}

		static string[] Find(string sku)
		{
			foreach (string[] entry in catalog)
				if (entry[0] == sku)
					return entry;
			return null;
		}

		// Formatted as the device's culture shows money, as Google Play does.
		static string FormatPrice(string amount)
		{
			return decimal.Parse(amount, CultureInfo.InvariantCulture).ToString("C", CultureInfo.CurrentCulture);
		}
	}
}
