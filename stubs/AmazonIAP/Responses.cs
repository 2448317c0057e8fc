// Stands in for the responses of Amazon's In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt).
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
	public class GetProductDataResponse
	{
		public string Status;
		public Dictionary<string, ProductData> ProductDataMap;
	}

	public class ProductData
	{
		public string Sku;
		public string Title;
		public string Description;
		public string Price;
	}

	public class PurchaseResponse
	{
		public string Status;
		public PurchaseReceipt PurchaseReceipt;
	}

	public class PurchaseReceipt
	{
		public string ReceiptId;
		public string Sku;
	}
}
