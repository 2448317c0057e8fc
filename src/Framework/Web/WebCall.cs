using UnityEngine;

namespace Framework.Web
{
	/// <summary>
	/// One finished request to the content server: its WWW holds the url, and the body (text,
	/// bytes) or the error.
	/// </summary>
	public class WebCall
	{
		public WWW WWW;

		internal WebCall(WWW www)
		{
			WWW = www;
		}
	}
}
