// Stands in for the responses of Amazon's In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt).
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
	public class GetProductDataResponse
	{
		public string Status;
		public Dictionary<string, ProductData> ProductDataMap;
	}

	public class ProductData { }

	public class PurchaseResponse
	{
		public string Status;
		public PurchaseReceipt PurchaseReceipt;
	}

	public class PurchaseReceipt { }
}
