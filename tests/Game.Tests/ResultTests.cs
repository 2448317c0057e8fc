using System.Collections.Generic;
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
				var costume = flash.Costumes[flash.Costumes.Count - 1];

				Assert.True(user.CanUnlockHero(flash));
				user.AddEmblem(flash.heroName, costume.RequiredEmblems - 1);
				Assert.Null(unlocked);
				Assert.True(costume.IsLocked);
				user.AddEmblem(flash.heroName, 1);
				Assert.Same(flash, unlocked);
				Assert.False(costume.IsLocked);
				Assert.False(user.CanUnlockHero(flash));
				Player.Restart();
			}
		}
	}
}
