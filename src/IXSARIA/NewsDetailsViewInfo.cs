/*
 * Carries the news entry that a details view should display.
 */
using Framework.UI;

namespace IXSARIA
{
	public class NewsDetailsViewInfo : IViewInfo 
	{
		public NewsItemData item;

		public NewsDetailsViewInfo(NewsItemData item)
		{
			this.item = item;
		}
	}
}
