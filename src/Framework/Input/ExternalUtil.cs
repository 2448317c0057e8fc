using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Leaves the game for an outside page: a web link, the store or a mail address.
	/// </summary>
	public class ExternalUtil
	{
		static ExternalUtil instance;

		public static ExternalUtil Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ExternalUtil();
				}
				return instance;
			}
		}

		public void OpenUrl(string url)
		{
			Application.OpenURL(url);
		}
	}
}
