using System;
using System.Collections;
using UnityEngine;

namespace Framework.Web
{
	/// <summary>
	/// Sends requests to the content server and answers each caller on the main thread once its
	/// reply is in; a failed request is only logged. A path that is not a full url is sent to the
	/// server's base address, which the CONTENT_SERVER_URL environment variable gives.
	/// </summary>
	public class WebService : MonoBehaviour
	{
		const string DEFAULT_SERVER_URL = "http://127.0.0.1:5080";

		static WebService instance;

		static string ServerUrl
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("CONTENT_SERVER_URL");
				return string.IsNullOrEmpty(url) ? DEFAULT_SERVER_URL : url.TrimEnd('/');
			}
		}

		public static void Call(string path, Action<WebCall> onDone)
		{
			string url = path.Contains("://") ? path : ServerUrl + path;
			WebCall call = new WebCall(new WWW(url));

			if (instance == null)
			{
				GameObject go = new GameObject("WebService");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<WebService>();
			}
			instance.StartCoroutine(Wait(call, onDone));
		}

		static IEnumerator Wait(WebCall call, Action<WebCall> onDone)
		{
			while (!call.WWW.isDone)
			{
				yield return null;
			}

			if (call.WWW.error != null)
			{
				Debug.LogWarning("WebService: " + call.WWW.url + ": " + call.WWW.error);
			}
			else if (onDone != null)
			{
				onDone(call);
			}
		}
	}
}
