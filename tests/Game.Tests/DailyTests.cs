using System;
using System.Collections.Generic;
using Framework.Core;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The daily gift calendar, the challenges and the justice meter, from a new user's first start.
	/// </summary>
	public class DailyTests
	{
		static readonly string[] FirstStart = { "wait 3", "type yearOfBirth 1990", "tap confirmButton", "wait 2" };

		static string[] Then(params string[] commands)
		{
			var all = new List<string>(FirstStart);
			all.AddRange(commands);
			return all.ToArray();
		}

		// The analytics A/B group the game is put in.
		static Dictionary<string, string> Group(int group) => new Dictionary<string, string> { ["SWRVE_GROUP"] = group.ToString() };

		[Fact]
		public void TheCalendarShowsOnTheDaysFirstStartGivesTodaysGiftAndTomorrowsAfterTheReset()
		{
			using (var run = new GameRun())
			{
				string first = run.Play(Group(1), Then("screen", "tap claimButton", "wait 1", "tap tapButton", "wait 1", "screen", "tap tapButton", "wait 1"));
				Assert.Contains("[DailyGiftScreen]\n  title: 1\n  > claimButton\n  title: 2\n", first);
				Assert.Contains("tokensText: x 20", first);
				Assert.Contains("daily_calendar_a_non_punitive.claimed_rewards.1-7", run.Log);

				// Later the same day: no calendar; opened from the hub, today's gift can't be claimed again.
				string later = run.Play(Group(1), "wait 3", "screen", "tap dailyGiftButton", "wait 1", "screen", "tap claimButton", "key M");
				Assert.DoesNotContain("[DailyGiftScreen]\n  title: 1\n  > claimButton", later);
				Assert.Contains("  title: 1\n  collected: Collected\n  title: 2\n  title: 3", later);
				Assert.Contains("nothing to tap named claimButton", later);

				// The cheat put the last claim before the reset hour: the next start shows day 2 to claim.
				string tomorrow = run.Play(Group(1), "wait 3", "screen");
				Assert.Contains("[DailyGiftScreen]\n  title: 1\n  collected: Collected\n  title: 2\n  > claimButton\n", tomorrow);
			}
		}

		[Fact]
		public void InGroupBAClaimedDayStaysCollectedAndEachMissedDayLosesTheLastReward()
		{
			using (var run = new GameRun())
			{
				run.Play(Group(2), Then("tap claimButton", "wait 1"));
				Assert.Contains("daily_calendar_b_punitive.claimed_rewards.1-7", run.Log);

				// Two days on, one of them missed: day 2 is there to claim, the last day's reward is lost.
				string screen = run.Play(Group(2), "wait 3", "key L", "wait 1", "tap dailyGiftButton", "wait 1", "screen");
				Assert.Contains("[DailyGiftScreen]\n  title: 1\n  collected: Collected\n  title: 2\n  > claimButton\n  title: 3\n", screen);
				Assert.Contains("  title: 6\n  lost: Missed\n", screen);
			}
		}

		[Fact]
		public void TheJusticeQuestStartsWarnsNearItsGateAndEndsWithTheGatesRewardAndANewQuest()
		{
			using (var run = new GameRun())
			{
				string screen = run.Play(Then("call DailyGiftScreen.OnClose", "wait 1",
					"call PopUpJusticeMeterTutorialScreen.Next", "call PopUpJusticeMeterTutorialScreen.Next", "call PopUpJusticeMeterTutorialScreen.Next",
					"wait 1", "screen", "call PopUpJusticeMeterQuestStartedScreen.Close", "wait 3",
					"call ChapterSelectionScreen.OnIncreaseCrimeClicked", "wait 3", "screen", "call PopUpJusticeMeterWarningScreen.Close",
					"call MainScreen.OnCheat", "type Input 0", "wait 1", "screen",
					"call PopUpJusticeMeterQuestCompletedScreen.Claim", "wait 1", "screen"));
				Assert.Contains("[PopUpJusticeMeterQuestStartedScreen]", screen);
				Assert.Contains("prizeTxt: Grand prize:\n  rewardTxt: 3x gold justice bags", screen);
				Assert.Contains("justiceTimerHeader: 6 days left", screen);
				Assert.Contains("[PopUpJusticeMeterWarningScreen]", screen);
				Assert.Contains("[PopUpJusticeMeterQuestCompletedScreen]\n  prizeDescTxt: Grand prize!", screen);
				Assert.Contains("justice_quest.end {quest=week_1, reward=bb_large}", run.Log);
				Assert.Contains("remainingBagsText", screen);
				Assert.Contains("justice_quest.start {quest=week_2}", run.Log);
				// The gate's notification: scheduled in 5 hours, cancelled when the warning shows, and again at the quest's end.
				Assert.Contains("SendLocalNotification(The crime meter is critical!, 17999, 100, False)", run.Log);
				Assert.Contains("SendLocalNotification(, 0, 100, True)", run.Log);
			}
		}

		// The run tutorial's end token is what starts the challenges; it is set here as that token does.
		[Fact]
		public void AVisitedSectionCompletesItsChallengeWhichGivesABlindBagAndMakesRoomForTheNextOne()
		{
			Player.Restart();
			using (var run = new GameRun())
			{
				Application.persistentDataPath = run.DataPath;
				var screen = new System.IO.StringWriter();
				try
				{
					Program.Boot();
					foreach (string command in Then("call DailyGiftScreen.OnClose", "wait 1")) Player.Execute(command, screen);
					var challenges = Framework.Manager<ChallengeManager>.Instance;
					Assert.Empty(challenges.CurrentActiveChallenges);

					Framework.Manager<FtueManager>.Instance.SetRunTutoCompleted(ERunTutoType.Common);
					Player.Restart();
					Program.Boot();
					Player.Execute("wait 3", screen);
					challenges = Framework.Manager<ChallengeManager>.Instance;
					Assert.Equal(new[] { "RunDistance", "VisitBios" }, challenges.CurrentActiveChallenges.ConvertAll(c => c.name));
					Player.Execute("tap challengesButton", screen);
					Player.Execute("wait 2", screen);
					Player.Execute("screen", screen);
					Assert.Contains("[ChallengesScreen]\n  description: Run 500 m\n  progressText: 0/500\n  description: Read the heroes' bios\n  progressText: 0/1\n", screen.ToString());

					int bags = Framework.Manager<UserManager>.Instance.BlindBagCount;
					Player.Execute("call MainMenuPanel.ChangeStateFromClick 3", screen);
					Player.Execute("wait 2", screen);
					Player.Execute("screen", screen);
					Assert.Contains("ChallengeText: Read the heroes' bios", screen.ToString());
					Assert.Equal(new[] { "RunDistance", "Jumps" }, challenges.CurrentActiveChallenges.ConvertAll(c => c.name));
					Assert.Equal(bags + 1, Framework.Manager<UserManager>.Instance.BlindBagCount);

					// The next start finds the same two, with the finished one not handed out again.
					Player.Restart();
					Program.Boot();
					Player.Frames(3);
					Assert.Equal(new[] { "RunDistance", "Jumps" }, Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges.ConvertAll(c => c.name));
				}
				finally
				{
					Player.Restart();
				}
			}
		}

		[Fact]
		public void CrimeTakesTheHoursPassedFromTheMeterAndBreaksTheGatesBelowIt()
		{
			Player.Restart();
			using (var run = new GameRun())
			{
				Application.persistentDataPath = run.DataPath;
				Program.Boot();
				Player.Frames(2);
				var villains = VillainManager.Instance;
				JusticeData data = villains.JusticeData;
				Assert.Equal(0.8f, data.currentLevel, 3);
				Assert.Equal(0.7f, data.challengeData.ActiveGate.minJusticeLevel, 3);

				// Eleven and a half hours ago at 0.01 an hour: eleven steps are taken, the half hour waits.
				DateTime before = DateTime.Now.AddHours(-11.5);
				data.lastUpdate = before;
				data.challengeData.startDate = before;
				villains.UpdateCrime();
				Assert.Equal(0.69f, data.currentLevel, 3);
				Assert.Equal(before.AddHours(11), data.lastUpdate);
				Assert.Equal(0.4f, data.challengeData.ActiveGate.minJusticeLevel, 3);

				villains.UpdateCrime();
				Assert.Equal(0.69f, data.currentLevel, 3);
				Player.Restart();
			}
		}
	}
}
