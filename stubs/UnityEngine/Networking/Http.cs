// Stand-in for the engine's web transport behind WWW (engine internals): real HTTP with HttpClient,
// and UnityEngine.Networking.HostMap, which sends the game's named hosts to stand-in servers on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	// GAME_HOSTS holds `host=127.0.0.1:port` pairs separated by ';'. A URL whose host is listed goes to
	// http://127.0.0.1:port with the same path and query; any other URL is left as it is.
	public static class HostMap
	{
		public static string Map(string url)
		{
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
			foreach (var pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				if (eq <= 0) continue;
				if (string.Equals(pair.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
					return "http://" + pair.Substring(eq + 1).Trim() + uri.PathAndQuery;
			}
			return url;
		}
	}

	// One request, sent on a worker as soon as it is made. The first look at its outcome waits for the answer,
	// so the frames that poll it see it done at once and a run repeats exactly.
	internal sealed class HttpExchange
	{
		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Task task;
		public long status;
		public string reason = "";
		public byte[] body = new byte[0];
		public string error;	// null when an answer came (even an HTTP error status)
		public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public HttpExchange(string url, string method, byte[] payload, IDictionary<string, string> requestHeaders, int timeoutSeconds)
		{
			var request = new HttpRequestMessage(new HttpMethod(method), HostMap.Map(url));
			if (payload != null) request.Content = new ByteArrayContent(payload);
			if (requestHeaders != null)
				foreach (var h in requestHeaders)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
					{
						request.Content ??= new ByteArrayContent(new byte[0]);
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			var timeout = TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 30);
			task = Task.Run(() => Send(request, timeout));
		}

		void Send(HttpRequestMessage request, TimeSpan timeout)
		{
			try
			{
				using var cts = new System.Threading.CancellationTokenSource(timeout);
				using var response = client.Send(request, cts.Token);
				status = (long)response.StatusCode;
				reason = response.ReasonPhrase ?? "";
				body = response.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
				foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
				foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
			}
			catch (OperationCanceledException) { error = "Request timeout"; }
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
		}

		public HttpExchange Done()
		{
			task.Wait();
			return this;
		}
	}
}
