// Stands in for the unity-webview plugin's WebViewObject: a page laid over the game, fetched over HTTP (its host mapped by HostMap) and reported loaded (or failed) through the callbacks.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onError;
	Action<string> onLoaded;
	string userAgent;
	Task<string> loading;
	string loadingUrl;

	public void Init(Action<string> cb = null, Action<string> err = null, Action<string> ld = null, string ua = "", bool enableWKWebView = false)
	{
		onError = err;
		onLoaded = ld;
		userAgent = ua;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
	}

	// The page is fetched in the background; the callback comes in the next Update, on the game's thread, once the fetch is done.
	public void LoadURL(string url)
	{
		loadingUrl = url;
		loading = Fetch(url, userAgent);
	}

	static async Task<string> Fetch(string url, string userAgent)
	{
		using (HttpClient client = new HttpClient())
		{
			client.Timeout = TimeSpan.FromSeconds(30);
			if (!string.IsNullOrEmpty(userAgent))
				client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
			using (HttpResponseMessage response = await client.GetAsync(UnityEngine.Networking.HostMap.Map(url)).ConfigureAwait(false))
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			}
		}
	}

	void Update()
	{
		if (loading == null)
			return;
		Task<string> done = loading;
		string url = loadingUrl;
		loading = null;
		((IAsyncResult)done).AsyncWaitHandle.WaitOne();
		if (done.IsCompletedSuccessfully)
		{
			if (onLoaded != null)
				onLoaded(url);
		}
		else
		{
			Exception error = done.Exception != null ? done.Exception.GetBaseException() : new TaskCanceledException();
			if (onError != null)
				onError(url + ": " + error.Message);
		}
	}
}
