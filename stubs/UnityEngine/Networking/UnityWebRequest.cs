// Stand-in for UnityEngine.Networking's UnityWebRequest, its async operation and download handlers: real HTTP (see HttpExchange).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data => m_Data;
		public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	// Done once the request's answer is in.
	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		byte[] payload;
		HttpExchange exchange;
		UnityWebRequestAsyncOperation operation;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Get(string uri) =>
			new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

		// The string is sent URL-encoded, as Unity does.
		public static UnityWebRequest Post(string uri, string postData)
		{
			var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
			r.payload = Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""));
			r.requestHeaders["Content-Type"] = "application/x-www-form-urlencoded";
			return r;
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
			r.payload = formData.data;
			foreach (var h in formData.headers) r.requestHeaders[h.Key] = h.Value;
			return r;
		}

		public string url { get; set; }
		public string method { get; set; }
		// In seconds; 0 means the default.
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) return operation;
			exchange = new HttpExchange(url, method, payload, requestHeaders, timeout);
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			Complete();
			return operation;
		}

		// The answer is waited for here, so the operation is done from the start (see HttpExchange).
		void Complete()
		{
			exchange.Done();
			if (downloadHandler != null) downloadHandler.m_Data = exchange.body;
			operation.m_Progress = 1f;
			operation.m_IsDone = true;
		}

		public bool isDone => operation != null && operation.isDone;
		public long responseCode => exchange?.error == null ? exchange?.status ?? 0 : 0;

		public Result result =>
			exchange == null ? Result.InProgress
			: exchange.error != null ? Result.ConnectionError
			: exchange.status >= 400 ? Result.ProtocolError
			: Result.Success;

		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;

		public string error =>
			result == Result.ConnectionError ? exchange.error
			: result == Result.ProtocolError ? "HTTP/1.1 " + exchange.status + " " + exchange.reason
			: null;

		public string GetResponseHeader(string name) =>
			exchange != null && exchange.headers.TryGetValue(name, out var v) ? v : null;

		public void Dispose() { }
	}
}
