// Stands in for Prime31's GoogleSkuInfo: the store details of one product.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;
		public string priceCurrencyCode;
	}
}
