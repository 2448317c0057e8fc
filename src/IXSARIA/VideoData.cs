using System.Collections.Generic;

namespace IXSARIA
{
	/// <summary>
	/// A video feed: the ContentData header plus its list of video entries.
	/// </summary>
	public class VideoData : ContentData
	{
		public List<VideoItemData> items;
	}
}
