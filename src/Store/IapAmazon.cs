/*
 * Coroutine wrapper over the Amazon IAP v2 plugin's callback API. PurchaseProduct and
 * FetchProductData each create a helper that registers a response listener before sending its
 * request. They then yield until that listener has fired and pass success, status and the result
 * to the caller's callback. Success means the response status equals SUCCESSFUL. Consume reports a
 * receipt as fulfilled, and CanMakePaiment returns true unconditionally.
 */
using Framework;

using com.amazon.device.iap.cpt;
using IXSARIA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Store
{
	public class IapAmazon {
		// Purchase a product.
		// Invokes callback(success, status, receipt) when done.
		private PurchaseReceipt latestPurchase;

	    public IEnumerator PurchaseProduct (string sku, Action<bool, string, PurchaseReceipt> callback)
		{
			var purchase = new AmazonPurchase (sku);
	        // Yielding the nested enumerator makes this coroutine resume only after Send has
	        // finished.
	        yield return purchase.Send ();
			
			callback.Invoke (purchase.Success, purchase.Status, purchase.Receipt);
		}

	    private class AmazonPurchase
	    {
	        private string sku;
	        public PurchaseReceipt Receipt { get; private set; }
	        private bool purchaseComplete;
	        public bool Success { get; private set; }
	        public string Status { get; private set; }

	        public AmazonPurchase (string sku)
	        {
	            this.sku = sku;
	            // Registered in the constructor, before Purchase is called in Send, so an early
	            // response is not missed.
	            AmazonIapV2Impl.Instance.AddPurchaseResponseListener (PurchaseResponse);
	        }

	        /// <summary>
	        /// Stores the receipt and status; setting purchaseComplete releases the wait loop in
	        /// Send.
	        /// </summary>
	        private void PurchaseResponse (PurchaseResponse response)
	        {
				Receipt = response.PurchaseReceipt;
	            purchaseComplete = true;
	            Status = response.Status;
	            Success = Status == "SUCCESSFUL";
	        }

	        public IEnumerator Send ()
	        {
	            if (purchaseComplete)
	                yield break;

	            AmazonIapV2Impl.Instance.Purchase (new SkuInput { Sku = sku });
	            // Polls once per frame until PurchaseResponse runs.
	            while (!purchaseComplete)
	                yield return null;

	            AmazonIapV2Impl.Instance.RemovePurchaseResponseListener (PurchaseResponse);
	        }
	    }

	    // Request product data from the store.
		// Invokes callback(success, status, data (store data result)) when done.

	    public IEnumerator FetchProductData (IEnumerable<string> skus, Action<bool, string, IEnumerable<ProductData>> callback)
		{
			var fetch = new AmazonFetchProductData (skus);
			// The helper is yielded as a plain IEnumerator; Unity keeps calling its MoveNext and
			// resumes this coroutine once it returns false.
			yield return fetch;
			
			callback.Invoke (fetch.Success, fetch.Status, fetch.ProductData);
		}

		private class AmazonFetchProductData : IEnumerator
		{
			private bool complete;
			public string Status { get; private set; }
			public bool Success { get; private set; }
			public ProductData[] ProductData { get; private set; }

			public AmazonFetchProductData (IEnumerable<string> skus)
			{
				AmazonIapV2Impl.Instance.AddGetProductDataResponseListener (GetProductDataResponse);
				AmazonIapV2Impl.Instance.GetProductData (new SkusInput { Skus = skus.ToList () });
			}

			private void GetProductDataResponse (GetProductDataResponse response)
			{
				// Unregisters itself on the first response, so each fetch handles a single reply.
				AmazonIapV2Impl.Instance.RemoveGetProductDataResponseListener (GetProductDataResponse);
				complete = true;
				Status = response.Status;
				Success = Status == "SUCCESSFUL";
				// Only the values of ProductDataMap are kept; the sku keys are dropped.
				ProductData = response.ProductDataMap.Values.ToArray ();
			}

			public bool MoveNext ()
			{
				// True while waiting, which keeps the outer coroutine suspended; Current is null,
				// so each wait step lasts one frame.
				return !complete;
			}

			public void Reset ()
			{
			}

			public object Current {
				get {
					return null;
				}
			}
		}



	    public bool CanMakePaiment ()
		{
			return true;
	    }

		public void Consume (string receiptId)
		{
			// Tells the store that this receipt's item has been delivered.
			AmazonIapV2Impl.Instance.NotifyFulfillment (new NotifyFulfillmentInput { FulfillmentResult = "FULFILLED", ReceiptId = receiptId });
		}

	}
}
