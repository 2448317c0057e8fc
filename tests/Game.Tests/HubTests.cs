using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The hub's jobs, played from the game's start as a new user plays them, with the typed commands.
	/// </summary>
	public class HubTests
	{
		// The views of one `screen`, top first.
		static string[] Views(string screen) =>
			screen.Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim().Trim('[', ']')).ToArray();

		const string FirstPopUps = "wait 3|type yearOfBirth 1990|tap confirmButton|wait 1|tap closeButton|wait 1|tap nextButton|tap nextButton|tap nextButton|wait 1|tap closeButton|wait 1";

		static string[] Commands(string line) => line.Split('|');

		[Fact]
		public void TheGameStartsOnTheSplashThenShowsTheHubWithTheLevelAndXp()
		{
			using (var run = new GameRun())
			{
				var output = run.Play("wait 1", "screen", "wait 2", "screen");
				var screens = output.Split("[SplashScreen]");
				Assert.Equal(2, screens.Length);
				var hub = screens[1];
				Assert.Equal(new[] { "AgeGateScreen", "MainScreen", "ChapterSelectionScreen", "MainBackground" }, Views(hub));
				Assert.Contains("levelTxt: 1", hub);
				Assert.Contains("textNextLevelXP: 100", hub);
				Assert.Contains("textCollectMore: Collect 100 XP to reach the next level", hub);
				Assert.DoesNotContain("Exception", run.Log);
			}
		}
	}
}
