using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Reflection;
using Framework.Core;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Mission results, XP levels and their rewards, blind bags, the super-hero event, tryouts and the leaderboard.
	/// </summary>
	public class ResultTests
	{
		// A reward that counts how often it is handed out.
		class CountedReward : Reward
		{
			public int given;
			public override void GetReward() { given++; }
		}

		static XpLevel Level(int xp, Reward reward)
		{
			var level = ScriptableObject.CreateInstance<XpLevel>();
			level.XpRequired = xp;
			level.Reward = reward;
			return level;
		}

		// The managers a rule needs, without the game's start: each wakes (and registers) but runs no frame.
		static T Make<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

		static void Fresh(GameRun run)
		{
			Player.Restart();
			Application.persistentDataPath = run.DataPath;
			Preference.Load("Default");
		}

		// A repeatable run: the random numbers from this seed.
		static Dictionary<string, string> Seed(int seed) => new Dictionary<string, string> { ["GAME_SEED"] = seed.ToString() };

		static string[] Then(params string[][] parts) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, x => x));

		// A new user: the age gate, the daily gift, the justice meter's onboarding.
		static readonly string[] Hub =
		{
			"wait 3", "type yearOfBirth 1990", "tap confirmButton", "wait 2", "tap closeButton", "wait 1",
			"tap nextButton", "wait 1", "tap nextButton", "wait 1", "tap nextButton", "wait 1", "tap closeButton", "wait 1",
		};

		// Then the first story mission, started with the team the game gives.
		static readonly string[] FirstMission = Then(Hub, new[] {
			"tap storyButton", "wait 1", "tap JokerChapter", "wait 3", "tap hitbox", "wait 3", "tap startButton", "wait 10" });

		static readonly string[] OpenBlindBag =
			{ "tap tapButton", "wait 1", "tap tapButton", "wait 1", "tap tapButton", "wait 1", "tap tapButton", "wait 1" };

		// Or the first mission played through its tutorials: the hands of mission and team selection followed, the intro
		// skipped, each prompt of the run answered with its move; then its blind bag opened and the level's reward claimed.
		static readonly string[] Tutorial = Then(Hub, new[] {
			"tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "key Mouse0", "tap hitbox", "wait 3", "tap hitbox", "wait 2",
			"tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox", "wait 3",
			"key Mouse0", "wait 3", "tap tapToContinueWrapper", "wait 12", "swipe right", "wait 4", "key UpArrow", "wait 4",
			"swipe down", "wait 4", "key Space", "wait 3", "tap heroPowerButton", "wait 20", "tap skipButton", "wait 3" }, OpenBlindBag,
			new[] { "tap tapButton", "wait 8", "tap claimButton", "wait 1", "tap claimButton", "wait 3", "quit" });

		// On the next start, past the tryout and the daily gift, the second mission (the chapter's boss, then the fury's tutorial)
		// picked with the hand, up to its run.
		static readonly string[] SecondMission = { "wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap storyButton", "wait 1",
			"tap JokerChapter", "wait 3", "tap hitbox", "wait 3", "tap hitbox", "wait 1", "tap hitbox", "wait 5" };

		// Each text found after the one before it.
		static void InOrder(string screen, params string[] texts)
		{
			int at = 0;
			foreach (var text in texts)
			{
				int found = screen.IndexOf(text, at, System.StringComparison.Ordinal);
				Assert.True(found >= 0, "not found after position " + at + ": " + text + "\n" + screen);
				at = found + text.Length;
			}
		}

		// The story chapters shown open on the hub's last screen.
		static int OpenChapters(string screen) =>
			System.Text.RegularExpressions.Regex.Matches(screen.Substring(screen.LastIndexOf("[ChapterSelectionScreen]")), @"> \w+Chapter\n").Count;

		static JsonElement Profile(GameRun run) =>
			JsonDocument.Parse(File.ReadAllText(Path.Combine(run.DataPath, "Profile_Default.json"))).RootElement;

		[Fact]
		public void TheResultShowsThePanelsCountsBonusesAndGoesWhereItsButtonsSay()
		{
			using (var run = new GameRun())
			{
				var screen = run.Play(Seed(12345), Then(FirstMission, new[] {
					"key F", "wait 8", "screen", "tap quitButton", "wait 5", "screen",
					"tap JokerChapter", "wait 3", "tap playButton", "wait 3", "tap startButton", "wait 10",
					"key F", "wait 8", "tap changeTeamButton", "wait 5", "screen", "tap startButton", "wait 10",
					"key F", "wait 8", "tap retryButton", "wait 5", "screen", "tap startButton", "wait 10",
					"key E", "wait 5", "tap skipButton", "wait 5", "tap skipButton" }, OpenBlindBag, new[] {
					"tap tapButton", "wait 10", "screen", "tap playButton", "wait 5", "screen",
					// The hand on the chapter's boss, the league fury's tutorial (the booster first, then the start), the boss's newspaper.
					"tap hitbox", "wait 3", "tap hitbox", "wait 2", "tap hitbox", "wait 10", "key E", "wait 5", "tap skipButton", "wait 5",
					"tap closeButton", "wait 5" }, OpenBlindBag, new[] {
					"tap skipButton", "wait 1", "screen", "tap claimButton", "wait 1", "tap claimButton", "wait 3",
					"tap playButton", "wait 5", "screen", "quit" }));

				InOrder(screen,
					"missionCompleteText: Mission failed", "> retryButton", "> changeTeamButton", "> quitButton",
					"[ChapterSelectionScreen]", "[TeamSelectionScreen]", "[TeamSelectionScreen]",
					// No skipping the count while the mission's blind bag is still to open.
					"nothing to tap named skipButton",
					// A win after failed attempts: the mission's bonus and the blind bag's tokens, no first-try bonus.
					"missionCompleteText: Completed", "missionCompletedTxt: + 50", "firstTryBonusTxt: + 0", "textCurrentXP: 80", "> playButton",
					"[MissionSelectionScreen]", "completeText: Completed",
					// The next mission won at the first try, its count skipped: the totals at once, then the level's reward.
					"[LevelUpScreen]", "levelText: 2", "numberTokensTxt: 75", "missionCompletedTxt: + 50", "firstTryBonusTxt: + 25",
					// The chapter is over: its last win unlocks the next chapters.
					"[ChapterSelectionScreen]", "levelTxt: 2", "> LexChapter");
			}
		}

		[Fact]
		public void AnXpLevelCrossedGivesItsRewardOnceAndItIsKeptAfterARestart()
		{
			using (var run = new GameRun())
			{
				var screen = run.Play(Then(FirstMission, new[] { "key E", "wait 5", "tap skipButton", "wait 5" }, OpenBlindBag, new[] {
					"tap tapButton", "wait 8", "screen", "tap claimButton", "wait 1", "screen", "tap claimButton", "wait 1", "tap claimButton", "quit" }));
				// The first try's 75 tokens and the mission's blind bag cross level 2: the count stops at the level's threshold
				// while its ability is shown, claimed, then closed; a third tap finds nothing left to claim.
				InOrder(screen, "[LevelUpScreen]", "levelText: 2", "rewardText: ", "> claimButton", "textCurrentXP: 100", "textNextLevelXP: 100",
					"[LevelUpScreen]", "nothing to tap named claimButton");

				var again = run.Play("wait 3", "screen", "quit");
				Assert.Contains("levelTxt: 2", again);
				Assert.DoesNotContain("[LevelUpScreen]", again);
				Assert.Equal(2, Profile(run).GetProperty("userLevel").GetInt32());
			}
		}

		[Fact]
		public void ABlindBagRevealsItsTokensBoostersAndEmblemsIntoTheProfile()
		{
			using (var run = new GameRun())
			{
				var screen = run.Play(Then(Hub, new[] { "key Z", "wait 1", "tap tapButton", "wait 1", "screen", "tap tapButton", "wait 1", "screen",
					"tap tapButton", "wait 1", "screen", "tap tapButton", "wait 1", "screen", "tap tapButton", "wait 1", "screen", "quit" }));
				InOrder(screen, "[BlindBag]", "tokensText: x 50", "rewardText: Shield", "tokensText: x 1",
					"emblem!", "tokensText: x 2", "needMore: Collect ");
				Assert.DoesNotContain("[BlindBag]", screen.Substring(screen.LastIndexOf("needMore: Collect ")));

				var profile = Profile(run);
				Assert.Equal(50, profile.GetProperty("userXp").GetInt32());
				Assert.Equal(2, System.Linq.Enumerable.Sum(profile.GetProperty("userEmblems").EnumerateObject(), e => e.Value.GetInt32()));
				Assert.True(profile.TryGetProperty("booster_SHIELD", out _));
			}
		}

		// Emblems that bring a hero to its costume's requirement reveal that costume unlocked.
		[Fact]
		public void AnEmblemThatReachesACostumeRevealsItUnlocked()
		{
			using (var run = new GameRun())
			{
				File.WriteAllText(Path.Combine(run.DataPath, "Profile_Default.json"), "{\"AgeGatePassed\": true, \"justiceOnboardingShown\": true, " +
					"\"hasCompletedRunTutoCommon\": true, \"userEmblems\": {\"Batman\": 8, \"Firestorm\": 8, \"WonderWoman\": 13, \"Flash\": 13}}");
				var screen = run.Play(Seed(1), Then(new[] { "wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "key Z", "wait 1" },
					OpenBlindBag, new[] { "screen", "quit" }));
				InOrder(screen, "[BlindBag]", "rewardText: Firestorm Armored", "needMore: Unlocked!");
			}
		}

		// A player at level 5, every ability unlocked: the start still offers a tryout (a costume). A blind bag's 50 tokens
		// cross level 6, whose blind bag's hero gets the emblems of its next costume.
		[Fact]
		public void AtLevelFiveTheStartOffersATryoutAndALevelsBlindBagUnlocksAHerosNextCostume()
		{
			using (var run = new GameRun())
			{
				File.WriteAllText(Path.Combine(run.DataPath, "Profile_Default.json"), "{\"AgeGatePassed\": true, \"justiceOnboardingShown\": true, " +
					"\"hasCompletedRunTutoCommon\": true, \"userLevel\": 5, \"userXp\": 1390}");
				var screen = run.Play(Seed(1), Then(new[] { "wait 3", "screen", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "key Z", "wait 1" },
					OpenBlindBag, new[] { "tap tapButton", "wait 8", "tap claimButton", "wait 3" }, OpenBlindBag, new[] { "screen", "tap tapButton", "wait 1", "quit" }));
				InOrder(screen, "[DailyTryoutScreen]", "[BlindBag]", "rewardText: Firestorm Armored", "needMore: Unlocked!");
				Assert.DoesNotContain("Exception", run.Log);
				Assert.Equal(10, Profile(run).GetProperty("userEmblems").GetProperty("Firestorm").GetInt32());
			}
		}

		[Fact]
		public void TheSuperHeroEventShowsItsEmblemsTowardItsCostumeFromTheHub()
		{
			using (var run = new GameRun())
			{
				var screen = run.Play(Then(Hub, new[] { "tap superHeroEventButton", "wait 1", "screen", "tap equipButton", "tap closeBtn", "wait 1", "screen", "quit" }));
				// The costume cannot be equipped before its emblems are in.
				InOrder(screen, "[SuperHeroEventRewardScreen]", "costumeName: Wonder Woman", "status: ", "5", "tokenCount: 0/5", "> closeBtn",
					"nothing to tap named equipButton");
				Assert.DoesNotContain("[SuperHeroEventRewardScreen]", screen.Substring(screen.IndexOf("> closeBtn")));
			}
		}

		[Fact]
		public void AfterAnEndlessRunTheBoardShowsThePlayerNamedInEditNickName()
		{
			using (var run = new GameRun())
			{
				// The story's first chapter (each count skipped) opens the endless mode.
				var screen = run.Play(Then(FirstMission, new[] { "key E", "wait 5", "tap skipButton", "wait 5", "tap tapButton", "wait 1" }, OpenBlindBag, new[] {
					"tap skipButton", "wait 1", "tap claimButton", "wait 1", "tap claimButton", "wait 1", "tap playButton", "wait 5",
					"tap hitbox", "wait 3", "tap hitbox", "wait 2", "tap hitbox", "wait 10", "key E", "wait 5", "tap skipButton", "wait 5",
					"tap closeButton", "wait 5" }, OpenBlindBag, new[] {
					"tap skipButton", "wait 1", "tap playButton", "wait 5",
					"tap startEndless", "wait 5", "tap startButton", "wait 10", "key F", "wait 10",
					"tap btnLeaderboard", "wait 2", "screen", "tap closeBtn",
					"tap firstNameButton", "tap Brave", "tap secondNameButton", "tap Arrow",
					"type numberInput 42", "type numberInput 12345", "tap confirmButton", "wait 1", "screen",
					"tap closeButton", "wait 1", "tap quitButton", "wait 5", "screen", "quit" }));

				// A first name must be confirmed: the editor has no close button then; five digits are refused, two kept.
				InOrder(screen, "[EditNickName]", "> confirmButton", "[LeaderboardScreen]", "leaderboardInfo: Top 20 players", "currentTiers: No tier",
					"missionCompleteText: Run over!", "> btnLeaderboard", "nothing to tap named closeBtn",
					"[LeaderboardScreen]", "userName: BraveArrow42", "[ChapterSelectionScreen]", "highscoreText: 0");
				var name = Profile(run).GetProperty("leaderboardUserName");
				Assert.Equal((2, 4), (name.GetProperty("firstNameId").GetInt32(), name.GetProperty("lastNameId").GetInt32()));
			}
		}

		[Fact]
		public void CrossingAnXpLevelGivesTheRewardOfTheLevelLeftOnceAndStopsAtTheTop()
		{
			using (var run = new GameRun())
			{
				Fresh(run);
				var user = Make<UserManager>();
				var second = ScriptableObject.CreateInstance<CountedReward>();
				var third = ScriptableObject.CreateInstance<CountedReward>();
				user.XpLevels = new List<XpLevel> { Level(0, null), Level(100, second), Level(250, third) };

				Assert.False(user.WillLevelUp(99));
				user.GetXp(99);
				Assert.Equal(1, user.CurrentLevel);
				user.GetXp(1);
				Assert.Equal((2, 1, 0), (user.CurrentLevel, second.given, third.given));
				user.GetXp(1000);
				Assert.Equal((3, 1, 1), (user.CurrentLevel, second.given, third.given));
				Assert.True(user.MaxedUp);
				user.GetXp(1000);
				Assert.Equal((3, 1, 1), (user.CurrentLevel, second.given, third.given));
				Assert.Equal(3, Preference.ActiveProfile.GetValue<int>("userLevel"));
				Player.Restart();
			}
		}

		[Fact]
		public void ACostumeUnlocksWhenItsEmblemsAreReached()
		{
			using (var run = new GameRun())
			{
				Fresh(run);
				var data = Make<DataManager>();
				var flash = Resources.Load<Hero>("Heroes/Flash");
				typeof(DataManager).GetField("playableHeroes", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, new List<Hero> { flash });
				data.superHeroEvent = Resources.Load<SuperHeroEvent>("Heroes/SuperHeroEvent");
				var user = Make<UserManager>();
				Hero unlocked = null;
				user.OnCostumeUnlocked += (sender, hero) => unlocked = hero;
				var first = flash.Costumes.Find(c => c.IsLocked);
				var last = flash.Costumes[flash.Costumes.Count - 1];

				Assert.True(user.CanUnlockHero(flash));
				user.AddEmblem(flash.heroName, first.RequiredEmblems - 1);
				Assert.Null(unlocked);
				Assert.True(first.IsLocked);
				user.AddEmblem(flash.heroName, 1);
				Assert.Same(flash, unlocked);
				Assert.False(first.IsLocked);
				user.AddEmblem(flash.heroName, last.RequiredEmblems - user.GetEmblemAmount(flash));
				Assert.False(last.IsLocked);
				Assert.False(user.CanUnlockHero(flash));
				Player.Restart();
			}
		}

		static DataManager Heroes(params string[] names)
		{
			var data = Make<DataManager>();
			typeof(DataManager).GetField("playableHeroes", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(data, System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(names, n => Resources.Load<Hero>("Heroes/" + n))));
			data.superHeroEvent = Resources.Load<SuperHeroEvent>("Heroes/SuperHeroEvent");
			return data;
		}

		[Fact]
		public void OnlyTheEventsEmblemsUnlockItsCostumeWhileItRuns()
		{
			using (var run = new GameRun())
			{
				Fresh(run);
				var superHeroEvent = Heroes("WonderWoman").superHeroEvent;
				var user = Make<UserManager>();
				var costume = superHeroEvent.costumeToUnlock;
				Assert.True(superHeroEvent.isEventActive);

				user.AddEmblem(costume.Hero.heroName, costume.RequiredEmblems);
				Assert.True(costume.IsLocked);
				Hero unlocked = null;
				user.OnCostumeUnlocked += (sender, hero) => unlocked = hero;
				user.AddSuperHeroEmblem(superHeroEvent.superHeroEmblemRequired - 1);
				Assert.Null(unlocked);
				Assert.True(costume.IsLocked);
				user.AddSuperHeroEmblem();
				Assert.Same(costume.Hero, unlocked);
				Assert.False(costume.IsLocked);
				Player.Restart();
			}
		}

		[Fact]
		public void OnceTheTutorialIsDoneADailyTryoutIsOfferedEquippedWithAHeroSwapPlayedAndReplacedAfterItsDay()
		{
			using (var run = new GameRun())
			{
				run.Play(Seed(12345), Tutorial);
				var screen = run.Play(Seed(12345), Then(new[] { "wait 3", "screen", "tap btnTryout", "tap btnTryout", "wait 1", "screen", "tap hero2", "tap unlockedButton",
					"wait 1" }, SecondMission, new[] { "quit" }));
				// The event's tryout (Firestorm's, in the team) is worn at once; the daily one is Swamp Thing's, who takes a slot.
				InOrder(screen, "[DailyTryoutScreen]", "title: Magnet", "countdown: ", "> btnTryout", "title: Fireball", "> btnTryout",
					"[SwapHeroTryOutScreen]", "title: Swamp Thing is not in your team.", "heroTextOff: Wonder Woman", "[DailyTryoutScreen]", "title: Fireball", "> closeButton");
				Assert.Contains("team_member_2=Swamp Thing", run.Log);

				// A day later both have expired: the event's is replaced by another, offered on its card with the hero's costumes.
				var path = Path.Combine(run.DataPath, "Profile_Default.json");
				var profile = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(path));
				foreach (var key in new[] { "freeTryout", "freeTryoutSuperHero" })
					profile[key]["startTime"] = profile[key]["startTime"].GetValue<System.DateTime>().AddDays(-1);
				File.WriteAllText(path, profile.ToJsonString());
				screen = run.Play(Seed(12345), "wait 3", "screen", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap heroesButton", "wait 2", "tap hitbox",
					"wait 1", "tap hitbox", "wait 2", "tap heroesButton", "wait 2", "tap Wonder Woman", "tap costumeTab", "wait 1", "tap tryoutButton", "wait 1", "screen", "quit");
				InOrder(screen, "[DailyTryoutScreen]", "title: Wonder Woman Armored", "> btnTryout", "[HeroCustomizationScreen]",
					"name: Wonder Woman Armored", "equippedText: Equipped", "countdown: ");
				Assert.DoesNotContain("Fireball", screen);
				var start = Profile(run).GetProperty("freeTryoutSuperHero").GetProperty("startTime").GetDateTime();
				Assert.Equal(new System.TimeSpan(12, 0, 0), start.TimeOfDay);
				Assert.InRange(System.DateTime.Now, start, start.AddDays(1));
			}
		}

		[Fact]
		public void AfterTheTutorialMissionPointsOpenTheNextChapterWithItsNewspaper()
		{
			using (var run = new GameRun())
			{
				run.Play(Seed(12345), Tutorial);
				// The tutorial's second mission, the chapter's boss, won (its newspaper closed): its chapter is over and the next two open.
				var screen = run.Play(Seed(12345), Then(SecondMission, new[] { "key Mouse0", "wait 6", "tap tapToContinueWrapper", "wait 1", "tap skipButton",
					"wait 6", "key E", "wait 5", "tap skipButton", "wait 5", "tap skipButton", "wait 5", "tap closeButton", "wait 5" }, OpenBlindBag, new[] {
					"tap tapButton", "wait 8", "tap playButton", "wait 5", "screen", "quit" }));
				Assert.Equal(2, OpenChapters(screen));
				Assert.Equal(2, Profile(run).GetProperty("MissionPoints").GetInt32());

				// Two open chapters take 6 points: two more wins (2 each) open the third, with its newspaper.
				screen = run.Play(Seed(12345), "wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap storyButton", "wait 1", "tap LexChapter", "wait 3",
					"key Mouse0", "wait 1", "tap playButton", "wait 3", "tap hitbox", "wait 2", "tap hitbox", "wait 1", "tap hitbox", "wait 2",
					"tap startButton", "wait 10", "key E", "wait 5", "tap skipButton", "wait 3", "tap skipButton", "wait 5", "tap claimButton", "wait 1",
					"tap claimButton", "wait 1", "tap skipButton", "wait 3", "tap playButton", "wait 5", "tap playButton", "wait 3", "tap startButton",
					"wait 10", "key E", "wait 5", "tap skipButton", "wait 3", "tap skipButton", "wait 8", "tap playButton", "wait 5", "tap backButton", "wait 5", "screen",
					"tap closeButton", "wait 1", "tap closeButton", "wait 2", "tap backButton", "wait 2", "tap storyButton", "wait 2", "screen", "quit");
				InOrder(screen, "[NewspaperScreen]", "title: Harley Quinn is on the loose!", "[ChapterSelectionScreen]", "[ChapterSelectionScreen]");
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "Harley Quinn is on the loose!"));  // once, not again when the story reopens
				Assert.Equal(3, OpenChapters(screen));
				Assert.Equal(0, Profile(run).GetProperty("MissionPoints").GetInt32());
			}
		}

		[Fact]
		public void TheBoardPlacesThePlayersBestScoreAmongTheRivalsOfItsTier()
		{
			using (var run = new GameRun())
			{
				Fresh(run);
				var shipped = Resources.Load<GameObject>("GameManager").GetComponent<LeaderboardManager>();
				var board = Make<LeaderboardManager>();
				board.userPerTier = shipped.userPerTier;
				board.scoreExpiration = shipped.scoreExpiration;
				board.minNameDigit = shipped.minNameDigit;
				board.maxNameDigit = shipped.maxNameDigit;
				board.modeConfig = shipped.modeConfig;
				Player.Frames(1);
				var reach = Mission.MissionType.Reach;
				int score = (board.modeConfig[(int)reach].scoreRequired[2] + board.modeConfig[(int)reach].scoreRequired[3]) / 2;

				board.SetUserScore(reach, score);
				board.SetUserScore(reach, 1);
				board.SetUserName(2, 4, "77");
				var rank = board.GetLeaderboard(reach);

				Assert.Equal(ELeaderboardTier.Tier_C, board.GetTier(reach, score));
				Assert.Equal(board.userPerTier, rank.Count);
				Assert.Equal(score, rank[board.GetUserRank()].score.value);
				Assert.Equal(score, board.GetHighscore(reach));
				for (int i = 1; i < rank.Count; i++)
					Assert.True(rank[i - 1].score.value >= rank[i].score.value);
				Assert.Equal("BraveArrow77", board.UserName.GetName());
				Player.Restart();
			}
		}
	}
}
