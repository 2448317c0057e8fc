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

				// A restarted calendar begins at the next reset hour: the screen counts down to its first day.
				string restarted = run.Play(Group(2), "wait 3", "tap closeButton", "key R", "tap dailyGiftButton", "wait 1", "screen");
				Assert.Contains("  unlockText: Unlock\n  nextPrize: Next gift in\n  timer: ", restarted.Substring(restarted.LastIndexOf("[DailyGiftScreen]")));
			}
		}

		[Fact]
		public void TheJusticeQuestStartsWarnsNearItsGateLosesItAndEndsWithTheNextGatesRewardAndANewQuest()
		{
			using (var run = new GameRun())
			{
				string screen = run.Play(Then("tap closeButton", "wait 1", "tap nextButton", "wait 1", "tap nextButton", "wait 1", "tap nextButton",
					"wait 1", "screen", "tap closeButton", "wait 3", "tap increaseCrimeButton", "wait 3", "screen", "tap closeButton",
					"tap increaseCrimeButton", "wait 3", "screen", "tap cheatButton", "type Input 0", "wait 1", "screen",
					"tap claimButton", "wait 1", "screen"));
				Screens.Order(screen, "[PopUpJusticeMeterQuestStartedScreen]", "prizeTxt: Grand prize:\n  rewardTxt: 3x gold justice bags",
					"justiceTimerHeader: 6 days left", "[PopUpJusticeMeterWarningScreen]", "justiceRewardQty: 3",
					// Below the gold gate: once its lost-prize animation is over the meter shows the silver gate, not near yet.
					"justiceRewardQty: 2",
					"[PopUpJusticeMeterQuestCompletedScreen]\n  prizeDescTxt: Second prize!\n  rewardTxt: 2x silver justice bags", "remainingBagsText");
				Assert.Equal(1, Screens.Count(screen, "[PopUpJusticeMeterWarningScreen]"));
				Assert.Contains("justice_quest.end {quest=week_1, reward=bb_medium}", run.Log);
				Assert.Contains("justice_quest.start {quest=week_2}", run.Log);
				// The gate's notification: scheduled in 5 hours, cancelled when the warning shows, and again at the quest's end.
				Assert.Contains("SendLocalNotification(The crime meter is critical!, 17999, 100, False)", run.Log);
				Assert.Contains("SendLocalNotification(, 0, 100, True)", run.Log);
			}
		}

		// A new user's first start played through the first mission's run tutorial: the age gate, the daily gift and the
		// justice onboarding closed, the hands of mission and team selection followed, each prompt of the run answered with
		// its move; then its blind bag opened and the level's reward claimed.
		internal static readonly string[] FirstRun = {
			"wait 3", "type yearOfBirth 1990", "tap confirmButton", "wait 2", "tap closeButton", "wait 1",
			"tap nextButton", "wait 1", "tap nextButton", "wait 1", "tap nextButton", "wait 1", "tap closeButton", "wait 1",
			"tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "key Mouse0", "tap hitbox", "wait 3", "tap hitbox", "wait 2",
			"tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 3",
			"key Mouse0", "wait 3", "tap tapToContinueWrapper", "wait 12", "swipe right", "wait 4", "key UpArrow", "wait 4",
			"swipe down", "wait 4", "key Space", "wait 3", "tap heroPowerButton", "wait 20", "tap skipButton", "wait 3",
			"tap tapButton", "wait 1", "tap tapButton", "wait 1", "tap tapButton", "wait 1", "tap tapButton", "wait 1",
			"tap tapButton", "wait 8", "tap claimButton", "wait 1", "tap claimButton", "wait 3" };

		[Fact]
		public void TheRunTutorialStartsTwoChallengesAndARunCompletesItsDistanceOneForABlindBagAndTheNext()
		{
			using (var run = new GameRun())
			{
				run.Play(FirstRun);
				// The next start, past the tryout and the daily gift: the second mission (the chapter's boss, picked with the hand),
				// its challenges recapped before the run; the runner falls past 300 m, the revive and the mission's end skipped to the
				// recap, the boss's newspaper and the event's emblem closed, then the hub with its blind bag.
				string screen = run.Play("wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap storyButton", "wait 1", "tap JokerChapter", "wait 3",
					"tap hitbox", "wait 3", "tap hitbox", "wait 1", "tap hitbox", "wait 5", "key Mouse0",
					"wait 6", "tap tapToContinueWrapper", "wait 1", "screen", "tap skipButton", "wait 14", "screen",
					"wait 10", "tap skipButton", "wait 3", "tap skipButton", "wait 3", "screen", "tap skipButton", "wait 3", "tap closeButton", "wait 3",
					"tap bgButton", "wait 8", "tap quitButton", "wait 5", "screen", "tap tapButton", "wait 1", "tap tapButton", "wait 1", "tap tapButton", "wait 1",
					"tap closeButton", "wait 1", "tap challengesButton", "wait 2", "screen", "tap closeButton", "wait 1", "screen");
				Screens.Order(screen,
					"[ChallengesRecapScreen]\n  title: Challenges\n  description: Run 300 m\n  progressText: 0/300\n  description: Watch 2 videos\n  progressText: 0/2\n",
					"[IngameHudScreen]", "ChallengeText: Run 300 m",
					"[ChallengesRecapScreen]\n  title: Challenges progress\n  description: Run 300 m\n  progressText: 300/300\n  description: Watch 2 videos\n  progressText: 0/2\n",
					"[BlindBag]",
					"[ChallengesScreen]\n  description: Watch 2 videos\n  progressText: 0/2\n  description: Jump 20 times\n  progressText: 0/20\n");
				Assert.Equal(1, Screens.Count(run.Log, "challenge.completed {challenge_name=RunDistance_Name}"));
				Assert.Equal(1, Screens.Count(screen, "[ChallengesScreen]"));
				// Mission selection's hand found its card: no error, and no tutorial overlay left over the screens after it.
				Assert.DoesNotContain("Exception", run.Log);
				Assert.DoesNotContain("[FtueScreen]", screen);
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
