using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The hub's jobs, played from the game's start as a new user plays them, with the typed commands.
	/// </summary>
	public class HubTests
	{
		// The first start's pop-ups answered: age gate, daily gift closed, the justice meter's tutorial and quest.
		static readonly string[] FirstPopUps = { "wait 3", "type yearOfBirth 1990", "tap confirmButton", "wait 1", "tap closeButton", "wait 1",
			"tap nextButton", "tap nextButton", "tap nextButton", "wait 1", "tap closeButton", "wait 1" };

		// From the hub to the first chapter's team screen, through its cinematic and the tutorial's picks.
		static readonly string[] ToTeamScreen = { "tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "key Mouse0", "tap hitbox", "wait 2" };

		// Plays the commands and gives what each `screen` printed.
		static string[] Screens(GameRun run, params string[] commands)
		{
			const string end = "nothing to tap named ~";
			var output = run.Play(commands.SelectMany(c => c == "screen" ? new[] { c, "tap ~" } : new[] { c }).ToArray());
			return output.Split(end).Select(s => s.Substring(s.IndexOf('[') < 0 ? s.Length : s.IndexOf('['))).Where(s => s.Length > 0).ToArray();
		}

		// The views of one screen, top first.
		static string[] Views(string screen) =>
			screen.Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim().Trim('[', ']')).ToArray();

		static string[] Commands(params object[] parts) =>
			parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

		[Fact]
		public void TheGameStartsOnTheSplashThenShowsTheHubWithTheLevelAndXp()
		{
			using (var run = new GameRun())
			{
				var screens = Screens(run, "wait 1", "screen", "wait 2", "screen");
				Assert.Equal(new[] { "SplashScreen" }, Views(screens[0]));
				Assert.Equal(new[] { "AgeGateScreen", "MainScreen", "ChapterSelectionScreen", "MainBackground" }, Views(screens[1]));
				Assert.Contains("levelTxt: 1", screens[1]);
				Assert.Contains("textNextLevelXP: 100", screens[1]);
				Assert.Contains("textCollectMore: Collect 100 XP to reach the next level", screens[1]);
				Assert.DoesNotContain("Exception", run.Log);
			}
		}

		[Fact]
		public void TheStartupPopUpsComeOneAfterTheOtherInTheQueueOrder()
		{
			using (var run = new GameRun())
			{
				var screens = Screens(run, "wait 3", "type yearOfBirth next year", "tap confirmButton", "screen",
					"type yearOfBirth 1990", "tap confirmButton", "wait 1", "screen", "tap closeButton", "wait 1", "screen",
					"tap nextButton", "tap nextButton", "tap nextButton", "wait 1", "screen", "tap closeButton", "wait 1", "screen");
				Assert.Equal("AgeGateScreen", Views(screens[0])[0]);  // a year that is not one: the gate stays
				Assert.Equal("DailyGiftScreen", Views(screens[1])[0]);
				Assert.Equal("PopUpJusticeMeterTutorialScreen", Views(screens[2])[0]);
				Assert.Equal("PopUpJusticeMeterQuestStartedScreen", Views(screens[3])[0]);
				Assert.Contains("rewardTxt: ", screens[3]);
				Assert.Equal(new[] { "MainScreen", "ChapterSelectionScreen", "MainBackground" }, Views(screens[4]));
			}
		}

		[Fact]
		public void WhatASessionChangesIsThereAfterARestart()
		{
			using (var run = new GameRun())
			{
				run.Play(Commands(FirstPopUps, ToTeamScreen, "tap hitbox", "wait 2", "tap hitbox", "tap hitbox", "tap hitbox", "tap hitbox", "wait 2",
					"tap selectTeamButton", "wait 2", "tap Swamp Thing", "tap Batman", "tap Firestorm", "tap confirmButton", "wait 2"));
				var screens = Screens(run, Commands("wait 3", "screen", "tap closeButton", "wait 1", ToTeamScreen, "tap customizeHeroButton", "wait 2", "screen"));
				Assert.Equal("DailyGiftScreen", Views(screens[0])[0]);  // no age gate, no tutorial of the meter: both were seen
				Assert.Equal(new[] { "Swamp Thing", "Batman", "Firestorm" },
					screens[1].Split('\n').Where(l => l.Contains("heroText: ")).Select(l => l.Split(": ")[1].Trim()));
			}
		}
	}
}
