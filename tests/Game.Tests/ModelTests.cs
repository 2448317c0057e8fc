/*
 * Checks the model's rules in-process, without starting the game: missions, and the justice meter
 * with its gates and reward. xUnit creates a new instance for each test, whose constructor
 * restarts the engine and points the persistent data path at a fresh GameRun folder. Dispose
 * restarts again and deletes that folder.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules of the game's model (missions, the justice meter), in-process, each on a clean engine and a fresh save folder.
	/// </summary>
	public class ModelTests : IDisposable
	{
		readonly GameRun run = new GameRun();

		public ModelTests()
		{
			Player.Restart();
			Application.persistentDataPath = run.DataPath;
		}

		public void Dispose()
		{
			Player.Restart();
			run.Dispose();
		}

		[Fact]
		public void CollectMissionClearsWhenTheAmountIsReachedAndFailsAtTheEndOfTheTrackShortOfIt()
		{
			var mission = ScriptableObject.CreateInstance<Mission>();
			mission.Mission_Type = Mission.MissionType.Collect;
			mission.AmounToCollect = 3;
			mission.DistanceToTravel = 600;
			int cleared = 0, failed = 0;
			mission.OnMissionComplete += () => cleared++;
			mission.OnMissionFailed += () => failed++;

			// ResetMission clears the counts but keeps the handlers, so cleared and failed add up
			// over both rounds. In this round the third item clears the mission, and reaching 600
			// afterwards fails nothing.
			mission.ResetMission();
			mission.AmountCollected += 2;
			mission.DistanceTraveled = 300;
			Assert.Equal(0, cleared);
			mission.AmountCollected += 1;
			Assert.Equal(1, cleared);
			mission.DistanceTraveled = 600;
			Assert.Equal((1, 0), (cleared, failed));

			// In this round the track ends at 2 of 3, which fails the mission, and the later third
			// item clears nothing.
			mission.ResetMission();
			mission.AmountCollected += 2;
			mission.DistanceTraveled = 600;
			mission.AmountCollected += 1;
			Assert.Equal((1, 1), (cleared, failed));
		}

		[Fact]
		public void WonMissionRaisesJusticeAndTheGateRewardIsGivenOnceEvenAfterARestart()
		{
			var gates = new List<JusticeGate>();
			foreach (var level in new[] { 0.3f, 0.6f })
			{
				var gate = ScriptableObject.CreateInstance<JusticeGate>();
				gate.minJusticeLevel = level;
				gate.reward = ScriptableObject.CreateInstance<JusticeReward>();
				gates.Add(gate);
			}
			var challenge = ScriptableObject.CreateInstance<JusticeChallenge>();
			challenge.defaultJusticeLevel = 0.7f;
			challenge.duration = 72f;
			challenge.gates = gates;
			challenge.crimeIncreasers = new List<CrimeIncreaser>();
			var config = ScriptableObject.CreateInstance<JusticeConfig>();
			config.missionJusticeIncreaseValue = 0.1f;
			config.crimeIncreaseRate = 1f;

			var villains = NewVillainManager();
			float shown = -1f;
			villains.OnJusticeMeterUpdated += (sender, level) => shown = level;
			villains.IncreaseJustice(false, 0f);
			// The 0.7 default plus the 0.1 mission increase gives 0.8, and at that level the
			// active gate is the 0.6 one.
			Assert.Equal(0.8f, villains.JusticeData.currentLevel, 3);
			Assert.Equal(villains.JusticeData.currentLevel, shown);
			Assert.Same(gates[1], villains.JusticeData.challengeData.ActiveGate);

			int awarded = 0;
			villains.OnJusticeRewardAwarded += () => awarded++;
			villains.GiveJusticeReward();
			villains.GiveJusticeReward();
			Assert.Equal(1, awarded);

			// After a restart, a new manager on the same save loads the 0.8 level and its gate,
			// and the reward already given is not given again.
			Player.Restart();
			villains = NewVillainManager();
			villains.OnJusticeRewardAwarded += () => awarded++;
			Assert.Equal(0.8f, villains.JusticeData.currentLevel, 3);
			Assert.Same(gates[1], villains.JusticeData.challengeData.ActiveGate);
			villains.GiveJusticeReward();
			Assert.Equal(1, awarded);

			VillainManager NewVillainManager()
			{
				var manager = new GameObject("Villains").AddComponent<VillainManager>();
				FrameworkTests.Set(manager, "justiceChallenges", new List<JusticeChallenge> { challenge });
				manager.justiceConfig = config;
				Preference.Load("Default");
				return manager;
			}
		}
	}
}
