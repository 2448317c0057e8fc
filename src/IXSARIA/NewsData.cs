/*
 * News feed record: the shared content fields plus a list of news items.
 */
using System.Collections.Generic;
using Framework;
using Framework.Core;

namespace IXSARIA
{
	public class NewsData : ContentData
	{
		public List<NewsItemData> items;
	}
}
