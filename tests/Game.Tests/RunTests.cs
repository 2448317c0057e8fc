using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run: the runner on the generated modules, its pickups and obstacles, the mission's end, its powers, the
	/// boss fight and the tutorials.
	/// </summary>
	public class RunTests
	{
		const int Second = Player.FramesPerSecond;

		// A repeatable run: the random numbers from this seed.
		static readonly Dictionary<string, string> Seeded = new Dictionary<string, string> { ["GAME_SEED"] = "12345" };

		// The game started in this process on a fresh save and a mission begun from team preparation (with the
		// boosters picked there): the heroes' intro skipped, the objective seen and the countdown over, so the runner
		// runs.
		static Mission StartRun(GameRun run, int chapter, int mission, bool tutorialDone = true, params BoostersType[] boosters)
		{
			Player.Restart();
			Application.persistentDataPath = run.DataPath;
			Program.Boot();
			// The hub settled: its chapter screen has let go of the last run's content.
			RunUntil(() => UIManager.GetInstance<ChapterSelectionScreen>() != null);
			Player.Frames(Second);
			// A user past the first mission: the run tutorial done, the whole team on the team screen.
			Manager<FtueManager>.Instance.SetRunTutoCompleted(ERunTutoType.Common, tutorialDone);
			Manager<FtueManager>.Instance.IsFirstTeamSelection = !tutorialDone;
			var info = Manager<UserManager>.Instance.GetChapterAtIndex(chapter);
			GameManager.Instance.CurrentChapter = info;
			GameManager.Instance.CurrentMission = info.Chapter.Missions[mission];
			LoadingScreen.TransitionTo(typeof(TeamSelectionScreen), ViewLayers.Main, null, false);
			RunUntil(() => UIManager.GetInstance<TeamSelectionScreen>() != null, 10);
			Player.Frames(Second);
			foreach (var booster in boosters)
				GameManager.Instance.AddBooster(booster);
			UIManager.GetInstance<TeamSelectionScreen>().StartGame();
			Player.Frames(3 * Second);
			GameManager.Instance.SkipHeroIntro();
			Player.Frames(3 * Second);
			UIManager.GetInstance<IngameHudScreen>().OnObjectiveViewed();
			Player.Frames(4 * Second);
			return GameManager.Instance.CurrentMission;
		}

		static void RunUntil(System.Func<bool> done, int seconds = 60)
		{
			for (int i = 0; i < seconds * Second && !done(); i++)
				Player.Frames(1);
		}

		// A new user from the hub to the first mission's run: team preparation with its hand tutorial (the team picked
		// hero by hero, then play), the load, the intro skipped with a touch, then the objective seen (its
		// tap-to-continue) and the countdown.
		static readonly string[] ToFirstMission = {
			"wait 3", "tap storyButton", "wait 1", "tap JokerChapter", "wait 3", "tap playButton", "wait 3",
			"tap hitbox", "wait 2", "tap hitbox", "wait 1", "tap hitbox", "wait 1", "tap hitbox",
			"wait 1", "tap hitbox", "wait 3", "tap hitbox", "wait 5",
			"key Mouse0", "wait 6", "tap tapToContinueWrapper" };

		// The first mission's run tutorial, each prompt answered with its move, then the mission's end and result.
		static readonly string[] FirstMission = ToFirstMission.Concat(new[] {
			"wait 12", "screen", "swipe right", "wait 4", "screen", "key UpArrow", "wait 4", "screen", "swipe down", "wait 4", "screen",
			"key Space", "wait 3", "screen", "tap heroPowerButton", "wait 20", "screen", "tap skipButton", "wait 3", "screen" }).ToArray();

		// The second mission (unlocked by the first, the chapter's boss) up to its countdown's end: mission selection's hand
		// picks it, team preparation's hand tutorial equips the league fury then plays, and the challenges recap is skipped.
		static readonly string[] ToSecondMission = {
			"wait 3", "tap storyButton", "wait 1", "tap JokerChapter", "wait 3", "tap hitbox", "wait 3",
			"tap hitbox", "wait 1", "tap hitbox", "wait 5", "key Mouse0", "wait 6", "tap tapToContinueWrapper", "wait 1",
			"tap skipButton", "wait 6" };

		static void InOrder(string screen, params string[] parts)
		{
			int at = 0;
			foreach (var part in parts)
			{
				int found = screen.IndexOf(part, at, System.StringComparison.Ordinal);
				Assert.True(found >= 0, "missing, in order: " + part + "\n" + screen);
				at = found + part.Length;
			}
		}

		[Fact]
		public void TheFirstMissionRunsThroughItsTutorialToTheResult()
		{
			using (var run = new GameRun())
			{
				var screen = run.Play(FirstMission);
				InOrder(screen,
					"[FtueHudScreen]", "title: Change lane", "coinsCollected: 0",
					"title: Jump", "desc: You changed lane.", "coinsCollected: 4",
					"title: Slide", "desc: Nice jump!",
					"title: Ability", "desc: Nice slide!",
					"title: Hero power", "desc: The way is clear.",
					"[MissionOverScreen]", "title: Mission completed",
					"[MissionResultScreen]", "missionCompleteText: Completed", "progressBarText: 600 / 600");
				Assert.Contains("revives_used=0, hero_powers_used=1, hero_abilities_used=1", run.Log);
			}
		}

		[Fact]
		public void TheEndlessTargetTutorialPromptsTheAbilityAndEndsDoneOnceItsTargetsAreHit()
		{
			using (var run = new GameRun())
			{
				// A player past the first mission's run tutorial and the team screen's tutorials.
				var profile = System.IO.Path.Combine(run.DataPath, "Profile_Default.json");
				System.IO.File.WriteAllText(profile, "{\"AgeGatePassed\": true, \"justiceOnboardingShown\": true, \"isFirstTeamSelection\": false, " +
					"\"isEquipFuryTutoShowed\": true, \"hasCompletedRunTutoCommon\": true}");
				var screen = run.Play("wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap endlessButton", "wait 1",
					"tap nextMission", "tap nextMission", "screen", "tap startEndless", "wait 5", "tap startButton", "wait 5", "key Mouse0", "wait 3",
					"wait 3", "tap tapToContinueWrapper", "wait 1", "tap skipButton", "wait 10", "screen", "key Space", "wait 10");
				InOrder(screen, "titleText: Target Practice", "[FtueHudScreen]", "title: Ability");
				Assert.Contains("\"hasCompletedRunTutoTarget\": true", System.IO.File.ReadAllText(profile));
			}
		}

		[Fact]
		public void APausedRunResumesAndAWipedTeamEndsTheMissionFailedOrIsRetriedOrQuit()
		{
			using (var run = new GameRun())
			{
				run.Play(FirstMission);
				var screen = run.Play(ToSecondMission.Concat(new[] {
					"tap pauseButton", "wait 1", "screen", "tap resumeButton", "wait 1", "screen", "wait 24", "screen",
					"tap skipButton", "wait 3", "screen", "tap skipButton", "wait 3", "tap skipButton", "wait 3", "tap closeButton", "wait 3",
					"tap bgButton", "wait 3", "screen" }).ToArray());
				InOrder(screen,
					"[PauseScreen]", "title: Paused", "missionDescription: Beat the boss!", "> resumeButton", "> retryButton", "> quitButton",
					"[IngameHudScreen]", "countdownText: 3",
					"[ReviveScreen]", "title: Revive your team?", "revivesOwned: 0", "> skipButton",
					"[MissionOverScreen]", "title: Mission failed", "> skipButton",
					"[MissionResultScreen]", "missionCompleteText: Mission failed");

				screen = run.Play(ToSecondMission.Concat(new[] { "tap pauseButton", "wait 1", "tap retryButton", "wait 3", "screen",
					"tap startButton", "wait 5", "key Mouse0", "wait 6", "tap tapToContinueWrapper", "wait 1", "tap skipButton", "wait 6",
					"tap pauseButton", "wait 1", "tap quitButton", "wait 3", "screen" }).ToArray());
				InOrder(screen, "[TeamSelectionScreen]", "> startButton", "[ChapterSelectionScreen]", "> JokerChapter");
			}
		}

		[Fact]
		public void TheLeagueFuryEquippedAtTeamPreparationGoesOffOnceFromTheHud()
		{
			using (var run = new GameRun())
			{
				run.Play(FirstMission);
				var screen = run.Play(ToSecondMission.Concat(new[] {
					"tap leagueFuryButton", "tap leagueFuryButton", "wait 1", "screen", "wait 8", "tap leftHeroButton",
					"tap leagueFuryButton", "wait 1", "screen" }).ToArray());
				// The second press comes while the fury runs, the third once its charge is spent: both refused.
				InOrder(screen, "nothing to tap named leagueFuryButton", "[IngameHudScreen]", "coinsCollected:",
					"nothing to tap named leagueFuryButton", "[IngameHudScreen]", "coinsCollected:");
				Assert.Equal(2, screen.Split("nothing to tap named leagueFuryButton").Length - 1);
			}
		}

		[Fact]
		public void TheRunnerMovesAlongItsModuleAndChangesLaneOnTheGrid()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 1, 0);
				var runner = Runner.Instance;
				Assert.True(runner.IsRunning);
				var module = runner.CurrentModule;
				int row = runner.Coord.Z;
				float z = runner.transform.position.z;

				Player.Frames(Second);
				// 25 units a second over rows of 2 units, straight along the module.
				Assert.InRange(runner.Coord.Z - row, 11, 13);
				Assert.InRange(runner.transform.position.z - z, 23f, 27f);
				Assert.Equal((1, 0f), (runner.Coord.X, runner.transform.position.x));

				runner.DashLeft();
				Player.Frames(Second / 2);
				Assert.Equal(0, runner.Coord.X);
				Assert.Equal(-module.Pattern.GridSizeWidth, runner.transform.position.x, 1);
				// Into the wall: the runner stumbles and keeps its lane.
				runner.DashLeft();
				Player.Frames(Second / 2);
				Assert.Equal(0, runner.Coord.X);

				RunUntil(() => runner.CurrentModule != module);
				Assert.Same(module.Next, runner.CurrentModule);
				Assert.InRange(runner.Coord.Z, 0, 1);
				Assert.Equal(module.transform.position.z + module.ModuleLength, runner.CurrentModule.transform.position.z, 1);
				Player.Restart();
			}
		}

		[Fact]
		public void APickupIsCollectedWhenTheRunnerReachesItsCell()
		{
			using (var run = new GameRun())
			{
				var mission = StartRun(run, 1, 0);
				var runner = Runner.Instance;
				var hud = UIManager.GetInstance<IngameHudScreen>();
				var token = Object.FindObjectsOfType<Token>().Where(t => !t.IsBigToken && t.transform.position.z > runner.transform.position.z + 20)
					.OrderBy(t => t.transform.position.z).First();
				var cell = token.GetComponent<SplineCoordinate>();
				var beside = token.pattern.GetGpiAtCoord((cell.Binormal + 1) % 3, 0, cell.Distance);
				Assert.Same(token, token.pattern.GetGpiAtCoord(cell.IntVector3));
				runner.Coord.X = cell.Binormal;
				int before = mission.Tokens;

				RunUntil(() => runner.CurrentModule == token.pattern.Module && runner.Coord.Z > cell.Distance + 1);
				Assert.True(token == null);
				Assert.Null(token.pattern.GetGpiAtCoord(cell.IntVector3));
				Assert.True(mission.Tokens > before);
				Assert.Equal(mission.Tokens.ToString(), hud.transform.Find("coinsCollected").GetComponent<TMPro.TMP_Text>().text);
				// What stands in another lane stays.
				if (beside != null) Assert.True(beside != null && beside.gameObject.activeSelf);
				Player.Restart();
			}
		}

		[Fact]
		public void TheMissionEndsAfterItsModules()
		{
			using (var run = new GameRun())
			{
				var mission = StartRun(run, 0, 0);
				var runner = Runner.Instance;
				// Nothing met on the way stops it.
				GameManager.Instance.UseGodMode = true;
				bool complete = false;
				GameManager.Instance.OnCurrentMissionComplete += () => complete = true;
				Assert.Equal(600, mission.DistanceToTravel);

				RunUntil(() => complete);
				Assert.True(complete && mission.CurrentAttemptFinished);
				Assert.InRange(mission.DistanceTraveled, 600f, 601f);
				// The section laid past the end holds no pattern: the track closes there.
				var last = LevGen.Modules.Last();
				Assert.Empty(last.Pattern.GetComponentsInChildren<SplineCoordinate>());
				Assert.True(LevGen.TotalSpawnedDistance > 600);
				Player.Frames(Second);
				Assert.False(runner.IsRunning);
				Assert.NotNull(UIManager.GetInstance<MissionOverScreen>());
				Player.Restart();
			}
		}
	
		[Fact]
		public void AWipedTeamIsRevivedOnceAndTheRunGoesOn()
		{
			using (var run = new GameRun())
			{
				var mission = StartRun(run, 1, 0);
				Manager<BoosterInventoryManager>.Instance.AddBooster(BoostersType.REVIVES, 1);
				var runner = Runner.Instance;
				// Three hits, each once the last one's respawn immunity is over: the whole team is down.
				for (int i = 0; i < 3; i++)
				{
					runner.Hit(null, BlockingType.Slam);
					Player.Frames(2 * Second);
				}
				RunUntil(() => UIManager.GetInstance<ReviveScreen>() != null, 5);
				Assert.False(GameManager.Instance.IsTeamAlive);
				Assert.False(runner.IsRunning);

				Player.Execute("tap reviveButton", System.IO.TextWriter.Null);
				Player.Frames(4 * Second);
				Assert.Null(UIManager.GetInstance<ReviveScreen>());
				Assert.True(GameManager.Instance.IsTeamAlive && runner.IsRunning);
				Assert.Equal(0, Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.REVIVES));
				Assert.Equal(1, GameManager.Instance.ReviveUseCount);
				float distance = mission.DistanceTraveled;
				Player.Frames(Second);
				Assert.True(mission.DistanceTraveled > distance);

				// The next wipe offers no second revive: the mission is over.
				RunUntil(() => !GameManager.Instance.IsTeamAlive || mission.CurrentAttemptFinished);
				RunUntil(() => UIManager.GetInstance<MissionOverScreen>() != null, 10);
				Assert.Null(UIManager.GetInstance<ReviveScreen>());
				Assert.NotNull(UIManager.GetInstance<MissionOverScreen>());
				Player.Restart();
			}
		}
	
		[Fact]
		public void PowerCellsFillThePowerThatRunsToItsEndWhileTheAbilityWaitsForItsCooldown()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 1, 0);
				GameManager.Instance.UseGodMode = true;
				var runner = Runner.Instance;
				var hud = UIManager.GetInstance<IngameHudScreen>();
				var hero = runner.CurrentHero;
				var power = hero.CurrentPower;

				// Not full yet: the HUD refuses.
				hud.UsePower();
				Assert.False(power.IsInUse);

				RunUntil(() => GameManager.Instance.CurrentPower >= GameManager.Instance.MaxPower);
				Assert.True(power.Cooldown.IsReady);
				int charge = Manager<UserManager>.Instance.LeagueFuryCharge;
				hud.UsePower();
				Player.Frames(2);
				Assert.True(power.IsInUse && runner.IsFreeModeOn);
				Assert.Equal(0, GameManager.Instance.CurrentPower);
				Assert.Equal(charge + 1, Manager<UserManager>.Instance.LeagueFuryCharge);
				// No ability while a power runs.
				runner.RunnerController.UseAbility();
				Player.Frames(2);
				Assert.False(runner.IsUsingAbility);

				RunUntil(() => !power.IsInUse, 10);
				Assert.InRange(power.Duration.maxValue, 4f, 6f);
				Assert.False(runner.IsFreeModeOn);
				Assert.Same(hero, runner.CurrentHero);

				runner.RunnerController.UseAbility();
				Player.Frames(2);
				var ability = hero.CurrentAbility;
				Assert.False(ability.Cooldown.IsReady);
				RunUntil(() => !ability.IsInUse, 5);
				// On its cooldown the ability refuses; ready again, it goes.
				runner.RunnerController.UseAbility();
				Player.Frames(2);
				Assert.False(ability.IsInUse);
				RunUntil(() => ability.Cooldown.IsReady, 10);
				runner.RunnerController.UseAbility();
				Player.Frames(2);
				Assert.True(ability.IsInUse || !ability.Cooldown.IsReady);
				Player.Restart();
			}
		}

		[Fact]
		public void TheHeroButtonSwapsHeroesAndAFallenHeroIsReplacedByTheNextAlive()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 1, 0);
				var runner = Runner.Instance;
				var team = GameManager.Instance.Team;
				var hud = UIManager.GetInstance<IngameHudScreen>();
				Assert.Same(team[0], runner.CurrentHero);

				Player.Execute("tap leftHeroButton", System.IO.TextWriter.Null);
				Player.Frames(1);
				Assert.Same(team[1], runner.CurrentHero);
				Assert.Same(team[0], hud.transform.Find("leftHeroButton").GetComponent<HeroButton>().DisplayedHero);

				runner.Hit(null, BlockingType.Slam);
				Player.Frames(2);
				Assert.False(team[1].IsAlive);
				Assert.Same(team[0], runner.CurrentHero);
				Assert.True(GameManager.Instance.IsTeamAlive && runner.CurrentHero.IsAlive);
				Player.Restart();
			}
		}
	
		[Fact]
		public void TheShieldDoubleJumpAndLeagueFuryBoostersAreInEffect()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 1, 0, true, BoostersType.SHIELD, BoostersType.DOUBLE_JUMP, BoostersType.LEAGUE_FURY);
				var runner = Runner.Instance;
				var hero = runner.CurrentHero;
				var hud = UIManager.GetInstance<IngameHudScreen>();
				Assert.Equal(1, Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.SHIELD));

				// The shield takes the first hit.
				Assert.True(runner.HaveShield);
				runner.Hit(null, BlockingType.Slam);
				Assert.False(runner.HaveShield);
				Assert.True(hero.IsAlive);
				Assert.Same(hero, runner.CurrentHero);

				// A second jump from the air goes higher.
				runner.JumpWithCurve();
				Player.Frames(Second / 5);
				runner.JumpWithCurve();
				Player.Frames(Second / 3);
				Assert.True(runner.HeightOffset > runner.JumpHeight);

				// The fury, charged by its booster, runs from its button and ends.
				var fury = hero.leagueFuryPower;
				Player.Frames(Second);
				Player.Execute("tap leagueFuryButton", System.IO.TextWriter.Null);
				Player.Frames(2);
				Assert.True(fury.IsInUse && runner.IsInvincible);
				Assert.Equal(0, Manager<UserManager>.Instance.LeagueFuryCharge);
				RunUntil(() => !fury.IsInUse, 10);
				Assert.False(runner.IsInvincible);
				Player.Restart();
			}
		}
	
		[Fact]
		public void LoboChasesTheRunnerWithItsSwipesMirrored()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 3, 0);
				GameManager.Instance.UseGodMode = true;
				var runner = Runner.Instance;
				RunUntil(() => Lobo.IsFighting);
				Assert.True(Lobo.Instance.IsActive);
				Assert.True(RunnerSwipesController.Instance.FlipHorizontal);
				Assert.True(runner.transform.position.z > Lobo.Instance.transform.position.z);
				int lane = runner.Coord.X;

				Player.Execute("swipe left", System.IO.TextWriter.Null);
				Player.Frames(2);
				Assert.Equal(lane + 1, runner.Coord.X);
				// The arrow keys are not mirrored.
				Player.Execute("key LeftArrow", System.IO.TextWriter.Null);
				Player.Frames(2);
				Assert.Equal(lane, runner.Coord.X);

				RunUntil(() => !Lobo.IsFighting, 20);
				Player.Frames(3 * Second);
				Assert.False(RunnerSwipesController.Instance.FlipHorizontal);
				Player.Restart();
			}
		}
	
		[Fact]
		public void TheBossRunsAheadUntilItsFightAtTheMissionsDistance()
		{
			using (var run = new GameRun())
			{
				var mission = StartRun(run, 1, 3);
				GameManager.Instance.UseGodMode = true;
				var runner = Runner.Instance;
				var boss = GameManager.Instance.CurrentBoss;
				Assert.Equal(Mission.MissionType.Boss, mission.Mission_Type);
				Player.Frames(Second);
				Assert.True(boss.Missile.transform.position.z > runner.transform.position.z);
				Assert.True(boss.Missile.speed.Value > 20f);

				RunUntil(() => boss.BossFightStarted);
				Assert.InRange(mission.DistanceTraveled, mission.DistanceToTravel, mission.DistanceToTravel + 1);
				Player.Frames(2);
				Assert.False(runner.IsRunning);
				Assert.True(BossFight.isFighting);
				Assert.Same(BossFight.Instance.BossRoot, boss.transform.parent);
				Player.Restart();
			}
		}

		// A new user to the second chapter's boss: each mission before it won with the cheat key E (the first chapter's boss
		// too, its newspaper closed), through its result, blind bag and level's reward; the second chapter opened is
		// Darkseid's, its boss mission third. Then the run to the boss.
		const string ToBossMission = "wait 3|type yearOfBirth 1990|tap confirmButton|wait 2|tap closeButton|wait 1|tap nextButton|wait 1|" +
			"tap nextButton|wait 1|tap nextButton|wait 1|tap closeButton|wait 1|tap storyButton|wait 1|tap JokerChapter|wait 3|tap hitbox|wait 3|" +
			"tap startButton|wait 10|key E|wait 5|tap skipButton|wait 5|tap hitbox|wait 1|tap tapButton|wait 1|tap tapButton|wait 1|tap tapButton|wait 1|" +
			"tap tapButton|wait 1|tap tapButton|wait 2|tap skipButton|wait 2|tap claimButton|wait 1|tap claimButton|wait 2|tap playButton|wait 3|" +
			"tap hitbox|wait 3|tap hitbox|wait 1|tap hitbox|wait 10|key E|wait 5|tap skipButton|wait 5|tap closeButton|wait 5|tap tapButton|" +
			"wait 1|tap tapButton|wait 1|tap tapButton|wait 1|tap skipButton|wait 1|tap playButton|wait 5|tap closeButton|wait 1|tap LexChapter|wait 3|" +
			"tap playButton|wait 3|tap startButton|wait 10|key E|wait 5|tap skipButton|wait 5|tap claimButton|wait 1|tap claimButton|wait 2|" +
			"tap skipButton|wait 2|tap playButton|wait 3|tap nextMissionButton|wait 1|tap playButton|wait 3|tap startButton|wait 10|key E|wait 5|" +
			"tap skipButton|wait 5|tap skipButton|wait 2|tap playButton|wait 3|tap playButton|wait 3|tap startButton|wait 5|key Mouse0|wait 6|" +
			"tap tapToContinueWrapper";

		// The random numbers under which that path leads there and every target tapped wins the second fight.
		static readonly Dictionary<string, string> BossSeed = new Dictionary<string, string> { ["GAME_SEED"] = "19" };

		[Fact]
		public void TheBossFightLostOnMissedTargetsLetsTheBossFleeAndWonOnHitOnesCapturesItThenTheResult()
		{
			using (var run = new GameRun())
			{
				// Each target tapped as it shows: a good one adds to the round's points, a bad one takes them away.
				var taps = Enumerable.Repeat(new[] { "wait 0.5", "tap Target(Clone)" }, 52).SelectMany(t => t);
				var screen = run.Play(BossSeed, ToBossMission.Split('|').Concat(new[] {
					"wait 36", "screen", "wait 20", "screen", "tap closeButton", "wait 3", "tap bgButton", "wait 3", "tap skipButton", "wait 3", "screen",
					"tap retryButton", "wait 3", "tap startButton", "wait 5", "key Mouse0", "wait 6", "tap tapToContinueWrapper", "wait 36" })
					.Concat(taps).Concat(new[] { "wait 3", "screen", "tap skipButton", "wait 3", "screen", "tap closeButton", "wait 3", "screen" }).ToArray());
				InOrder(screen, "[BossFight(Clone)]", "> Target(Clone)",
					// No target tapped: three rounds lost, a hero down at each, the fight lost with the last.
					"[NewspaperScreen]", "title: Darkseid got away!", "[MissionResultScreen]", "missionCompleteText: Mission failed", "> retryButton",
					"[MissionOverScreen]", "title: Mission completed", "[NewspaperScreen]", "title: Darkseid is behind bars!",
					"[MissionResultScreen]", "missionCompleteText: Completed");
				// The boss's life at each round's end: whole through the lost fight, a third less after each won round.
				InOrder(run.Log, "\n400\n400\n400\n", "\n400\n", "\n266.668\n", "\n133.336\n");
			}
		}
	}
}
