/*
 * Base for content feed records: type, product, tags, date range and language, all stored as
 * strings.
 */
namespace IXSARIA
{
	public class ContentData
	{
		public string contentType;
		public string product;
		public string tags;
		public string startDate;
		public string endDate;
		public string language;
	}
}
