// Stands in for Amazon's In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt.AmazonIapV2Impl): product data and purchases, answered to the listeners on a later frame. No payment is ever taken.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	public class AmazonIapV2Impl
	{
		static AmazonIapV2Impl instance;
		public static AmazonIapV2Impl Instance
		{
			get
			{
				if (instance == null)
					instance = new AmazonIapV2Impl();
				return instance;
			}
		}

		/// <summary>
		/// Only a test sets this: the next Purchase is then paid (and this goes back to false).
		/// Without it every purchase answers FAILED.
		/// </summary>
		public static bool TestPayNextPurchase;

		// The stand-in's own catalog: SKU, title, description, price in US dollars.
		static readonly string[][] catalog =
		{
			new[] { "revives_5", "5 Revives", "Five revives to keep running.", "0.99" },
			new[] { "revives_15", "15 Revives", "Fifteen revives to keep running.", "2.99" },
			new[] { "justice_packs_3", "3 Justice Packs", "Three blind bags of rewards.", "1.99" },
			new[] { "justice_packs_10", "10 Justice Packs", "Ten blind bags of rewards.", "4.99" },
		};

		readonly List<Action<GetProductDataResponse>> productDataListeners = new List<Action<GetProductDataResponse>>();
		readonly List<Action<PurchaseResponse>> purchaseListeners = new List<Action<PurchaseResponse>>();
		int receiptCount;

		public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners.Add(listener); }
		public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners.Remove(listener); }
		public void AddPurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners.Add(listener); }
		public void RemovePurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners.Remove(listener); }

		public void GetProductData(SkusInput input)
		{
			GetProductDataResponse response = new GetProductDataResponse { Status = "SUCCESSFUL", ProductDataMap = new Dictionary<string, ProductData>() };
			foreach (string sku in input.Skus ?? new List<string>())
			{
				string[] entry = Find(sku);
				if (entry == null)
					continue; // Amazon lists unknown SKUs apart, not in the map
				response.ProductDataMap[sku] = new ProductData
				{
					Sku = entry[0],
					Title = entry[1],
					Description = entry[2],
					Price = decimal.Parse(entry[3], CultureInfo.InvariantCulture).ToString("C", CultureInfo.CurrentCulture),
				};
			}
			Debug.Log("AmazonIap: GetProductData " + response.ProductDataMap.Count + " products found");
			AmazonIapCallbacks.Post(() =>
			{
				foreach (Action<GetProductDataResponse> listener in productDataListeners.ToArray())
					listener(response);
			});
		}

		public void Purchase(SkuInput input)
		{
			bool pay = TestPayNextPurchase;
			TestPayNextPurchase = false;
			PurchaseResponse response = new PurchaseResponse();
			if (Find(input.Sku) == null)
			{
				response.Status = "INVALID_SKU";
			}
			else if (!pay)
			{
				response.Status = "FAILED";
			}
			else
			{
				receiptCount++;
				response.Status = "SUCCESSFUL";
				response.PurchaseReceipt = new PurchaseReceipt { ReceiptId = "STANDIN-RECEIPT-" + receiptCount.ToString("D4", CultureInfo.InvariantCulture), Sku = input.Sku };
			}
			Debug.Log("AmazonIap: Purchase " + input.Sku + ": " + response.Status);
			AmazonIapCallbacks.Post(() =>
			{
				foreach (Action<PurchaseResponse> listener in purchaseListeners.ToArray())
					listener(response);
			});
		}

		public void NotifyFulfillment(NotifyFulfillmentInput input)
		{
			Debug.Log("AmazonIap: NotifyFulfillment " + input.ReceiptId + ": " + input.FulfillmentResult);
		}

		static string[] Find(string sku)
		{
			foreach (string[] entry in catalog)
				if (entry[0] == sku)
					return entry;
			return null;
		}
	}

	// Raises the queued responses in its Update, a frame after the call, as the native plugin does.
	class AmazonIapCallbacks : MonoBehaviour
	{
		static AmazonIapCallbacks instance;
		readonly List<Action> pending = new List<Action>();

		internal static void Post(Action callback)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AmazonIapV2Impl");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AmazonIapCallbacks>();
			}
			instance.pending.Add(callback);
		}

		void Update()
		{
			if (pending.Count == 0)
				return;
			Action[] callbacks = pending.ToArray();
			pending.Clear();
			foreach (Action callback in callbacks)
				callback();
		}
	}
}
