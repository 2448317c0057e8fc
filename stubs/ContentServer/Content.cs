// Stand-in for the answers of the content server, the news host and the YouTube Data API, computed from the data the
// server holds (content.json): the feed items of each content type and product, and a small list of videos.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace ContentServer
{
	class Content
	{
		public sealed class Answer
		{
			public readonly int Status;
			public readonly string Type;
			public readonly byte[] Body;

			public Answer(int status, string type, byte[] body) { Status = status; Type = type; Body = body; }
			public Answer(int status, string type, string text) : this(status, type, Encoding.UTF8.GetBytes(text)) { }
		}

		readonly JsonArray items;
		readonly JsonArray videos;

		public Content(string json)
		{
			JsonNode data = JsonNode.Parse(json);
			items = data["items"].AsArray();
			videos = data["videos"].AsArray();
		}

		public Answer Get(Uri url)
		{
			NameValueCollection query = HttpUtility.ParseQueryString(url.Query);
			// Addresses in the data written "{server}/..." point back at this server, as the request reached it.
			string server = "http://" + url.Authority;
			string path = url.AbsolutePath;

			if (path == "/api/getcontent")
				return Json(GetContent(query["contentType"], query["product"]), server);
			if (path == "/youtube/v3/videos")
				return Json(VideoList(query["id"], query["part"]), server);
			if (path == "/youtube/v3/search")
				return Json(Search(query["q"], query["order"], query["maxResults"]), server);
			if (path.StartsWith("/media/") && path.EndsWith(".png"))
				return new Answer(200, "image/png", BlankPng(320, 256));
			if (path.StartsWith("/comics/"))
				return ComicPage(path);
			return new Answer(404, "text/plain", "not found");
		}

		static Answer Json(JsonNode node, string server) =>
			new Answer(200, "application/json", node.ToJsonString().Replace("{server}", server));

		// The items of that content type, and of that product when one is asked for, under the feed's header.
		JsonObject GetContent(string contentType, string product)
		{
			var found = new JsonArray();
			foreach (JsonNode item in items)
				if ((string)item["contentType"] == contentType && (product == null || (string)item["product"] == product))
					found.Add(item.DeepClone());
			return new JsonObject { ["contentType"] = contentType, ["product"] = product, ["language"] = "en", ["items"] = found };
		}

		JsonNode Video(string id) => videos.FirstOrDefault(v => (string)v["id"] == id);

		static JsonObject Thumbnails(string id) => new JsonObject
		{
			["high"] = new JsonObject { ["url"] = "{server}/media/videos/" + id + "/high.png", ["width"] = 480, ["height"] = 360 }
		};

		// The details of each known id asked for (comma-separated), with the parts asked for; counts are strings, as the API sends them.
		JsonObject VideoList(string ids, string part)
		{
			string[] parts = (part ?? "").Split(',');
			var found = new JsonArray();
			foreach (string id in (ids ?? "").Split(','))
			{
				JsonNode v = Video(id);
				if (v == null)
					continue;
				var item = new JsonObject { ["kind"] = "youtube#video", ["id"] = id };
				if (parts.Contains("snippet"))
					item["snippet"] = new JsonObject
					{
						["publishedAt"] = (string)v["publishedAt"], ["title"] = (string)v["title"],
						["description"] = (string)v["description"], ["thumbnails"] = Thumbnails(id)
					};
				if (parts.Contains("contentDetails"))
					item["contentDetails"] = new JsonObject { ["duration"] = (string)v["duration"] };
				if (parts.Contains("statistics"))
				{
					var statistics = new JsonObject();
					foreach (string count in new[] { "viewCount", "likeCount", "dislikeCount", "favoriteCount", "commentCount" })
						statistics[count] = v[count].ToString();
					item["statistics"] = statistics;
				}
				found.Add(item);
			}
			return new JsonObject { ["kind"] = "youtube#videoListResponse", ["items"] = found };
		}

		// The videos whose titles hold every word of q, newest first when order=date, at most maxResults (5 by default).
		JsonObject Search(string q, string order, string maxResults)
		{
			string[] words = (q ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			IEnumerable<JsonNode> hits = videos.Where(v => words.All(w => ((string)v["title"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
			if (order == "date")
				hits = hits.OrderByDescending(v => (string)v["publishedAt"], StringComparer.Ordinal);
			var found = new JsonArray();
			foreach (JsonNode v in hits.Take(int.TryParse(maxResults, out int max) ? max : 5))
				found.Add(new JsonObject
				{
					["kind"] = "youtube#searchResult",
					["id"] = new JsonObject { ["kind"] = "youtube#video", ["videoId"] = (string)v["id"] },
					["snippet"] = new JsonObject
					{
						["publishedAt"] = (string)v["publishedAt"], ["title"] = (string)v["title"],
						["description"] = (string)v["description"], ["thumbnails"] = Thumbnails((string)v["id"])
					}
				});
			return new JsonObject { ["kind"] = "youtube#searchListResponse", ["items"] = found };
		}

		// A plain page for the comic book at that path, showing its title and its first page.
		Answer ComicPage(string path)
		{
			foreach (JsonNode item in items)
			{
				string url = (string)item["comicURL"];
				if (url != null && url.Replace("{server}", "") == path)
				{
					string name = Path.GetFileNameWithoutExtension(url);
					return new Answer(200, "text/html", "<html><head><title>" + item["title"] + "</title></head><body><h1>" + item["title"]
						+ "</h1><img src=\"/media/comics/" + name + "-page1.png\"></body></html>");
				}
			}
			return new Answer(404, "text/plain", "not found");
		}

		// A white RGB image of that size, as PNG.
		static byte[] BlankPng(int width, int height)
		{
			var rows = new byte[height * (1 + width * 3)];
			for (int i = 0; i < rows.Length; i++)
				rows[i] = i % (1 + width * 3) == 0 ? (byte)0 : (byte)255;
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(rows, 0, rows.Length);

			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian(data.Length));
			png.Write(typed);
			png.Write(BigEndian((int)~crc));
		}

		static byte[] BigEndian(int n) => new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
	}
}
