// Stands in for Prime31's GooglePurchase: a purchase that Google Play reports.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;

		public override string ToString() { return "<GooglePurchase> productId: " + productId; }
	}
}
