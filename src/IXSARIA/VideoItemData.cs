using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// A video entry; playlistMembers is kept as one unparsed string.
	/// </summary>
	public class VideoItemData : ContentItemData
	{
		public string src;
		public string videoId;
		public string playlistId;
		public string playlistMembers;
	}
}
