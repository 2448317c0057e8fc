// Stand-in for UnityEngine's WWW: real HTTP (see HttpExchange), hosts mapped by HostMap.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	// A GET, or a POST when there is data to send. Yielded from a coroutine, it waits until the answer is in.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpExchange exchange;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			exchange = new HttpExchange(url, postData == null ? "GET" : "POST", postData, headers, 0);
		}

		public string url { get; }
		public bool isDone => exchange.Done() != null;
		public override bool keepWaiting => !isDone;

		public byte[] bytes => exchange.Done().body;
		public string text => Encoding.UTF8.GetString(bytes);

		// null on success; else what went wrong (a network failure, or the HTTP status when it is not 2xx).
		public string error
		{
			get
			{
				var x = exchange.Done();
				if (x.error != null) return x.error;
				if (x.status >= 200 && x.status < 300) return null;
				return x.status + " " + x.reason;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

		public void Dispose() { }
	}
}
