/*
 * Tests that drive the game with text commands (wait, type, tap, key, screen) and check the text
 * Play or Execute returns and the captured log. Most tests run the game through a disposable
 * GameRun. The paid-purchase test instead boots the program in this process, points
 * persistentDataPath and Debug.Output at fresh targets, and restores the player and outputs in its
 * finally block. The shared ToBuyPanel steps and the Answer helper let one run's gate dump be
 * answered in another run with the same seed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework;
using Framework.UI;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The store, its parental gate, the settings and the system keys, played from the start as a new user.
	/// </summary>
	public class StoreTests
	{
		// Past the age gate, into the store from the header, onto the buy panel of the top item (10 Justice Packs).
		static readonly string[] ToBuyPanel = { "wait 3", "type yearOfBirth 1990", "tap confirmButton", "tap shopButton", "wait 1", "tap StoreItem(Clone)", "tap buyButton", "wait 1" };

		// A repeatable run: the random numbers (the gate's) from this seed.
		static readonly Dictionary<string, string> Seeded = new Dictionary<string, string> { ["GAME_SEED"] = "12345" };

		/// <summary>
		/// A word's index is its digit, so Array.IndexOf turns "seven" into 7.
		/// </summary>
		static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

		// The gate's four numbers, read from its words on the screen (shift 1 gives a wrong answer).
		static IEnumerable<string> Answer(string screen, int shift = 0)
		{
			// Uses the last sequenceText line in the dump and the text after its first colon. For
			// example, "sequenceText: three one four one" gives "tap 3", "tap 1", "tap 4", "tap
			// 1". With shift 1, "nine" wraps to (9 + 1) % 10 = 0.
			string words = screen.Split('\n').Last(l => l.Contains("sequenceText:")).Split(':')[1];
			return words.Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Select(w => "tap " + (Array.IndexOf(Words, w) + shift) % 10);
		}

		[Fact]
		public void TheStoreListsBothShelvesAndAnUnpaidPurchaseShowsTheErrorAndGivesNothing()
		{
			// This first run only reads the prices and the gate words. GAME_SEED makes the second
			// run show the same gate, so the words read here answer it.
			string gate;
			using (var first = new GameRun())
				gate = first.Play(Seeded, ToBuyPanel.Append("screen").ToArray());
			Assert.Contains("txtTitle: 5 Revives", gate);
			Assert.Contains("txtPrice: $0.99", gate);
			Assert.Contains("txtTitle: 10 Justice Packs", gate);
			Assert.Contains("txtPrice: $4.99", gate);

			using (var run = new GameRun())
			{
				string screen = run.Play(Seeded, ToBuyPanel.Concat(Answer(gate)).Concat(new[] { "tap confirmButton", "wait 1", "screen" }).ToArray());
				Assert.Contains("purchase of justice_packs_10 not paid", run.Log);
				Assert.Contains("displayedTitle: Error", screen);
				Assert.DoesNotContain("[BlindBag]", screen);
			}
		}

		[Fact]
		public void OfflineTheStoreShowsTheNetworkAlert()
		{
			using (var run = new GameRun())
			{
				// Take(5) stops right after the store opens, before any item is tapped.
				string screen = run.Play(new Dictionary<string, string> { ["GAME_OFFLINE"] = "1" }, ToBuyPanel.Take(5).Append("screen").ToArray());
				Assert.Contains("displayedTitle: No connection", screen);
			}
		}

		// The one purchase made to pay: the test's own switch, set in this process, with the game run in it.
		[Fact]
		public void AWrongGateNumberBuysNothingThenAPaidPurchaseAwardsTheRevivesAndConsumesThem()
		{
			var log = new StringWriter();
			// Kept so the finally block can put it back after Restart.
			var screenRoots = Player.ScreenRoots;
			Player.Restart();
			// A new folder per run, named by a 32-digit hex Guid, so no saved data carries in from
			// other runs.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Debug.Output = log;
			try
			{
				Program.Boot();
				// Feeds each command to Player.Execute and returns everything it wrote as one
				// string.
				Func<IEnumerable<string>, string> play = commands =>
				{
					var screen = new StringWriter();
					foreach (string command in commands) Player.Execute(command, screen);
					return screen.ToString();
				};
				play(ToBuyPanel.Take(5));
				var revives = Manager<BoosterInventoryManager>.Instance;
				// ToBuyPanel taps the first item clone, so the Revives item is found by its text
				// instead and clicked directly.
				var item = UnityEngine.Object.FindObjectsOfType<VisualStoreItem>()
					.First(i => i.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "5 Revives"));
				item.GetComponent<UButton>().OnPointerClick(null);

				string gate = play(new[] { "tap buyButton", "wait 1", "screen" });
				// Every digit is one off, so the gate should fail and nothing should be bought.
				play(Answer(gate, 1).Append("tap confirmButton").Append("wait 1"));
				Assert.DoesNotContain("Purchase PRODUCT", log.ToString());
				Assert.Equal(0, revives.GetTotalBoosterType(BoostersType.REVIVES));

				gate = play(new[] { "tap buyButton", "wait 1", "screen" });
				// Set only after the failed attempt, so just this purchase is paid. The finally
				// block clears it.
				Prime31.GoogleIAB.TestPayNextPurchase = true;
				string screen = play(Answer(gate).Concat(new[] { "tap confirmButton", "wait 1", "screen" }));
				Assert.Equal(5, revives.GetTotalBoosterType(BoostersType.REVIVES));
				Assert.Contains("GoogleIAB: consumed revives_5", log.ToString());
				Assert.Contains("displayedTitle: Completed", screen);
			}
			finally
			{
				Prime31.GoogleIAB.TestPayNextPurchase = false;
				// Restarting here leaves no booted game state for later tests.
				Player.Restart();
				Player.ScreenRoots = screenRoots;
				Debug.Output = Console.Error;
			}
		}

		[Fact]
		public void SettingsKeepTheMutedMusicAndOpenALinkOnlyAfterItsConfirm()
		{
			using (var run = new GameRun())
			{
				run.Play("wait 3", "type yearOfBirth 1990", "tap confirmButton", "tap settingsButton", "wait 1", "tap btnMusic", "tap btnPrivacy", "wait 1", "tap cancelButton");
				Assert.DoesNotContain("Application.OpenURL", run.Log);

				// This call leaves out the year-of-birth steps, and its dump should still show the
				// music muted by the first call.
				string screen = run.Play("wait 3", "tap settingsButton", "wait 1", "screen", "tap btnPrivacy", "wait 1", "tap confirmButton");
				Assert.Contains("musicOff: Off", screen);
				Assert.Contains("soundOn: On", screen);
				Assert.Contains("txtBuildRevision: Version: 1.0.1", screen);
				Assert.Contains("Application.OpenURL: http", run.Log);
			}
		}

		[Fact]
		public void TheSettingsShowTheCreditsAndTheLocalesAndFrenchChosenThereIsKeptAfterARestart()
		{
			using (var run = new GameRun())
			{
				string screen = run.Play("wait 3", "type yearOfBirth 1990", "tap confirmButton", "tap settingsButton", "wait 1",
					"tap btnCredits", "wait 1", "screen", "key Escape", "wait 1", "screen", "tap btnLanguage", "wait 1", "screen", "tap Français", "wait 1", "screen",
					"key Escape", "wait 3", "screen");
				Assert.Contains("txtCredits: Credits", screen);
				// The back key closes the credits and French the locales, each back on the settings; the back key then leaves them.
				Assert.Equal(1, Screens.Count(screen, "txtCredits: Credits"));
				Assert.Equal(1, Screens.Count(screen, "label: English"));
				Assert.Equal(4, Screens.Count(screen, "[SettingScreen]"));
				Assert.Contains("label: English", screen);
				Assert.Contains("label: Français", screen);

				screen = run.Play("wait 3", "screen", "tap settingsButton", "wait 1", "tap btnPrivacy", "wait 1", "screen");
				// Both titles are expected in French, from the locale chosen in the first call.
				Assert.Contains("title: Menu principal", screen);
				Assert.Contains("displayedTitle: Quitter le jeu", screen);
			}
		}

		[Fact]
		public void TheAlertsCloseOnConfirmAndCancelAndRateAppOpensTheStoreOnlyOnConfirm()
		{
			using (var run = new GameRun())
			{
				string screen = run.Play("wait 3", "type yearOfBirth 1990", "tap confirmButton", "tap settingsButton", "wait 1",
					"tap btnRateApp", "wait 1", "tap cancelButton", "wait 1", "screen",
					"tap btnTerms", "wait 1", "tap confirmButton", "wait 1", "screen",
					"tap btnRateApp", "wait 1", "tap confirmButton", "wait 1", "screen");
				Assert.DoesNotContain("[RateAppScreen]", screen);
				Assert.DoesNotContain("[GenericAlertScreen]", screen);
				// Splitting on the marker gives one more piece than it has occurrences, so 2 links
				// were opened. The rate-app cancel added none.
				Assert.Equal(2, run.Log.Split("Application.OpenURL").Length - 1);
				Assert.Contains("Application.OpenURL: market://", run.Log);
			}
		}
	}
}
