/*
 * News item record adding thumbnail, body, feature image and link fields to the base content item.
 */
using Framework.Core;
using UnityEngine;

namespace IXSARIA
{
	public class NewsItemData : ContentItemData
	{
		public string thumbnail;
		public string body;
		public string featureImage;
		public string linkText;
		public string linkUrl;
		public string linkType;
	}
}
