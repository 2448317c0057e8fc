/*
 * Runs one gameplay session of the runner: StartGame builds the run (runner, camera, skybox, team,
 * level generator sections, goal), and each later section is added by SpawnSection when the runner
 * reports a finished module. Mission, chapter and team are set from outside before StartGame;
 * setting CurrentMission hooks the mission's complete and failed events, which are re-raised as
 * this manager's own events. Objects spawned for the run go into the static AllObjects list so
 * DestroyAllObjects can remove them in one pass. StopGame removes the per-run hero subscriptions
 * and revives and resets the team.
 */
using System.Collections;
using System.Collections.Generic;

using Framework;
using Framework.Core;
using Framework.UI;

using IXSARIA;
using System;

namespace GridBasedRunner
{
	public class RunnerGameManager : Manager<RunnerGameManager>
	{
		public event GenericEventHandler OnCurrentMissionComplete;
		public event GenericEventHandler OnCurrentMissionFailed;
		public event GenericEventHandler OnEndModules;
		public event ObjectEventHandler OnRunnerGpiDestroyed;
		public event ObjectEventHandler OnRunnerGpiUsed;
		public event GenericEventHandler OnStartGame;
		public event GenericEventHandler TeamChanged;

		/// <summary>
		/// Shared across instances; filled by StartGame, SetGamePlayCamera, AddSkyBox and
		/// AddGoalPrefab, and emptied by DestroyAllObjects or at the start of the next run.
		/// </summary>
		public static List<UnityEngine.GameObject> AllObjects = new List<UnityEngine.GameObject>();

		public bool displayDebug = false;

		/// <summary>
		/// Looks up the scene object named "GameManager" on every access instead of caching it; if
		/// no such object exists, GetComponent is called on null and throws.
		/// </summary>
		public static RunnerGameManager Instance
		{
			get
			{
				UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("GameManager");
				RunnerGameManager gameManager = gameObject.GetComponent<RunnerGameManager>();
				return gameManager;
			}
		}
		
		public int AbilityUseCount { get { return abilityUseCount; } }
		public int BlindBags = 0;
		public GameObjectRef BossFightPrefab; 
		public UnityEngine.GameObject BossFightInstance;
		public OverridableCamera Cam;

		public CameraFollow CameraFollow;
		public ChapterGeneralInfo currentChapter;
		public EndlessMissionData endlessMissionData;

		public EndlessMissionData CurrentEndlessMissionData
		{
			get
			{
				return endlessMissionData;
			}
			set
			{
				endlessMissionData = value;
			}
		}

		public ChapterGeneralInfo CurrentChapter
		{
			get
			{
				return currentChapter;
			}
			set
			{
				currentChapter = value;
			}
		}

		public Mission currentMission;
		public MissionProgressionData currentMissionData;

		/// <summary>
		/// Setting the mission goes through OnSetMission so its events are wired to this manager;
		/// writing the currentMission field directly skips that wiring.
		/// </summary>
		public Mission CurrentMission
		{
			get
			{
				return currentMission;
			}
			set
			{
				currentMission = value;
				OnSetMission();
			}
		}

		public UnityEngine.GameObject EndMissionTokenFx;
		/// <summary>
		/// Returns the first living hero in array order, or null when all are dead; CharacterDied
		/// uses it to pick the next hero to activate.
		/// </summary>
		public Hero FirstAvalaibleHeroInTeam { get { for (int i = 0; i < Team.Length; i++) if (Team[i].IsAlive) return Team[i]; return null; } }
		public UnityEngine.GameObject FinishLinePrefab;
		public float gameTimeScale = 1;
		public bool IsPaused = false;
		/// <summary>
		/// True if at least one hero in Team is alive; false for an empty array.
		/// </summary>
		public bool IsTeamAlive { get { for (int i = 0; i < Team.Length; i++) if (Team[i].IsAlive) return true; return false; } }
		protected UnityEngine.GameObject FinishLineGo;
        public UnityEngine.GameObject NoFinishLinePrefab;
		protected int nbMissionWithoutEmblem = 0;
		public UnityEngine.GameObject InGameCameraPrefab;
		[UnityEngine.HideInInspector]
		public GenericEventHandler OnPlayerDie;
		[UnityEngine.HideInInspector]
		public GenericEventHandler OnPlayerLose;
		[UnityEngine.HideInInspector]
		public GenericEventHandler OnPlayerRecover;
		[UnityEngine.HideInInspector]
		public GenericEventHandler OnStartLevel;

		public UnityEngine.Material PostFXMat;
		public int PowerUseCount { get { return powerUseCount; } }

		public int ReviveUseCount { get { return reviveUseCount; } }

		public static Runner Runner { get { return Runner.Instance; } }

		public int TotalMissionTried = 0;
		public bool UseGodMode = false;
		private int abilityUseCount = 0;
		private int powerUseCount = 0;


		private int reviveUseCount = 0;

		[UnityEngine.SerializeField]
		private Hero[] team = new Hero[3];

		/// <summary>
		/// Only the setter raises TeamChanged; changing elements of the returned array does not.
		/// </summary>
		public Hero[] Team
		{
			get
			{
				return team;
			}
			set
			{
				team = value;
				if (TeamChanged != null) TeamChanged();
			}
		}

		/// <summary>
		/// Entries that Unity has already destroyed compare equal to null and are skipped; the list
		/// is cleared afterwards so the next run starts empty.
		/// </summary>
		public static void DestroyAllObjects()
		{
			for (int i = 0; i < AllObjects.Count; i++)
			{
				if (AllObjects[i] != null)
				{
					UnityEngine.Object.Destroy(AllObjects[i].gameObject);
				}
			}
			AllObjects.Clear();
		}

		public void AbilityUsed()
		{
			abilityUseCount++;
		}

		/// <summary>
		/// The event is raised only while a runner exists, it is running and someone in the team is
		/// alive, so hits after the team dies or outside a run are dropped.
		/// </summary>
		public void GpiDestroyed(RunnerGPI gpi)
		{
			if(Runner.Instance == null)
			{
				return;
			}
			if (!IsTeamAlive || !Runner.Instance.IsRunning)
			{
				return;
			}

			if (OnRunnerGpiDestroyed != null)
				OnRunnerGpiDestroyed(this, gpi);
		}

		public void GpiUsed(RunnerGPI gpi)
		{
			if (OnRunnerGpiUsed != null)
				OnRunnerGpiUsed(this, gpi);
		}

		public virtual void MissionComplete()
		{
			if (OnCurrentMissionComplete != null)
				OnCurrentMissionComplete();
		}

		public virtual void MissionFailed()
		{
			if (OnCurrentMissionFailed != null)
				OnCurrentMissionFailed();
		}

		public void PowerUsed()
		{
			powerUseCount++;
		}

		public void ResetSkillsTeam()
		{

			for (int i = 0; i < Team.Length; i++)
			{
				Team[i].ResetSkills();
			}
		}

		/// <summary>
		/// Acts only when the whole team is dead; it revives the runner's current hero rather than
		/// a Team entry, and restarts the Lobo chase if it is active.
		/// </summary>
		public void ReviveLastCharacter()
		{
			if (IsTeamAlive)
				return;

			Runner.Instance.CurrentHero.Revive();

			if (Lobo.Instance != null && Lobo.Instance.IsActive)
			{
				Lobo.Instance.ResumeChase();
			}
		}

		public virtual void ReviveTeam()
		{
			for (int i = 0; i < Team.Length; i++)
			{
				Team[i].IsAlive = true;
			}
		}

		public void ReviveUsed()
		{
			reviveUseCount++;
		}

		public virtual void StartGame()
		{
			StartCoroutine(StartGame_routine());
		}

		/// <summary>
		/// Order matters: the runner must exist before its module event is hooked and before the
		/// camera and skybox read its transform, and the coroutine waits for the level generator
		/// setup before LevGen.Modules[0] is read and the goal is placed.
		/// </summary>
		protected virtual IEnumerator StartGame_routine()
		{
			TotalMissionTried++;

			// destroy all objs from previous level ?
			AllObjects.Clear();

			AmbienceManager.SetAmbience(CurrentChapter.Chapter.Ambiance);

			Runner.Instanciate();
			Runner.Instance.OnModuleFinished += SpawnSection;
			
			Runner.Instance.HaveShield = false;
			
			SetGamePlayCamera();

			AddSkyBox();
			
			InitTeamForGamePlay();
						
			CurrentMission.ResetMission();

			// add the number of attemps for this mission on the save data
			for(int i = 0; i < IXSARIA.GameManager.Instance.currentChapter.missions.Length; i++)
			{
				// IDs are compared as text against the mission Id; only the first match is
				// incremented, and no match leaves every count unchanged.
				if(IXSARIA.GameManager.Instance.currentChapter.missions[i].ID == CurrentMission.Id.ToString())
				{
					IXSARIA.GameManager.Instance.currentChapter.missions[i].Attemps++;
					break;
				}
			}

			yield return StartCoroutine("SetupLevGenAndAddSomeSections");

			Team[0].Activate(false);

			gameTimeScale = 1;

			Runner.Instance.CurrentModule = LevGen.Modules[0];

			Runner.Instance.Coord.Z = 0;
			
			AddGoalPrefab();
			
			// Use counters restart for each run, just before OnStartGame, so listeners see zero.
			reviveUseCount = 0;
			abilityUseCount = 0;
			powerUseCount = 0;
			
			if(OnStartGame != null)
				OnStartGame();
		}

		public virtual void StopGame()
		{
            Manager<IXSARIA.ChallengeManager>.Instance.SaveChallenges(false);

			// Avoid 32 Mb GC for few objects.
			System.GC.Collect();

			// With no runner the method returns here, so the OnDie handlers stay attached and the
			// team is not revived; the challenge save and collection above still run.
			if (Runner.Instance == null)
			{
				return;
			}

			// Removes the two handlers InitTeamForGamePlay added; without this a later StartGame
			// would add them again and each death would call them twice.
			for (int i = 0; i < Team.Length; i++)
			{
				Team[i].OnDie -= CharacterDied;
				Team[i].OnDie -= TeamMemberDied;
			}

			ReviveTeam();
			ResetSkillsTeam();

			IsPaused = false;
		}

		/// <summary>
		/// Picks the chapter's cinematic end cap if the mission asks for it, else the
		/// no-finish-line prefab for timing missions or endless chapters, else the regular finish
		/// line. It is placed on the forward axis at the mission distance, e.g. DistanceToTravel
		/// 1000 puts it at (0, 0, 1000).
		/// </summary>
		protected void AddGoalPrefab()
		{
			if (currentMission.showCinematicEndCap)
			{
				FinishLineGo = UnityEngine.Object.Instantiate(currentChapter.Chapter.CinematicEndCap);
			}
			else if (currentMission.IsTimingMission() || currentChapter.isEndless)
			{
				FinishLineGo = UnityEngine.Object.Instantiate(NoFinishLinePrefab);
			}
			else
			{
				FinishLineGo = UnityEngine.Object.Instantiate(FinishLinePrefab);
			}
			
			FinishLineGo.transform.position = CurrentMission.DistanceToTravel * UnityEngine.Vector3.forward;
			AllObjects.Add(FinishLineGo);
		}

		/// <summary>
		/// Handler on each hero's OnDie: activates the next living hero so play continues with it;
		/// when none is left, nothing is activated.
		/// </summary>
		protected virtual void CharacterDied(object o)
		{
			Hero heroDied = o as Hero;

			if (FirstAvalaibleHeroInTeam != null)
				FirstAvalaibleHeroInTeam.Activate(true);
		}

		protected virtual void EndMissionComplete()
		{
		}

		/// <summary>
		/// Removing before adding keeps a single subscription when the same mission is assigned
		/// again; emblem flags reset so each assigned mission starts with none spawned.
		/// </summary>
		protected virtual void OnSetMission()
		{
			CurrentMission.OnMissionComplete -= MissionComplete;
			CurrentMission.OnMissionComplete += MissionComplete;
			CurrentMission.OnMissionFailed -= MissionFailed;
			CurrentMission.OnMissionFailed += MissionFailed;

			CurrentMission.EmblemSpawned = false;
			CurrentMission.SuperHeroEmblemSpawned = false;
		}

		/// <summary>
		/// Runs through Runner.OnModuleFinished, once per finished module.
		/// </summary>
		protected void SpawnSection()
		{
			UnityEngine.Debug.Log("SpawnSection");

			// is it the end mission section?
			if (!currentChapter.isEndless &&
			    (LevGen.TotalSpawnedDistance > currentMission.DistanceToTravel - 10 || (IXSARIA.GameManager.Instance.CurrentBoss != null && IXSARIA.GameManager.Instance.CurrentBoss.BossFightStarted)))
			{
				UnityEngine.GameObject random = null;
				// Cinematic and timing missions get an empty placeholder object; other missions
				// copy the first module of the chapter pool. Either way it gets a new Module of
				// length 150 and an empty Pattern.
				if (currentMission.showCinematicEndCap || currentMission.IsTimingMission())
				{
					random = new UnityEngine.GameObject("EmptyModule");
				}
				else
				{
					random = UnityEngine.Object.Instantiate(currentChapter.Chapter.LevelData.ModulePool.Modules[0].gameObject) as UnityEngine.GameObject;
				}

				UnityEngine.GameObject emptyPatternObj = new UnityEngine.GameObject("EmptyPattern");

				LevGen.Section section = new LevGen.Section();
				Module module = random.AddComponent<Module>();
				Pattern pattern = emptyPatternObj.AddComponent<Pattern>();
				section.Module = module;
				section.Module.LengthIfNoSpline = 150;
				section.Pattern = pattern;

				LevGen.Spawn(section);
			}
			else
			{
				if (currentMission.PatternOverride == null || currentMission.PatternOverride.Count == 0)
				{
                    // The mission's Lobo pattern is spawned once, on the first call that finds
                    // none spawned; if the mission has none, a regular spawn is made and the check
                    // repeats on later calls.
                    if (!currentMission.SpawnedAtLeastOneLobo)
                    {
                        if (currentMission.LoboPattern)
                        {
                            LevGen.Spawn(currentMission.LoboPattern);
                            currentMission.SpawnedAtLeastOneLobo = true;
                        }
                        else
                        {
                            LevGen.Spawn();
                        }
                    }
                    else
                    {
                        LevGen.Spawn();
                    }
				}
				else
				{
					// The index sticks to the last override once more sections have spawned than
					// there are overrides; e.g. three overrides and SpawnedNum 5 give index 2.
					LevGen.Spawn(currentMission.PatternOverride[UnityEngine.Mathf.Clamp(LevGen.SpawnedNum, 0, currentMission.PatternOverride.Count - 1)]);
				}
            }
		}

		protected virtual void Start()
		{
		}

		protected virtual void TeamMemberDied(object heroObject)
		{
			if (IsTeamAlive)
				return;
		}

		protected virtual void Update()
		{

		}

		/// <summary>
		/// Parented to the runner with its local position reset so it follows the runner.
		/// </summary>
		private void AddSkyBox()
		{
			UnityEngine.GameObject skyBox = UnityEngine.Object.Instantiate(CurrentChapter.Chapter.Environement.SkyBoxRef.Object) as UnityEngine.GameObject;
			skyBox.AddComponent<ForceHeight>();
			skyBox.transform.parent = Runner.Instance.transform;
			skyBox.transform.ResetLocalPosition();
			AllObjects.Add(skyBox);
		}

		/// <summary>
		/// The subscriptions added here are removed in StopGame; a second call without StopGame in
		/// between doubles them.
		/// </summary>
		private void InitTeamForGamePlay()
		{
			for (int i = 0; i < Team.Length; i++)
			{
				Team[i].OnDie += CharacterDied;
				Team[i].OnDie += TeamMemberDied;
				Team[i].IsAlive = true;
			}

			ResetSkillsTeam();
		}

		/// <summary>
		/// Creates an OverridableCamera 10 units behind the runner looking at it, then hands
		/// positioning to the prefab camera's transform through TotalOverrideCamera.
		/// </summary>
		private void SetGamePlayCamera()
		{
			Cam = OverridableCamera.CreateInstance(Runner.Instance.transform.position - UnityEngine.Vector3.forward * 10, Runner.Instance.transform.position, 
				UnityEngine.Vector3.up * 999999);


			// ADD the camFollow
			UnityEngine.GameObject camGo = UnityEngine.Object.Instantiate(InGameCameraPrefab);
			CameraFollow = camGo.GetComponent<CameraFollow>();
			
			CameraFollow camF = CameraFollow;
			CameraFollow.Target = Runner.Instance.transform;
			Cam.TotalOverrideCamera = camGo.transform;
			// Culling mask and clip planes come from the prefab camera, which is then disabled so
			// only the OverridableCamera renders.
			Cam.Camera.cullingMask = camGo.GetComponent<UnityEngine.Camera>().cullingMask;
			Cam.SetAllDampers(.01f);
			// The view blocker starts fully opaque and damps toward 0, fading the scene in.
			Cam.ViewBlockerOpacity.Value = 1;
			Cam.ViewBlockerOpacity.Damping = 1;
			Cam.ViewBlockerOpacity.Target = 0;


			Cam.Camera.fov = 87;
			Cam.Camera.depth = 1;
			Cam.Camera.farClipPlane = camGo.GetComponent<UnityEngine.Camera>().farClipPlane;
			Cam.Camera.nearClipPlane = camGo.GetComponent<UnityEngine.Camera>().nearClipPlane;

			Cam.Camera.clearFlags = UnityEngine.CameraClearFlags.Depth;

			CameraFollow.GetComponent<UnityEngine.Camera>().enabled = false;

			AllObjects.Add(camGo);
		}

		/// <summary>
		/// Configures and resets LevGen, preloads patterns, then places a back section and the
		/// first playable sections.
		/// </summary>
		private IEnumerator SetupLevGenAndAddSomeSections()
		{
			LevGen.SetOptions(CurrentChapter.Chapter, CurrentMission);
			LevGen.ResetAll();
			LevGen.DifficultyRange = CurrentChapter.Chapter.DifficultyRange;

			if (currentMission.showCinematicEndCap)
			{
				currentChapter.Chapter.LoadCinematicEndCap();
			}

			if (currentChapter.isEndless)
			{
				// start by resetting the patterns to avoid the high level dependancies
				LevGen.InitEndlessMode();

				// start by charging all the patterns
				// We dont want to load the patterns twice!
				if (!Manager<FtueManager>.Instance.skipTuto)
				{
					yield return StartCoroutine(LevGen.PreloadEndlessTutorial());
				}

				yield return StartCoroutine(LevGen.PreloadEndlessPatterns());
			}
			else
			{
				yield return StartCoroutine(LevGen.PreloadPatterns());
			}
				
			// Non-endless missions with fewer than 3 modules start with exactly that many; all
			// others start with 3. E.g. ModuleCount 2 gives 2, while ModuleCount 5 or any endless
			// chapter gives 3.
			int nbStartingModules = CurrentMission.ModuleCount < 3 && !CurrentChapter.isEndless ? CurrentMission.ModuleCount : 3;

			// we add one section that cannot be played in the first spawn
			// used when going back in or to catch the runner
			UnityEngine.GameObject backUnplayableSection = UnityEngine.Object.Instantiate(CurrentChapter.Chapter.LevelData.ModulePool.Modules[0].gameObject, UnityEngine.Vector3.forward * -150, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
			backUnplayableSection.AddComponent<FirstModule>();
			if(backUnplayableSection.GetComponent<ModuleWithTransisation>() != null)
			{
				backUnplayableSection.GetComponent<ModuleWithTransisation>().Activate(false);
			}
			AllObjects.Add(backUnplayableSection);

			// Same override rule as SpawnSection, but no Lobo pattern is spawned among these
			// starting sections.
			for (int i = 0; i < nbStartingModules; i++)
			{
				if(currentMission.PatternOverride == null || currentMission.PatternOverride.Count == 0)
				{
					LevGen.Spawn();
				}
				else
				{
					LevGen.Spawn(currentMission.PatternOverride[UnityEngine.Mathf.Clamp(LevGen.SpawnedNum, 0, currentMission.PatternOverride.Count - 1)]);
				}
			}
		}
	}
}
