/*
 * Plays the hub's screens end to end: the built game starts in its own process on a GameRun save
 * folder, gets typed commands, and the test reads the views back from what it printed. Screens
 * cuts that output into one slice per 'screen' command. Views keeps a slice's top-level view
 * names, and Commands joins the fixed command runs (FirstPopUps, ToTeamScreen) with single
 * commands. SaveProfile writes a returning player's save before the game starts. Several tests
 * call Play twice on one run to check what survives a restart, and the last test boots the game
 * inside the test process, restoring the engine's shared state afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Framework;
using Framework.UI;
using IXSARIA;
using UnityEngine;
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

		// From the hub to the first chapter's team screen: its cinematic skipped with a press, the tutorial's mission picked.
		static readonly string[] ToTeamScreen = { "tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "key Mouse0", "tap hitbox", "wait 2" };

		// A repeatable run: the random numbers from this seed.
		static readonly Dictionary<string, string> Seeded = new Dictionary<string, string> { ["GAME_SEED"] = "12345" };

		// Plays the commands (with these settings) and gives what each `screen` printed.
		static string[] Screens(GameRun run, params string[] commands) => Screens(run, null, commands);

		static string[] Screens(GameRun run, Dictionary<string, string> settings, params string[] commands)
		{
			// The game answers a tap on a name it cannot find with this line, so it serves as the
			// marker after each dumped screen.
			const string end = "nothing to tap named ~";
			// Each 'screen' is followed by 'tap ~', so the marker comes right after the dump and
			// splitting on it gives one chunk per screen.
			var output = run.Play(settings, commands.SelectMany(c => c == "screen" ? new[] { c, "tap ~" } : new[] { c }).ToArray());
			// Each chunk is cut to start at its first '[' (its first view line), which drops text
			// printed before the dump. A chunk with no '[' becomes empty and is dropped, so a
			// screen that was never printed because the game had already quit leaves no entry.
			return output.Split(end).Select(s => s.Substring(s.IndexOf('[') < 0 ? s.Length : s.IndexOf('['))).Where(s => s.Length > 0).ToArray();
		}

		// The views of one screen, top first.
		static string[] Views(string screen) =>
			screen.Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim().Trim('[', ']')).ToArray();

		/// <summary>
		/// Flattens the parts in order: a string[] is spread into its items, and any other part is
		/// cast to a single command string, so a part of another type throws.
		/// </summary>
		static string[] Commands(params object[] parts) =>
			parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

		[Fact]
		public void TheGameStartsOnTheSplashThenShowsTheHubWithTheLevelAndXp()
		{
			using (var run = new GameRun())
			{
				// Only lines starting with '[' count as views, so screens[1] lists the age gate
				// over the hub once the splash is gone, three seconds in.
				var screens = Screens(run, "wait 1", "screen", "wait 2", "screen");
				Assert.Equal(new[] { "SplashScreen" }, Views(screens[0]));
				Assert.Equal(new[] { "AgeGateScreen", "MainScreen", "ChapterSelectionScreen", "MainBackground" }, Views(screens[1]));
				// A new player is at level 1 with 100 XP to go; the three texts all show that one
				// figure.
				Assert.Contains("levelTxt: 1", screens[1]);
				Assert.Contains("textNextLevelXP: 100", screens[1]);
				Assert.Contains("textCollectMore: Collect 100 XP to reach the next level", screens[1]);
				// The log is the game's standard error, so an exception printed there during these
				// steps fails the test.
				Assert.DoesNotContain("Exception", run.Log);
			}
		}

		[Fact]
		public void TheStartupPopUpsComeOneAfterTheOtherInTheQueueOrder()
		{
			using (var run = new GameRun())
			{
				// Each valid answer closes one pop-up onto the next: the gate takes 1990, the gift
				// its close button, and the tutorial takes three pages before the quest pop-up of
				// screens[3].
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
				// The first session follows the tutorial's hand to team selection, picks three
				// heroes in this order and confirms; the second Play, on the same save folder,
				// sees what it left.
				run.Play(Commands(FirstPopUps, ToTeamScreen, "tap hitbox", "wait 2", "tap hitbox", "tap hitbox", "tap hitbox", "tap hitbox", "wait 2",
					"tap selectTeamButton", "wait 2", "tap Swamp Thing", "tap Batman", "tap Firestorm", "tap confirmButton", "wait 2"));
				var screens = Screens(run, Commands("wait 3", "screen", "tap closeButton", "wait 1", ToTeamScreen, "tap customizeHeroButton", "wait 2", "screen"));
				Assert.Equal("DailyGiftScreen", Views(screens[0])[0]);  // no age gate, no tutorial of the meter: both were seen
				// The team comes back in the order the heroes were tapped.
				Assert.Equal(new[] { "Swamp Thing", "Batman", "Firestorm" },
					screens[1].Split('\n').Where(l => l.Contains("heroText: ")).Select(l => l.Split(": ")[1].Trim()));
			}
		}

		[Fact]
		public void StoryModeShowsTheOpenChaptersAndOpensOneOnItsMissions()
		{
			using (var run = new GameRun())
			{
				// LexChapter is tapped while still locked and must do nothing, so the JokerChapter
				// tap after it is what opens the missions.
				var screens = Screens(run, Commands(FirstPopUps, "tap storyButton", "wait 1", "screen", "tap LexChapter", "tap JokerChapter", "wait 2", "screen"));
				Assert.Contains("title: Story Mode", screens[0]);
				Assert.Contains("> JokerChapter", screens[0]);  // only the first chapter is open to a new player
				Assert.DoesNotContain("> LexChapter", screens[0]);
				// The chapter's cinematic can still be on top after two seconds, so the check
				// takes the lowest view outside the hub's frame rather than the first.
				Assert.Equal("MissionSelectionScreen", Views(screens[1]).Last(v => v != "MainScreen" && v != "MainBackground"));
				Assert.Contains("villainName: The Joker", screens[1]);
				Assert.Contains("chapterName: Chaos in Gotham", screens[1]);
			}
		}

		[Fact]
		public void MissionSelectionShowsTheCardsLockedOnesLockedAndPlaysTheOpenOne()
		{
			using (var run = new GameRun())
			{
				// key Mouse0 skips the cinematic; Showdown is tapped while locked, so the
				// playButton tap that follows belongs to the open card.
				var screens = Screens(run, Commands(FirstPopUps, "tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "key Mouse0", "screen",
					"tap Showdown", "tap playButton", "wait 2", "screen", "tap backButton", "wait 1", "screen"));
				// Cutting at the first card's title keeps buttons shown before the cards out of
				// the count below.
				var cards = screens[0].Substring(screens[0].IndexOf("title: Rooftop Chase"));
				Assert.Matches("title: Rooftop Chase(.|\n)*> playButton(.|\n)*title: Showdown", cards);
				// Splitting gives one piece more than there are markers, so two pieces mean
				// exactly one playButton.
				Assert.Equal(1, cards.Split("> playButton").Length - 1);  // the locked boss card has none
				Assert.Contains("[TeamSelectionScreen]", screens[1]);
				Assert.Contains("[MissionSelectionScreen]", screens[2]);
				Assert.DoesNotContain("[TeamSelectionScreen]", screens[2]);
			}
		}

		[Fact]
		public void AChaptersCinematicPlaysOnceASessionAndAPressSkipsIt()
		{
			using (var run = new GameRun())
			{
				// After the press, the back button and a close on return to the hub, the same
				// chapter is opened again in the same process to check the cinematic stays away.
				var screens = Screens(run, Commands(FirstPopUps, "tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "screen", "key Mouse0", "screen",
					"tap backButton", "wait 3", "tap closeButton", "wait 1", "tap storyButton", "wait 1", "tap JokerChapter", "wait 2", "screen"));
				Assert.Equal("ChapterCinematic_Joker(Clone)", Views(screens[0])[0]);
				Assert.Contains("caption: The Joker has broken out of Arkham!", screens[0]);
				Assert.DoesNotContain("ChapterCinematic", screens[1]);
				Assert.Contains("[MissionSelectionScreen]", screens[2]);
				Assert.DoesNotContain("ChapterCinematic", screens[2]);
			}
		}

		[Fact]
		public void TeamSelectionTakesThreeUnlockedHeroesAndTheTeamIsShown()
		{
			using (var run = new GameRun())
			{
				// The first hitbox tap opens hero selection (screens[0]), and the next three pick
				// the tutorial's heroes, enabling confirm (screens[1]). Swamp Thing is then tapped
				// with the team full, and selectedHero3 empties the third slot (screens[2]). Swamp
				// Thing fills that slot and the locked Flash is not taken.
				var screens = Screens(run, Commands(FirstPopUps, ToTeamScreen, "tap hitbox", "wait 2", "screen", "tap hitbox", "tap hitbox", "tap hitbox", "screen",
					"tap Swamp Thing", "tap selectedHero3", "screen", "tap Swamp Thing", "tap Flash", "tap confirmButton", "wait 2",
					"tap customizeHeroButton", "wait 2", "screen"));
				Assert.Contains("[HeroSelectionScreen]", screens[0]);
				Assert.Matches("heroName: Flash\\s*\\n\\s*lockedText: Locked", screens[0]);
				Assert.DoesNotContain("> confirmButton", screens[0]);
				Assert.Contains("> confirmButton", screens[1]);  // the tutorial picked three
				Assert.DoesNotContain("> confirmButton", screens[2]);  // a fourth was not taken; one taken out
				// Swamp Thing sits third, in the slot selectedHero3 emptied.
				Assert.Equal(new[] { "Batman", "Wonder Woman", "Swamp Thing" },
					screens[3].Split('\n').Where(l => l.Contains("heroText: ")).Select(l => l.Split(": ")[1].Trim()));
			}
		}

		[Fact]
		public void HeroCustomizationShowsLocksAndKeepsTheEquippedCostume()
		{
			using (var run = new GameRun())
			{
				// Batman's costume tab tries the locked Batman Armored, then Swamp Thing Armored
				// is tapped and the screen left with back, so the next session shows which costume
				// was kept.
				var screens = Screens(run, Commands(FirstPopUps, "tap heroesButton", "wait 2", "screen", "tap Flash", "screen",
					"tap Batman", "tap costumeTab", "tap Batman Armored", "screen", "tap Swamp Thing", "tap Swamp Thing Armored", "tap backButton", "wait 2"));
				Assert.Matches("name: Batarang\\s*\\n\\s*equippedText: Equipped", screens[0]);
				Assert.Contains("txtLocked: You need to reach level 2 to unlock this ability", screens[0]);
				Assert.Contains("unlockText: Collect 5 more emblems to unlock", screens[1]);
				// The locked costume stays unequipped, and the classic one keeps its Equipped
				// mark.
				Assert.Matches("name: Classic Batman\\s*\\n\\s*equippedText: Equipped(.|\\n)*name: Batman Armored\\s*\\n\\s*lockedContainer", screens[2]);
				// A new process on the same save: the gift is closed and Swamp Thing's costume tab
				// is opened again.
				var next = Screens(run, Commands("wait 3", "tap closeButton", "wait 1", "tap heroesButton", "wait 2", "tap Swamp Thing", "tap costumeTab", "screen"));
				Assert.Matches("name: Swamp Thing Armored\\s*\\n\\s*equippedText: Equipped", next[0]);
			}
		}

		[Fact]
		public void TheHubsTabsHeaderAndBackKeyLeadWhereTheySay()
		{
			using (var run = new GameRun())
			{
				// Escape on the hub raises the leaving alert and cancel dismisses it; btnMissions
				// is the open tab. Near the end, Escape closes the settings, and a second Escape
				// on the hub brings the alert back; confirming it quits before the eighth screen
				// command runs.
				var screens = Screens(run, Commands(FirstPopUps, "key Escape", "wait 1", "screen", "tap cancelButton",
					"tap btnMissions", "wait 1", "screen", "tap btnBios", "wait 3", "screen",
					"tap btnMissions", "wait 3", "tap closeButton", "wait 1", "tap storyButton", "screen", "tap backButton", "screen",
					"tap settingsButton", "wait 2", "tap backButton", "wait 2", "tap shopButton", "wait 2", "key Escape", "wait 2", "screen",
					"tap closeButton", "wait 1", "tap closeButton", "wait 1",
					"tap settingsButton", "wait 2", "screen", "key Escape", "wait 1", "tap closeButton", "wait 1", "key Escape", "wait 1", "tap confirmButton", "screen"));
				Assert.Equal("GenericAlertScreen", Views(screens[0])[0]);
				Assert.Contains("displayedTitle: Leaving the game", screens[0]);
				Assert.Equal(new[] { "MainScreen", "ChapterSelectionScreen", "MainBackground" }, Views(screens[1]));  // the open tab again: nothing
				Assert.Equal(new[] { "MainScreen", "BiosScreen", "MainBackground" }, Views(screens[2]));
				Assert.Contains("title: Bios", screens[2]);
				Assert.Contains("title: Story Mode", screens[3]);
				Assert.Contains("title: Main Menu", screens[4]);
				Assert.DoesNotContain("> backButton", screens[4]);
				Assert.DoesNotContain("StoreScreen", Views(screens[5]));  // settings left by its button: the key still closes the store
				// Another view is above the settings screen here, so it is the second view from
				// the top.
				Assert.Equal("SettingScreen", Views(screens[6])[1]);
				Assert.Equal(7, screens.Length);  // confirming the quit ended the game
				Assert.EndsWith("Application.Quit\nSwrve user properties {level=1}\n", run.Log);  // the game told it quits
			}
		}

		[Fact]
		public void TeamPreparationTogglesBoostersSendsAnEmptyOneToTheStoreAndStarts()
		{
			using (var run = new GameRun())
			{
				// A player past the first chapter, its tutorials seen: the daily tryout and gift closed, the second chapter's mission.
				SaveProfile(run, "completed", "open", "locked", "locked");
				// The seed fixes the random numbers. The first shieldBooster tap selects it and
				// shows its explanation, tapToContinue closes that, and the second tap deselects
				// it. doubleJumpBooster, with none owned, opens the store; backButton leaves it
				// before the start.
				var screens = Screens(run, Seeded, "wait 3", "tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap storyButton", "wait 1", "tap DarkseidChapter",
					"wait 3", "tap playButton", "wait 3", "tap shieldBooster", "wait 2", "screen", "tap tapToContinue", "tap shieldBooster", "screen",
					"tap doubleJumpBooster", "wait 1", "screen", "tap backButton", "wait 1", "tap startButton", "wait 3", "screen");
				Assert.Contains("desc: The shield protects you from one hit.", screens[0]);  // its first selection explains it
				Assert.Contains("chapterText: Metropolis Heist\n  missionText: Token Sweep\n", screens[0]);
				// Selected, the shield shows On and a total of 2, which this save gets without any
				// booster counts in it.
				Assert.Matches("> shieldBooster\\s*\\n\\s*state: On\\s*\\n\\s*total: 2", screens[0]);
				Assert.Matches("> shieldBooster\\s*\\n\\s*state: Off", screens[1]);
				// A booster with none owned shows '+' as its total.
				Assert.Matches("> doubleJumpBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: \\+", screens[1]);
				Assert.Equal("StoreScreen", Views(screens[2])[0]);  // none left: the store opens
				Assert.DoesNotContain("[TeamSelectionScreen]", screens[3]);
				Assert.Contains("HudScreen]", screens[3]);
				Assert.DoesNotContain("Exception", run.Log);
			}
		}

		[Fact]
		public void TheEndlessPanelCyclesItsMissionsAndStartsOneToTeamSelection()
		{
			using (var run = new GameRun())
			{
				var screens = Screens(run, Commands(FirstPopUps, "tap endlessButton", "wait 1", "screen", "tap JokerChapter", "tap nextMission", "screen",
					"tap previousMission", "tap previousMission", "screen", "tap startEndless", "wait 3", "screen"));
				Assert.Contains("title: Endless Mode", screens[0]);
				Assert.Contains("titleText: Token Rush", screens[0]);
				Assert.Contains("highscoreText: 0", screens[0]);
				Assert.Equal(4, screens[0].Split("medal: Not won").Length - 1);
				Assert.Contains("titleText: Long Run", screens[1]);  // the story's chapters are not on this panel
				Assert.Contains("titleText: Sky Hoops", screens[2]);  // before the first is the last
				Assert.Contains("[TeamSelectionScreen]", screens[3]);
				Assert.DoesNotContain("[ChapterSelectionScreen]", screens[3]);
			}
		}

		// A returning player's save: each chapter (in the order of the data) completed, open or locked, the missions of an
		// open one locked but the first, the tutorials seen.
		static void SaveProfile(GameRun run, params string[] chapters)
		{
			// Chapter files are taken in name order and paired with the states by Zip, which stops
			// at the shorter list. Files beyond the given states are not saved, and states beyond
			// the last file are ignored.
			var files = System.IO.Directory.GetFiles(System.IO.Path.Combine(UnityEngine.Resources.Root, "Chapters"), "Chapter0*.json").OrderBy(f => f);
			// Each entry reads the file's components[0] for its ID and its missions' IDs. A
			// completed chapter's missions get one attempt and are completed, and a locked
			// chapter's missions are all locked. An open chapter keeps only index 0 unlocked:
			// "completed", "open", "locked", "locked" gives chapter 1 won, chapter 2 playable at
			// its first mission, and chapters 3 and 4 shut.
			var saved = files.Zip(chapters, (f, state) => (info: System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(f))["components"][0], state))
				.Select(c => new { ID = (string)c.info["ID"], IsComplete = c.state == "completed", IsLocked = c.state == "locked",
					missions = c.info["missions"].AsArray().Select((m, i) => new { ID = (string)m["ID"], Attemps = c.state == "completed" ? 1 : 0,
						IsCompleted = c.state == "completed", IsLocked = c.state == "locked" || (c.state == "open" && i > 0) }) });
			// The flags mark the age gate, the first team selection and the tutorials as done. The
			// written file replaces any save already in the run's folder.
			System.IO.File.WriteAllText(System.IO.Path.Combine(run.DataPath, "Profile_Default.json"), System.Text.Json.JsonSerializer.Serialize(new
				{ userMissions = saved, AgeGatePassed = true, isFirstTeamSelection = false, justiceOnboardingShown = true,
				  isHubTutoShowed = true, isEquipFuryTutoShowed = true }));
		}

		[Fact]
		public void WithNoChapterLeftToOpenTheStoryGivesAGeneratedOne()
		{
			using (var run = new GameRun())
			{
				SaveProfile(run, "completed", "completed", "completed", "completed");
				// With all four chapters completed, the story still shows exactly one open
				// chapter. Tapping it opens a chapter named Crime Wave whose first mission is
				// playable, with missions up to Mission 6.
				var screens = Screens(run, Seeded, "wait 3", "tap closeButton", "wait 1", "tap storyButton", "wait 1", "screen", "tap DarkseidChapter", "wait 3", "screen");
				Assert.Single(screens[0].Split('\n'), l => l.EndsWith("Chapter") && l.Contains("> "));
				Assert.Contains("chapterName: Crime Wave", screens[1]);
				Assert.Matches("title: Mission 1(.|\\n)*> playButton(.|\\n)*title: Mission 6", screens[1]);
			}
		}

		[Fact]
		public void ABoosterTakenIntoARunIsUsedUpAndTheCountsAreKept()
		{
			using (var run = new GameRun())
			{
				// The shield's explanation is dismissed before the start; key F ends the run
				// failed, and changeTeamButton returns to the team screen.
				var screens = Screens(run, Commands(FirstPopUps, ToTeamScreen, "tap shieldBooster", "wait 2", "tap tapToContinue", "tap startButton", "wait 10",
					"key F", "wait 8", "tap changeTeamButton", "wait 5", "screen"));
				// The same counts are read after a restart on the same save, so the spent shield
				// stays spent.
				var next = Screens(run, Commands("wait 3", "tap closeButton", "wait 1", ToTeamScreen, "screen"));
				foreach (var screen in new[] { screens[0], next[0] })
				{
					Assert.Matches("> shieldBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: 1", screen);  // one of two used by the failed run
					Assert.Matches("> furyBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: 2", screen);
					Assert.Matches("> doubleJumpBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: \\+", screen);
				}
			}
		}

		// A program started afresh in this process: the billing plugin's static callbacks keep no listener of a program
		// run in it before (whose store would answer too).
		static void ForgetBillingListeners()
		{
			// Clears every static non-public field whose type is a delegate, which includes the
			// backing fields of static events, so callbacks reach no earlier boot.
			foreach (var field in typeof(Prime31.GoogleIABManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if (typeof(System.Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
		}

		// The store's top item, 10 Justice Packs, paid through the billing stand-in's test switch (set in this process,
		// with the game run in it): each pack is a blind bag holding a shield or a double jump, opened into the inventory.
		// The program started again on the same save shows the counts.
		[Fact]
		public void BoostersFromTheBlindBagsOfPaidPacksFillTheInventoryAndAreKeptAfterARestart()
		{
			using (var run = new GameRun())
			{
				// This test changes the engine's shared state in this process; the roots are kept
				// here and put back in finally. Parallel runs are off for the assembly, so no
				// other test runs meanwhile.
				var roots = Player.ScreenRoots;
				Player.Restart();
				Application.persistentDataPath = run.DataPath;
				Debug.Output = TextWriter.Null;
				ForgetBillingListeners();
				int shields, jumps;
				try
				{
					// The game boots inside this process, so Player.Execute drives it directly and
					// writes each printed screen into shown.
					IXSARIA.Program.Boot();
					var shown = new StringWriter();
					foreach (var command in Commands(FirstPopUps, "tap shopButton", "wait 1", "tap StoreItem(Clone)", "tap buyButton", "wait 1", "screen"))
						Player.Execute(command, shown);
					var words = "zero one two three four five six seven eight nine".Split(' ');
					// The words after the colon of the last sequenceText line each become a tap on
					// their index in words, so "four two" gives "tap 4", then "tap 2", before
					// confirmButton.
					var gate = shown.ToString().Split('\n').Last(l => l.Contains("sequenceText:")).Split(':')[1].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
					// The switch is set just before the confirm, so the purchase that the gate
					// lets through is paid.
					Prime31.GoogleIAB.TestPayNextPurchase = true;
					foreach (var command in gate.Select(w => "tap " + System.Array.IndexOf(words, w)).Append("tap confirmButton").Append("wait 1"))
						Player.Execute(command, shown);
					// Taps until no BlindBag is open, at most 200 times, so a bag that never
					// closes ends the loop instead of hanging the test.
					for (int i = 0; i < 200 && UIManager.GetInstance<BlindBag>() != null; i++)
						Player.Execute("tap tapButton", TextWriter.Null);
					// The counts are read in-process, before finally restarts the engine.
					var boosters = Manager<BoosterInventoryManager>.Instance;
					(shields, jumps) = (boosters.GetTotalBoosterType(BoostersType.SHIELD), boosters.GetTotalBoosterType(BoostersType.DOUBLE_JUMP));
				}
				finally
				{
					// Undoing in finally means a failure above cannot leave the pay switch on, old
					// listeners attached or the output silenced for later tests.
					Prime31.GoogleIAB.TestPayNextPurchase = false;
					Player.Restart();
					ForgetBillingListeners();
					Player.ScreenRoots = roots;
					Debug.Output = System.Console.Error;
				}
				Assert.Equal(2 + 10, shields + jumps);  // the two shields a new player has, and one booster a bag
				// A separate process on the same save reads the counts back. A zero double-jump
				// count shows as '+', so the pattern switches to that.
				var next = Screens(run, Commands("wait 3", "tap closeButton", "wait 1", ToTeamScreen, "screen"));
				Assert.Matches("> shieldBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: " + shields + "\\n", next[0]);
				Assert.Matches("> doubleJumpBooster\\s*\\n\\s*state: Off\\s*\\n\\s*total: " + (jumps > 0 ? jumps.ToString() : "\\+") + "\\n", next[0]);
			}
		}
	}
}
