// Stand-in for UnityEngine's WWW and WWWForm: real HTTP (see HttpExchange), hosts mapped by HostMap.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

		// The fields, URL-encoded.
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers =>
			new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	// A GET, or a POST when there is data to send. Yielded from a coroutine, it waits until the answer is in.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpExchange exchange;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			exchange = new HttpExchange(url, postData == null ? "GET" : "POST", postData, headers, 0);
		}

		public string url { get; }
		public bool isDone => exchange.Done() != null;
		public override bool keepWaiting => !isDone;
		public float progress => isDone ? 1f : 0f;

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

		public Dictionary<string, string> responseHeaders => new Dictionary<string, string>(exchange.Done().headers);

		// A new texture of the downloaded image's size.
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

		public void Dispose() { }
	}
}
