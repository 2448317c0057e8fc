using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The stand-in web servers (stubs/ContentServer) started on a free port, with the settings that send the game's
	/// content calls, the video API's host and the news host (through the HTTP proxy setting) to them; Requests logs
	/// what they were asked.
	/// </summary>
	sealed class ContentServerRun : IDisposable
	{
		readonly Process server;
		readonly StringBuilder requests = new StringBuilder();
		public readonly Dictionary<string, string> Settings;

		public ContentServerRun()
		{
			// The trailing 0 lets the server take a free port; its first line on standard output
			// is the URL it listens on.
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ContentServer.dll") + " 0")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			server = Process.Start(start);
			// Standard error is the request log; it arrives on another thread while Requests may
			// read it, hence the lock on both sides.
			server.ErrorDataReceived += (s, e) => { lock (requests) requests.AppendLine(e.Data); };
			server.BeginErrorReadLine();
			// Blocks until the server prints its URL, so the settings are never built before the
			// server is up.
			string url = server.StandardOutput.ReadLine();
			Settings = Point(url);
			Settings["GAME_HOSTS"] = "www.googleapis.com=" + new Uri(url).Authority;
		}

		// The settings that send the content calls and the news host to that address.
		public static Dictionary<string, string> Point(string url) => new Dictionary<string, string>
		{
			["CONTENT_SERVER_URL"] = url,
			["http_proxy"] = url,
			["no_proxy"] = "127.0.0.1,localhost",
		};

		// An address on this machine where nothing answers.
		public static string Closed()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			// Stopping frees the port again, so a connection made there is refused rather than
			// answered.
			listener.Stop();
			return "http://127.0.0.1:" + port;
		}

		public string Requests { get { lock (requests) return requests.ToString(); } }

		public void Dispose()
		{
			// The server is killed and waited for before the handle is released, so no server
			// outlives its test.
			server.Kill();
			server.WaitForExit();
			server.Dispose();
		}
	}

	static class Screens
	{
		// Each part is found after the one before it.
		public static void Order(string text, params string[] parts)
		{
			// Starting at -1 makes the first search begin at 0; each later search begins one past
			// the previous match, so a repeated part needs a further occurrence: Order("a b a",
			// "a", "a") finds 0, then 4.
			int at = -1;
			foreach (var part in parts)
			{
				at = text.IndexOf(part, at + 1, StringComparison.Ordinal);
				Assert.True(at >= 0, part + " is not where it should be in:\n" + text);
			}
		}

		/// <summary>
		/// Splitting "x [A] y [A]" on "[A]" gives three pieces, so the count is 2.
		/// </summary>
		public static int Count(string text, string part) => text.Split(part).Length - 1;
	}

	/// <summary>
	/// News, comics, videos and bios, opened from the hub's tabs as a new user opens them, on the stand-in servers.
	/// </summary>
	public class ContentTests
	{
		/// <summary>
		/// Every play here begins with this wait before the hub's tabs are tapped.
		/// </summary>
		const string Hub = "wait 3";

		[Fact]
		public void NewsListsTheServersArticlesWithTheirThumbnailsAndOneOpensItsDetails()
		{
			using (var server = new ContentServerRun())
			using (var run = new GameRun())
			{
				var output = run.Play(server.Settings, Hub, "tap btnNews", "wait 3", "screen",
					"tap NewsItem(Clone)", "wait 1", "screen", "tap patch notes", "wait 1");
				Screens.Order(output, "[NewsScreen]", "title: Season two begins", "title: Weekend challenge", "title: Patch notes 1.4",
					"[NewsDetailScreen]", "body: Version 1.4 fixes the jump timing and speeds up loading. Full <link=\"https://news.example/patch-1-4\">patch notes</link> online.");
				// The thumbnail's host is not the server's; the request reaches it through the
				// http_proxy setting.
				Assert.Contains("GET http://stage.newsportal.example/media/news/weekend.png -> 200", server.Requests);
				Assert.Contains("Application.OpenURL: https://news.example/patch-1-4", run.Log);
			}
		}

		[Fact]
		public void ANewsServerThatDoesNotAnswerShowsTheNetworkAlert()
		{
			using (var run = new GameRun())
			{
				var output = run.Play(ContentServerRun.Point(ContentServerRun.Closed()), Hub,
					"tap btnNews", "wait 35", "screen");
				Screens.Order(output, "[GenericAlertScreen]", "displayedMessage: Check your internet connection and try again.", "[NewsScreen]");
				// The failed connection must be handled, with no exception logged.
				Assert.DoesNotContain("Exception", run.Log);
			}
		}

		[Fact]
		public void ComicsListTheProductsBooksByPriorityThenLatestDateAndOneOpensInTheReader()
		{
			using (var server = new ContentServerRun())
			using (var run = new GameRun())
			{
				var output = run.Play(server.Settings, Hub, "tap btnComic", "wait 3", "screen",
					"tap topComic1", "wait 1", "screen", "tap closeButton", "wait 1", "screen");
				Screens.Order(output, "[ComicsScreen]", "title: The Last Run", "title: Origins #2", "title: Origins #1", "title: City Lights",
					"[ComicReader]", "[ComicsScreen]", "[ComicsScreen]");
				// Order alone would pass if the reader stayed after closing; the count shows it
				// opened only once.
				Assert.Equal(1, Screens.Count(output, "[ComicReader]"));
				// A book the feed lists for another product must not appear.
				Assert.DoesNotContain("Not For This Game", output);
				Assert.Contains("Swrve event article.start {article_id=202, article_name=Origins #2}", run.Log);
				Assert.Contains("CallOnLoaded[" + server.Settings["CONTENT_SERVER_URL"] + "/comics/origins-2.html]", run.Log);
			}
		}

		// Past the first run's tutorial, watching two videos is an active challenge: entering the section is not enough.
		[Fact]
		public void VideosListTheFeedsVideosWithTheVideoApisTitlesAndEachPlayedCountsForTheChallenge()
		{
			using (var server = new ContentServerRun())
			using (var run = new GameRun())
			{
				// A separate play on the same run first, so the next one starts past the tutorial.
				run.Play(DailyTests.FirstRun);
				var output = run.Play(server.Settings, Hub, "tap closeButton", "wait 1", "tap btnVideos", "wait 3",
					"screen", "tap Video1", "wait 3", "screen", "tap Video2", "wait 3", "screen");
				Screens.Order(output, "[VideoSelection]", "Video0: Launch trailer", "Video1: How to slide under the barriers", "Video2: Season two teaser",
					"[VideoSelection]", "[MainScreen]", "ChallengeText: Watch 2 videos", "[VideoSelection]");
				// Shown once: the first video alone must not bring the challenge up.
				Assert.Equal(1, Screens.Count(output, "ChallengeText: Watch 2 videos"));
				Screens.Order(run.Log, "Handheld.PlayFullScreenMovie https://www.youtube.com/watch?v=tip-0002&vq=hd720",
					"challenge.completed {challenge_name=WatchVideos_Name}", "Handheld.PlayFullScreenMovie https://www.youtube.com/watch?v=tsr-0003&vq=hd720");
			}
		}

		[Fact]
		public void BiosListTheHeroesAndOneOpensItsDetails()
		{
			using (var run = new GameRun())
			{
				var output = run.Play(Hub, "tap btnBios", "wait 2", "tap BioButton", "wait 1", "screen",
					"tap closeButton", "wait 1", "screen");
				Screens.Order(output, "[BioDetailsScreen]", "heroName: Swamp Thing", "bioText: A guardian of every green thing",
					"[BiosScreen]", "heroName: Batman", "heroName: Wonder Woman", "heroName: Flash", "heroName: Swamp Thing", "[BiosScreen]");
				Assert.Equal(1, Screens.Count(output, "[BioDetailsScreen]"));
				Assert.Contains("Swrve event bios.swamp thing", run.Log);
			}
		}

		[Fact]
		public void SearchFindsTheVideoApisVideosWhoseTitlesMatchWithTheirDetailsAndThumbnails()
		{
			using (var server = new ContentServerRun())
			{
				// Search runs in this process, not in a GameRun, so the host mapping is set as
				// this process's variable and cleared after.
				Environment.SetEnvironmentVariable("GAME_HOSTS", server.Settings["GAME_HOSTS"]);
				try
				{
					Player.Restart();
					var search = new GameObject("Search").AddComponent<Search>();
					search.searchString = "season two";
					search.maxresults = 5;
					Player.Frames(1);
					search.YoutubeV3Call("video");
					Player.Frames(10);
					Assert.Equal(new[] { "Season two teaser 45S 9920", "Season two trailer 2M 3120" },
						search.videos.Select(v => v.title + " " + v.duration + " " + v.views).OrderBy(t => t));
					Assert.All(search.thumbs, t => Assert.Equal(320, t.width));
				}
				finally
				{
					Environment.SetEnvironmentVariable("GAME_HOSTS", null);
					Player.Restart();
				}
			}
		}
	}

	/// <summary>
	/// The cheats and the run's recording, from the game's start.
	/// </summary>
	public class ToolTests
	{
		const string FirstPopUps = "wait 3|type yearOfBirth {0}|tap confirmButton|wait 1|tap closeButton|wait 1|tap nextButton|tap nextButton|tap nextButton|wait 1|tap closeButton|wait 1";
		const string ToTeamSelection = "tap storyButton|wait 2|tap JokerChapter|wait 13|tap playButton|wait 3";

		[Fact]
		public void CheatsRunFromTheirKeysAndFromThePanelAndAPropertyCheatTakesATypedNumber()
		{
			using (var run = new GameRun())
			{
				var output = run.Play("wait 3", "key Z", "wait 1", "screen", "key LeftControl+H", "wait 1", "screen",
					"tap Open DailyGiftScreen(N)", "wait 1", "type Input ten", "wait 1", "type Input 90", "wait 1", "screen");
				Screens.Order(output, "[BlindBag]", "[CheatPanel(Clone)]", "Text: Open DailyGiftScreen(N)", "Text: Set Justice Challenge Time",
					"[DailyGiftScreen]", "justiceTimerHeader: 1 hours left");
				Assert.Equal(1, Screens.Count(output, "[CheatPanel(Clone)]"));
				Assert.Equal(1, Screens.Count(output, "[DailyGiftScreen]"));
				// A typed word is rejected with a FormatException in the log; the number typed
				// after it still applies.
				Assert.Contains("System.FormatException: The input string 'ten' was not in a correct format.", run.Log);
			}
		}

		[Fact]
		public void TheRecordToggleShowsPastTheAgeGateAndTheRunIsRecordedUntilItsResult()
		{
			using (var run = new GameRun())
			{
				// FirstPopUps holds the year of birth at {0}; after formatting, the whole string
				// is split on '|' into commands.
				var output = run.Play((string.Format(FirstPopUps, 1990) + "|" + ToTeamSelection + "|screen|tap buttonRecorder|wait 1|tap startButton|wait 10|key E|wait 5|tap skipButton|wait 5").Split('|'));
				Assert.Contains("> buttonRecorder", output);
				Assert.Matches("(?s)START RECORDING : True.*ReplayKit: recording started.*STOP RECORDING.*ReplayKit: recording stopped", run.Log);
			}
			using (var run = new GameRun())
			{
				// Born five years ago: under the age gate's limit, the record toggle must stay
				// hidden.
				var output = run.Play((string.Format(FirstPopUps, DateTime.Now.Year - 5) + "|" + ToTeamSelection + "|screen").Split('|'));
				Assert.Contains("[TeamSelectionScreen]", output);
				Assert.DoesNotContain("buttonRecorder", output);
			}
		}
	}
}
