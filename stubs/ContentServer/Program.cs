// Stand-in for the game's outside web servers: the content server, the news host and the YouTube Data API, as one
// plain HTTP server on 127.0.0.1 (see Content.cs for the answers). A request is answered by its path, whatever host it
// was meant for, so the server also serves as the HTTP proxy (http_proxy) through which the news host is reached.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ContentServer
{
	static class Program
	{
		// ContentServer [port]: 5080 by default, 0 for a free port. Prints its address on the first line, then serves until ended.
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			var content = new Content(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "content.json")));
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Task.Run(() => Serve(client, content));
			}
		}

		// One request a connection: its line and headers are read (a body is not), the answer is sent, the connection closed.
		// The target is a path (a direct request) or a full URL (a request sent through the proxy).
		static void Serve(TcpClient client, Content content)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.ASCII);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				string host = "";
				for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
					if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
						host = line.Substring(5).Trim();

				Content.Answer answer;
				if (request.Length != 3 || !Uri.TryCreate(request[1].StartsWith("/") ? "http://" + host + request[1] : request[1], UriKind.Absolute, out Uri url))
					answer = new Content.Answer(400, "text/plain", "bad request");
				else if (request[0] != "GET")
					answer = new Content.Answer(405, "text/plain", "only GET is served");
				else
					answer = content.Get(url);

				Console.Error.WriteLine(request[0] + " " + (request.Length > 1 ? request[1] : "") + " -> " + answer.Status);
				string head = "HTTP/1.1 " + answer.Status + " " + (answer.Status == 200 ? "OK" : answer.Status == 404 ? "Not Found" : "Error") + "\r\n"
					+ "Content-Type: " + answer.Type + "\r\nContent-Length: " + answer.Body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] bytes = Encoding.ASCII.GetBytes(head);
				stream.Write(bytes, 0, bytes.Length);
				stream.Write(answer.Body, 0, answer.Body.Length);
			}
		}
	}
}
