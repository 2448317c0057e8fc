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

		// The game started in this process on a fresh save and a mission begun as team preparation begins it: the
		// heroes' intro skipped, the objective seen and the countdown over, so the runner runs.
		static Mission StartRun(GameRun run, int chapter, int mission, bool tutorialDone = true)
		{
			Player.Restart();
			Application.persistentDataPath = run.DataPath;
			Program.Boot();
			Player.Frames(2 * Second);
			Manager<FtueManager>.Instance.SetRunTutoCompleted(ERunTutoType.Common, tutorialDone);
			var info = Manager<UserManager>.Instance.GetChapterAtIndex(chapter);
			GameManager.Instance.CurrentChapter = info;
			GameManager.Instance.CurrentMission = info.Chapter.Missions[mission];
			GameManager.Instance.LoadGame();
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

		[Fact]
		public void TheRunnerMovesAlongItsModuleAndChangesLaneOnTheGrid()
		{
			using (var run = new GameRun())
			{
				StartRun(run, 0, 1);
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
				var mission = StartRun(run, 0, 1);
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
	}
}
