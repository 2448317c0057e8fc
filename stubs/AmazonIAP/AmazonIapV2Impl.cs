// Stands in for Amazon's In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt.AmazonIapV2Impl): product data and purchases, answered to the listeners on a later frame. No payment is ever taken.
using System;
using System.Collections.Generic;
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

		// The stand-in's own catalog.
		static readonly string[] catalog = { "revives_5", "revives_15", "justice_packs_3", "justice_packs_10" };

		readonly List<Action<GetProductDataResponse>> productDataListeners = new List<Action<GetProductDataResponse>>();
		readonly List<Action<PurchaseResponse>> purchaseListeners = new List<Action<PurchaseResponse>>();

		public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners.Add(listener); }
		public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners.Remove(listener); }
		public void AddPurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners.Add(listener); }
		public void RemovePurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners.Remove(listener); }

		public void GetProductData(SkusInput input)
		{
			GetProductDataResponse response = new GetProductDataResponse { Status = "SUCCESSFUL", ProductDataMap = new Dictionary<string, ProductData>() };
			foreach (string sku in input.Skus ?? new List<string>())
			{
				if (Array.IndexOf(catalog, sku) >= 0) // Amazon lists unknown SKUs apart, not in the map
					response.ProductDataMap[sku] = new ProductData();
			}
			Debug.Log("AmazonIap: GetProductData " + response.ProductDataMap.Count + " products found");
			NativeCallbacks.Post(() =>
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
			if (Array.IndexOf(catalog, input.Sku) < 0)
			{
				response.Status = "INVALID_SKU";
			}
			else if (!pay)
			{
				response.Status = "FAILED";
			}
			else
			{
				response.Status = "SUCCESSFUL";
				response.PurchaseReceipt = new PurchaseReceipt();
			}
			Debug.Log("AmazonIap: Purchase " + input.Sku + ": " + response.Status);
			NativeCallbacks.Post(() =>
			{
				foreach (Action<PurchaseResponse> listener in purchaseListeners.ToArray())
					listener(response);
			});
		}

		public void NotifyFulfillment(NotifyFulfillmentInput input)
		{
			Debug.Log("AmazonIap: NotifyFulfillment " + input.ReceiptId + ": " + input.FulfillmentResult);
		}
	}
}
