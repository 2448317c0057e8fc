// Stands in for the inputs of Amazon's In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt).
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
	public class SkuInput
	{
		public string Sku;
	}

	public class SkusInput
	{
		public List<string> Skus;
	}

	public class NotifyFulfillmentInput
	{
		public string ReceiptId;
		public string FulfillmentResult;
	}
}
