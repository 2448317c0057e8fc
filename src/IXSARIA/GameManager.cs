/*
 * Runs one runner mission for the game: it boots the splash screen, loads a mission, plays a
 * scripted hero intro, tracks distance, boosters and hero power, and ends with a result or
 * newspaper screen. LoadGame starts LoadGameCoroutine, which preloads the boss fight, runs
 * StartGame_routine, and waits on the static gameIsReady flag. It then waits for the HUD and plays
 * the intro, whose completion is seen through introIsDone. StartGame_routine subscribes to runner
 * and HUD events that StopGame unsubscribes, so each start must be paired with a stop or the
 * handlers stack up. The count of missions without an emblem is kept in the active preference
 * profile across sessions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.UI;
using Framework.Core;
using System;
using Framework;
using Framework.Camera;
using GridBasedRunner;
using Framework.Cheat;

namespace IXSARIA
{
    /// <summary>
    /// Singleton mission controller layered on RunnerGameManager; Instance stays null until
    /// Deserialize assigns it.
    /// </summary>
    public class GameManager : RunnerGameManager
    {
        #region MEMBERS

        /// <summary>
        /// Signature of OnMissionEnded; the last flag comes from IsCostumeEquipped.
        /// </summary>
        public delegate void MissionEndEventHandler(Mission mission, bool isCompleted, bool isCostumeEquipped);

        /// <summary>
        /// Preference key under which UpdateWithoutEmblemMission saves the emblem-less mission
        /// count and Deserialize reads it back.
        /// </summary>
        private const string NB_MISSION_WITHOUT_EMBLEM = "nbMissionWithoutEmblem";

        /// <summary>
        /// Static, so it is shared across all instances; StartGame_routine sets it at its end,
        /// LoadGameCoroutine polls it, and StopGame clears it.
        /// </summary>
        public static bool gameIsReady = false;
        /// <summary>
        /// Set by HeroesIntro or SkipHeroIntroCoroutine, polled by PostLoadGameCoroutine, and
        /// cleared by StopGame so the next run plays its intro again.
        /// </summary>
        public bool introIsDone = false;
        public CameraOverrider IntroPlan1;
        public CameraOverrider IntroPlan2;
        public CameraOverrider IntroPlan3;
        /// <summary>
        /// When true, StartGame_routine starts a ReplayKit recording once the base start routine
        /// has finished.
        /// </summary>
        public bool shouldRecord = false;
        public Boss CurrentBoss;
        /// <summary>
        /// Filled by LoadBossFight(true) only on boss missions, and cleared by LoadBossFight(false)
        /// or ReleaseGameContent.
        /// </summary>
        public GameObject PreloadedBossEnv;
        /// <summary>
        /// Camera plan applied while the surviving heroes are shown at the end of a mission.
        /// </summary>
        public CameraOverrider WinCamera;

        public List<Runner> runners = new List<Runner>();

        private static CoroutineRunner CoroutineRunner;
        [Framework.Cheat.Cheat("Fill hero power", KeyCode.P)]
        public static void FillHeroPower()
        {
            // Sets the stored power to 100 through the CurrentPower setter, so listeners get 100 /
            // maxPower as the new fraction.
            Instance.CurrentPower = 100;
        }
        private static GameManager instance;
        /// <summary>
        /// Holds one entry per booster selected for the next run. The value is always 1, because
        /// AddBooster ignores duplicates; StopGame clears it after each run.
        /// </summary>
        private BoostersDictionary activeBoosters = new BoostersDictionary();
        /// <summary>
        /// While true, Update watches for a tap that skips the intro; HeroesIntro turns it on and
        /// then off again after the second camera plan.
        /// </summary>
        private bool catchIntroSkipClick = false;
        /// <summary>
        /// Arms the skip tap only after a frame with no mouse press, so the press that started the
        /// intro cannot also skip it.
        /// </summary>
        private bool catchIntroSkipClickReady = false;
        private int currentPower;

        public bool isEmblemCollected;
        private GameObject hero1;
        private GameObject hero2;
        /// <summary>
        /// Handle kept so that SkipHeroIntro can stop the running intro; it is null when no intro
        /// has been started or after a skip.
        /// </summary>
        private Coroutine heroIntroCoroutine = null;

        [SerializeField]

        private int maxPower;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Returns the instance stored by Deserialize, so calls made before Deserialize runs get
        /// null.
        /// </summary>
        public static GameManager Instance { get { return instance; } }

        public static GameVersion Version { get; private set; }

        /// <summary>
        /// Number of listener on AndroidBackButtonPressed event.
        /// </summary>
        public int AndroidBackButtonListeners { get { return AndroidBackButtonPressed == null ? 0 : AndroidBackButtonPressed.GetInvocationList().Length; } }

        /// <summary>
        /// Linear search of Team for the runner's current hero. It gives that hero's index, or null
        /// when the hero is not in the team.
        /// </summary>
        public int? currentHeroIndex {
            get {
                for (int i = 0; i < Team.Length; i++)
                {
                    if (Team[i] == Runner.Instance.CurrentHero)
                    {
                        return i;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Power value whose setter also reports the new fill fraction to
        /// OnGlobalPowerPercentageChanged.
        /// </summary>
        public int CurrentPower
        {
            get { return currentPower; }
            set
            {
                currentPower = value;
                // The fraction is computed in float, so 50 power with maxPower 200 gives 0.25. If
                // maxPower is 0, the float division gives Infinity or NaN rather than throwing.
                if (OnGlobalPowerPercentageChanged != null)
                {
                    OnGlobalPowerPercentageChanged(this, (float)currentPower / maxPower);
                }
            }
        }

        /// <summary>
        /// Scans in team order and returns the first living hero, or null when the whole team is
        /// dead.
        /// </summary>
        public Hero FirstAvalaibleHeroInTeam {
            get {
                for (int i = 0; i < Team.Length; i++)
                {
                    if (Team[i].IsAlive)
                    {
                        return Team[i];
                    }
                }
                return null;
            }
        }
        public int MaxPower { get { return maxPower; } }

        /// <summary>
        /// Walks the team cyclically from the hero after the current one and returns the first
        /// living hero other than the current one.
        /// </summary>
        public Hero NextHeroInTeam{
            get {
                if (!currentHeroIndex.HasValue) return null;

                // Starting at 1 skips the current slot. With three heroes and current index 2, the
                // loop checks n = 0 and then n = 1.
                for (int i = 1; i < Team.Length; i++)
                {
                    int n = (currentHeroIndex.Value + i) % Team.Length;
                    if (Team[n].IsAlive && Team[n] != Runner.Instance.CurrentHero)
                    {
                        Debug.Log("found: " + n);
                        return Team[n];
                    }
                }
                Debug.Log("found: none");
                // When no other hero is alive, the current hero is returned rather than null; null
                // is returned only when the current hero is not in the team.
                return Runner.Instance.CurrentHero;
            }
        }

        /// <summary>
        /// Fixed at 1 here, so token rewards go through unscaled.
        /// </summary>
        public int TokenMultiplierValue { get { return 1; } }

        #endregion

        #region EVENTS

        public event GenericEventHandler AndroidBackButtonPressed;
        public event GenericEventHandler AndroidHomeButtonPressed;
        public event GenericEventHandler AndroidMenuButtonPressed;

        public event GenericEventHandler OnTeamWiped;
        public event MissionEndEventHandler OnMissionEnded;

        /// <summary>
        /// Declared as a public delegate field rather than an event, so outside code can replace it
        /// with = as well as add to it.
        /// </summary>
        public FloatEventHandler OnGlobalPowerPercentageChanged;

        #endregion

        #region METHODS

        public void Awake()
        {
            // Turns off multi-touch input, so only single-touch input is processed.
            Input.multiTouchEnabled = false;
        }

        private void Start()
        {
            // Loads the default preference set before BootGame shows the splash screen.
            Preference.Load("Default");
            BootGame();
           
        }

        /// <summary>
        /// Sets every team hero's power cooldown to ready; Update calls it when P is pressed.
        /// </summary>
        public static void HeroPowerCheat()
        {
            for(int i = 0; i < GridBasedRunner.RunnerGameManager.Instance.Team.Length; i++)
            {
                var hero = GridBasedRunner.RunnerGameManager.Instance.Team[i];
                hero.CurrentPower.SetCooldownReady();
            }
        }

        /// <summary>
        /// Runs at game start, after the double-jump flag has been read. Each selected booster
        /// spends one item from the inventory and then applies its effect.
        /// </summary>
        public void ActivateBoosters()
        {
            foreach (KeyValuePair<BoostersType, int> booster in activeBoosters)
            {
                Manager<BoosterInventoryManager>.Instance.RemoveBooster(booster.Key, 1);
                // League fury readies the living heroes' powers at once through SetLeagueFury.
                if (booster.Key == BoostersType.LEAGUE_FURY) // if League fury booster is active
                {
                    SetLeagueFury();
                }
                else if (booster.Key == BoostersType.SHIELD)
                {
                    int randomIndex = UnityEngine.Random.Range(0, Team.Length);
                    // The shield booster only sets the runner's flag; HeroesIntro and
                    // SkipHeroIntroCoroutine later show it on the HUD.
                    Runner.Instance.HaveShield = true;
                }
            }
        }

        /// <summary>
        /// Adds the booster with count 1; selecting the same type again is ignored, so the
        /// inventory is charged once per type.
        /// </summary>
        public void AddBooster(BoostersType boosterType)
        {
            if (activeBoosters.ContainsKey(boosterType))
                return;

            activeBoosters.Add(boosterType, 1);
        }

        public void BootGame()
        {
            UIManager.ShowView<SplashScreen>(ViewLayers.Modal, null);
        }

        /// <summary>
        /// True only when this mission has not spawned its emblem yet and the saved count is at
        /// least the threshold. For example, with a threshold of 3, counts 0 to 2 give false and 3
        /// gives true.
        /// </summary>
        public bool CanSpawnEmblem(int nbWithoutEmblem)
        {
            return (!CurrentMission.EmblemSpawned) && (!(nbMissionWithoutEmblem < nbWithoutEmblem));
        }

        public bool CanSpawnSuperHeroEmblem()
        {
            return !CurrentMission.SuperHeroEmblemSpawned;
        }

        /// <summary>
        /// Also stores the singleton reference. A profile without the key leaves the inherited
        /// count untouched.
        /// </summary>
        public override void Deserialize()
        {
            instance = this;

            if (!Preference.ActiveProfile.HasKey(NB_MISSION_WITHOUT_EMBLEM))
                return;

            nbMissionWithoutEmblem = Preference.ActiveProfile.GetValue<int>(NB_MISSION_WITHOUT_EMBLEM);
           
        }

        /// <summary>
        /// Clears the static CoroutineRunner reference.
        /// </summary>
        public void Dispose()
        {
            CoroutineRunner = null;
        }

        /// <summary>
        /// TryGetValue leaves 0 for a missing key, so an absent booster reads as false. The same
        /// pattern is used for the other two boosters.
        /// </summary>
        public bool HaveDoubleJump()
        {
            int boosterCount = 0;
            activeBoosters.TryGetValue(BoostersType.DOUBLE_JUMP, out boosterCount);
            return boosterCount > 0;
        }

        public bool HaveLeagueFury()
        {
            int boosterCount = 0;
            activeBoosters.TryGetValue(BoostersType.LEAGUE_FURY, out boosterCount);
            return boosterCount > 0;
        }

        public bool HaveShield()
        {
            int boosterCount = 0;
            activeBoosters.TryGetValue(BoostersType.SHIELD, out boosterCount);
            return boosterCount > 0;
        }

        public void IntroCompleted()
        {
            Runner.Instance.StartRunning();
            hero1.transform.GetChild(0).GetComponent<Animator>().Play("RunCycle");
            hero2.transform.GetChild(0).GetComponent<Animator>().Play("RunCycle");
            hero1.AddComponent<IntroHerosScript>();
            hero2.AddComponent<IntroHerosScript>();
            WakeBoss();
        }

        /// <summary>
        /// Only boss missions are affected. true caches the villain's boss environment and the boss
        /// fight prefab for StartBossFight, and false releases both; other mission types leave the
        /// fields as they are.
        /// </summary>
        public void LoadBossFight(bool load)
        {
            if (Instance.CurrentMission.Mission_Type == Mission.MissionType.Boss)
            {
                if (load)
                {
                    PreloadedBossEnv = Manager<VillainManager>.Instance.GetVillainDataFromType(Instance.CurrentChapter.vilainType).BossEnvironement;
                    BossFightInstance = RunnerGameManager.Instance.BossFightPrefab.Object;
                }
                else
                {
                    PreloadedBossEnv = null;
                    BossFightInstance = null;
                }
            }
        }

        public void LoadGame()
        {
            // Runs the loading coroutine behind the loading screen's manual transition.
            LoadingScreen.ManualTransition(LoadGameCoroutine(), true);
        }

        /// <summary>
        /// Both branches look up the mission's progression entry by matching its ID string and fall
        /// back to a fresh MissionProgressionData when none matches.
        /// </summary>
        public override void MissionFailed()
        {
            base.MissionFailed();

            // Boss failures go to the newspaper screen, whose result is chosen by the entry's
            // IsCompleted value.
            if (currentMission.Mission_Type == Mission.MissionType.Boss)
            {
                MissionProgressionData missionProgressionData = new MissionProgressionData();
                for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
                {
                    if (GameManager.Instance.CurrentChapter.missions[i].ID == currentMission.Id.ToString())
                    {
                        missionProgressionData = GameManager.Instance.CurrentChapter.missions[i];
                        break;
                    }
                }

                ShowNewspaperScreen(currentMission, missionProgressionData);
            }
            else
            { 
                // Other missions go to the result screen and count as a mission without an emblem,
                // unless isEmblemCollected was set during the run.
                MissionResultInfo mriInfo = new MissionResultInfo(currentMission);
                MissionProgressionData missionProgressionData = new MissionProgressionData();
                for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
                {
                    if (GameManager.Instance.CurrentChapter.missions[i].ID == currentMission.Id.ToString())
                    {
                        missionProgressionData = GameManager.Instance.CurrentChapter.missions[i];
                        mriInfo.missionData = missionProgressionData;
                        break;
                    }
                }
                LoadingScreen.TransitionTo(typeof(MissionResultScreen), ViewLayers.Main, mriInfo, false);

                UpdateWithoutEmblemMission();
            }
        }

        public void OnDestroy()
        {

        }

        /// <summary>
        /// Sends the player's level as a user property when a session starts; OnApplicationQuit
        /// sends it again.
        /// </summary>
        public void OnSessionStart()
        {
            SendSwrveUserProperties();
        }

        /// <summary>
        /// Removes the booster from the selection. Types that were never added are ignored.
        /// </summary>
        public void RemoveBooster(BoostersType boosterType)
        {
            if (!activeBoosters.ContainsKey(boosterType))
                return;

            activeBoosters.Remove(boosterType);
        }

        /// <summary>
        /// Resets every hero's power cooldown and takes away the runner's shield before the team
        /// resumes.
        /// </summary>
        public override void ReviveTeam()
        {
            for (int i = 0; i < Team.Length; i++)
            {
                Runner.Instance.HaveShield = false;
                if (Team[i].CurrentPower != null)
                {
                    Team[i].CurrentPower.ResetCooldown();
                }
            }
        }
        
        /// <summary>
        /// Makes the cooldown ready for living heroes only, then reports the charge requirement
        /// read from the first team member's league fury power to UserManager.
        /// </summary>
        public void SetLeagueFury()
        {
            for (int i = 0; i < Team.Length; i++)
            {
                if (Team[i].IsAlive == false)
                    continue;
                Team[i].CurrentPower.SetCooldownReady();
            }
            // The explicit cast throws InvalidCastException if Team[0]'s leagueFuryPower is not a
            // LeagueFuryPower.
            LeagueFuryPower leaguerFuryPower = (LeagueFuryPower)Team[0].leagueFuryPower;
            Manager<UserManager>.Instance.UpdateLeagueFuryCharge(leaguerFuryPower.NbPowerNeeded);
        }

        /// <summary>
        /// Unlike MissionFailed, this loop has no break, so when several entries share the ID, the
        /// last one is used.
        /// </summary>
        public void ShowMissionResultScreen()
        {
            MissionResultInfo mriInfo = new MissionResultInfo(currentMission);
            for (int i = 0; i < GameManager.instance.CurrentChapter.missions.Length; i++)
            {
                if (GameManager.instance.CurrentChapter.missions[i].ID == currentMission.Id.ToString())
                {
                    mriInfo.missionData = GameManager.instance.CurrentChapter.missions[i];
                }
            }
            if (mriInfo.missionData == null)
            {
                mriInfo.missionData = new MissionProgressionData();
            }
            
            // Shown directly, without a loading transition, and the emblem counter is updated
            // afterwards.
            UIManager.ShowView<MissionResultScreen>(ViewLayers.Main, mriInfo);
            
            UpdateWithoutEmblemMission();
        }
        /// <summary>
        /// Informs listeners with the mission, its outcome and whether any hero wears a non-default
        /// costume.
        /// </summary>
        public void MissionEnded(bool isComplete)
        {
            if (OnMissionEnded != null)
            {
                OnMissionEnded(currentMission, isComplete, IsCostumeEquipped());
            }
        }

        /// <summary>
        /// Treats Costumes[0] as the default. Any hero whose current costume differs from it makes
        /// the result true.
        /// </summary>
        private bool IsCostumeEquipped()
        {
            for (int i = 0; i < Team.Length; i++)
            {
                if (Team[i].CurrentCostume != Team[i].Costumes[0])
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowRemainingHeros()
        {
            StartCoroutine(ShowRemainingHerosCooutine());
        }

        /// <summary>
        /// Also callable from the inspector. It does nothing unless an intro is running and not yet
        /// finished.
        /// </summary>
        [Inspect()]
        public void SkipHeroIntro()
        {
            if (heroIntroCoroutine != null && !introIsDone)
            {
                // Stops the scripted intro mid-way and clears the skip-tap flag, so Update does
                // not call this again.
                StopCoroutine(heroIntroCoroutine);
                heroIntroCoroutine = null;
                catchIntroSkipClick = false;
                StartCoroutine(SkipHeroIntroCoroutine());
            }
        }

        public void StartRecording()
        {
            Debug.Log("START RECORDING");
            ReplayKitPluginWrapper.StartRecording();
        }

        public void StopRecording()
        {
            Debug.Log("STOP RECORDING");
            ReplayKitPluginWrapper.StopRecording();
        }

        public override void StartGame()
        {
            StartCoroutine(StartGame_routine());
        }

        /// <summary>
        /// Runs the base start routine to completion first, so the mission, team and level data it
        /// prepares exist before the steps below use them.
        /// </summary>
        protected override IEnumerator StartGame_routine()
        {
            yield return StartCoroutine(base.StartGame_routine());
            Debug.Log("START RECORDING : " + shouldRecord);
            if (shouldRecord)
            {
                StartRecording();
            }

            if (currentMission.Mission_Type == Mission.MissionType.Boss)
            {
                Framework.Audio.AudioManager.Play(Framework.Audio.AudioTag.MUSIC_BOSS_APPROACH, true);
            }
            else
            {
                VillainData data = Manager<VillainManager>.Instance.GetVillainDataFromType(CurrentChapter.vilainType);
                Framework.Audio.AudioManager.Play(data.LevelMusic, true);
            }

            // Powers are reset before boosters are activated, so a league fury booster's ready
            // cooldowns are not wiped straight away.
            ResetTeamPower();
            // The runner stays invincible until the common run tutorial is completed.
            Runner.Instance.IsInvincible = !Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common);
            BossFight.isFighting = false;
            UIManager.CloseAllViewOfType<ChallengesRecapScreen>();
            GridBasedRunner.RunnerGameManager.Instance.CameraFollow = CameraFollow;
            // Starts feeding run distance into GetTravelValue; StopGame removes the handler.
            Runner.Instance.OnRun += GetTravelValue;
            currentPower = 0;
            // If there is a tutorial page in the missions display the FTUE HUD Screen
            if (currentMission.isFtue || (currentChapter.isEndless && LevGen.isTutorialModuleSpawned))
            {
                UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
            }
            else
            {
                UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);
            }

            // These static subscriptions are removed in StopGame; starting twice without stopping
            // would call each handler twice.
            IngameHudScreen.OnNoRevive += MissionFailed;
            IngameHudScreen.OnCompleteClosed += EndMissionComplete;
            Runner.OnJump += PlayJumpFx;
            // Read before ActivateBoosters, because the double-jump booster is applied only
            // through this flag.
            Runner.CanDblJump = HaveDoubleJump();

            ActivateBoosters();

            if (currentMission.Mission_Type == Mission.MissionType.Boss)
            {
                VillainData vData = Manager<VillainManager>.Instance.GetVillainDataFromType(Instance.CurrentChapter.vilainType);
               
                // Spawns the boss far ahead along z, then takes its settings from the bossData
                // entry indexed by the chapter's boss difficulty.
                GameObject BossIstanceGo = Instantiate(vData.BossPrefab, Vector3.forward * 999999f, Quaternion.identity) as GameObject;
                CurrentBoss = BossIstanceGo.GetComponent<Boss>();
                
                CurrentBoss.Init(vData.bossData[(int)CurrentChapter.Chapter.bossDifficulty]);
                CurrentBoss.Missile.CurrentModule = Runner.Instance.CurrentModule;
                // Places the missile in the runner's module, five cells ahead in z.
                CurrentBoss.Missile.Coord = Runner.Instance.Coord + new IntVector3(0, 0, 5);

                // The missile waits at speed 0 until WakeBoss gives it the runner's speed when the
                // intro completes.
                CurrentBoss.Missile.speed.Target = 0f;
            }
            InstantiateIntroHeroes();
            // Set last, so LoadGameCoroutine continues only after the boss and intro heroes exist.
            gameIsReady = true;

            bool shield = Runner.Instance.HaveShield;

            StartCoroutine(ClearSomeGpiOnTheFirstPattern());
        }
        /// <summary>
        /// After 0.1 s, destroys whatever is found at 3 lanes by 15 rows (45 cells) at height 0 of
        /// the current module's pattern, so the start of the run is empty.
        /// </summary>
        IEnumerator ClearSomeGpiOnTheFirstPattern()
        {
            yield return new WaitForSeconds(0.1f);
            for (int iZ = 0; iZ < 15; iZ++)
            {
                for (int iX = 0; iX < 3; iX++)
                {
                    var gpiBAdAss = Runner.Instance.CurrentModule.Pattern.GetGpiAtCoord(iX, 0, iZ);
                    if (gpiBAdAss == null) continue;
                    Destroy(gpiBAdAss);
                }
            }
        }
        [Inspect()]
        public void StartHeroIntro()
        {
            // Keeps the handle so that SkipHeroIntro can stop it.
            heroIntroCoroutine = StartCoroutine(HeroesIntro());
        }

        /// <summary>
        /// Undoes the per-run setup of StartGame_routine: flags, event handlers, boosters, spawned
        /// objects and the preloaded boss data.
        /// </summary>
        public override void StopGame()
        {
            base.StopGame();
            Framework.Audio.AudioManager.Stop(Framework.Audio.AudioTag.SFX_LOBO_LOOP, false);
            introIsDone = false;
            gameIsReady = false;
            // Checked because the runner can already be gone when the game stops.
            if (Runner.Instance != null)
                Runner.Instance.OnRun -= GetTravelValue;

            activeBoosters.Clear();

            IngameHudScreen.OnNoRevive -= MissionFailed;
            IngameHudScreen.OnCompleteClosed -= EndMissionComplete;
            Runner.OnJump -= PlayJumpFx;
            Spawner.DestroyAllSpawned();
            LoadBossFight(false);
        }

        /// <summary>
        /// Starts a new game.
        /// </summary>
        protected void EmptyLoaded()
        {
            StartGame();
        }

        /// <summary>
        /// A completed boss mission shows the newspaper, chosen by the entry's IsCompleted flag;
        /// other missions show the result screen.
        /// </summary>
        protected override void EndMissionComplete()
        {
            base.EndMissionComplete();
            if (currentMission.Mission_Type == Mission.MissionType.Boss)
            {
                MissionProgressionData missionProgressionData = new MissionProgressionData();
                for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
                {
                    if (GameManager.Instance.CurrentChapter.missions[i].ID == currentMission.Id.ToString())
                    {
                        missionProgressionData = GameManager.Instance.CurrentChapter.missions[i];
                    }
                }

                ShowNewspaperScreen(currentMission, missionProgressionData);

            }
            else
            {
                ShowMissionResultScreen();
            }
        }

        /// <summary>
        /// Each new mission begins with no emblem collected, which UpdateWithoutEmblemMission later
        /// reads.
        /// </summary>
        protected override void OnSetMission()
        {
            base.OnSetMission();
            isEmblemCollected = false;
        }

        /// <summary>
        /// Clears cooldown and in-use state on every power of each hero, plus the active skills.
        /// Heroes whose CurrentPower is null are skipped entirely.
        /// </summary>
        protected void ResetTeamPower()
        {
            for (int i = 0; i < Team.Length; i++)
            {
                if (Team[i].CurrentPower != null)
                {
                    Team[i].CurrentPower.ResetCooldown();
                    Team[i].CurrentPower.IsInUse = false;

                    Team[i].ActivatePower.ResetCooldown();
                    Team[i].ActivatePower.IsInUse = false;

                    Team[i].ActiveSkillList.Clear();

                    Team[i].leagueFuryPower.ResetCooldown();
                    Team[i].leagueFuryPower.IsInUse = false;

                    for (int z = 0; z < Team[i].Powers.Count; z++)
                    {
                        Team[i].Powers[z].ResetCooldown();
                        Team[i].Powers[z].IsInUse = false;
                    }
                }
            }
        }

        /// <summary>
        /// Once the last hero has died, the team-dead sequence starts.
        /// </summary>
        protected override void TeamMemberDied(object heroObject)
        {
            base.TeamMemberDied(heroObject);
            if (!IsTeamAlive)
                StartCoroutine(TeamDeadCoroutine());
        }

        /// <summary>
        /// Maps Home, Escape and Menu to the platform button events. The FTUE can block the back
        /// event, and G and P are debug keys.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (Input.GetKeyUp(KeyCode.Home))
            {
                if (AndroidHomeButtonPressed != null)
                {
                    AndroidHomeButtonPressed();
                }
            }
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (!Manager<FtueManager>.Instance.blockBackButton && AndroidBackButtonPressed != null)
                {
                    AndroidBackButtonPressed();
                }
            }
            if (Input.GetKeyUp(KeyCode.Menu))
            {
                if (AndroidMenuButtonPressed != null)
                {
                    AndroidMenuButtonPressed();
                }
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                UseGodMode = !UseGodMode;
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                HeroPowerCheat();
            }

            // Two-step skip detection: first wait for a frame with no press, then skip on the next
            // press.
            if (catchIntroSkipClick)
            {
                if (!catchIntroSkipClickReady)
                {
                    catchIntroSkipClickReady = !Input.GetMouseButtonDown(0);
                }
                else
                {
                    if (Input.GetMouseButtonDown(0))
                        SkipHeroIntro();
                }
            }
        }

        private void LevelLoaded()
        {
            // If there is a tutorial page in the missions display the FTUE HUD Screen
            if (currentMission.isFtue || (currentChapter.isEndless && LevGen.isTutorialModuleSpawned))
            {
                UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
            }
            else
            {
                UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);
            }
            ObjectID.Refresh();
        }

        /// <summary>
        /// Adds the distance reported by each run step to the mission total. On a boss mission it
        /// starts the fight once that total reaches DistanceToTravel.
        /// </summary>
        private void GetTravelValue(object sender, float value)
        {
            if (CurrentMission != null)
            {
                CurrentMission.DistanceTraveled += value;

                // A boss mission's track ends at the boss: its fight starts there.
                if (CurrentBoss != null && !CurrentBoss.BossFightStarted && CurrentMission.DistanceTraveled >= CurrentMission.DistanceToTravel)
                {
                    StartBossFight();
                }
            }
        }

        /// <summary>
        /// Flagging the fight as started first keeps GetTravelValue from triggering it again on
        /// later run steps.
        /// </summary>
        private void StartBossFight()
        {
            CurrentBoss.BossFightStarted = true;
            Runner.Instance.StopRunning();
            UIManager.GetInstance<IngameHudScreen>().HideForBoss();
            // Needs BossFightInstance, which LoadBossFight(true) set before the game started.
            RunnerGameManager.AllObjects.Add(Instantiate(BossFightInstance));
        }

        IEnumerator HeroesIntro()
        {
            catchIntroSkipClick = true;
            catchIntroSkipClickReady = false;
            Runner.Instance.VisualTransform.gameObject.SetActive(false);
            IntroPlan1.SetCameraOverride();
            Animator animator1 = hero1.transform.GetChild(0).GetComponent<Animator>();
            animator1.Play("Intro");
            Framework.OverridableCamera.Instance.TargetPositionTracker = hero1.transform;
            Framework.OverridableCamera.Instance.TargetAimTracker = hero1.transform;
            yield return new WaitForSeconds(2f);

            // Raises the runner by 20 while the second hero is shown; ShowRemainingHerosCooutine
            // sets it back to 0.
            Runner.Instance.HeightOffset = 20f;
            IntroPlan2.SetCameraOverride();
            Animator animator2 = hero2.transform.GetChild(0).GetComponent<Animator>();
            animator2.Play("Intro");
            Framework.OverridableCamera.Instance.TargetPositionTracker = hero2.transform;
            Framework.OverridableCamera.Instance.TargetAimTracker = hero2.transform;
            yield return new WaitForSeconds(2f);

            Runner.Instance.VisualTransform.gameObject.SetActive(true);
            // From this point on, a tap can no longer skip the intro.
            catchIntroSkipClick = false;

            Framework.OverridableCamera.Instance.TargetAimTracker = Runner.Instance.transform;
            Runner.Instance.CurrentHero.CurrentCostume.PlayIntroLanding();
            yield return new WaitForSeconds(1f);
            Runner.Instance.CurrentHero.CurrentCostume.PlayIdle();
            yield return new WaitForSeconds(1f);
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            Framework.OverridableCamera.Instance.AimPositionVector.Damping = 0.5f;
            Framework.OverridableCamera.Instance.TargetPositionVector.Damping = 0.5f;
            yield return new WaitForSeconds(2f);
            if (CurrentBoss != null)
            {
                IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
                hud.BossProgressBar.PointsCollected.Target = 0f;
                // The next-attack marker is a third of the boss life, so a life of 300 puts it at
                // about 100.
                hud.BossProgressBar.NextAttackLife.Target = CurrentBoss.Life * 0.33333f;
                hud.BossProgressBar.BossLife.Target = CurrentBoss.Life;
            }
            Runner.Instance.MainCameraOverrider.SetCameraOverride();

            if (Runner.Instance.HaveShield)
            {
                IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
                hud.ActivateShield(true);
            }

            introIsDone = true;

        }

        private void InstantiateIntroHeroes()
        {
            float LanesWidth =  LevGen.Modules[0].Pattern.GridSizeWidth;
            Vector3 RunnerPos = Runner.Instance.transform.position;
            hero1 = Instantiate(Instance.Team[1].CurrentCostume.GetVisualPrefab().Object, new Vector3(-LanesWidth, 0, -0f), Quaternion.identity) as GameObject;
            hero2 = Instantiate(Instance.Team[2].CurrentCostume.GetVisualPrefab().Object, new Vector3(LanesWidth, 0, -0f), Quaternion.identity) as GameObject;

            // Registered in the shared object list alongside other spawned run objects.
            RunnerGameManager.AllObjects.Add(hero1);
            RunnerGameManager.AllObjects.Add(hero2);


        }
        
        /// <summary>
        /// Loading sequence: preload boss data, start the game, wait until it is ready, show the
        /// right HUD, wait until the HUD is ready, then run the intro.
        /// </summary>
        IEnumerator LoadGameCoroutine()
        {
            LoadBossFight(true);
            Instance.StartGame();
            while (!gameIsReady)
                yield return null;

            // If there is a tutorial page in the missions display the FTUE HUD Screen
            if (currentMission.isFtue || (currentChapter.isEndless && LevGen.isTutorialModuleSpawned))
            {
                UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
            }
            else
            {
                UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);
            }


            while (!IngameHudScreen.hudIsReady)
                yield return null;

            PostLoadGame();
        }

        private void OnApplicationQuit()
        {
            SendSwrveUserProperties();
        }

        /// <summary>
        /// Spawns the jump effect on the runner for 3 seconds.
        /// </summary>
        private void PlayJumpFx()
        {
            Manager<Framework.Core.FXManager>.Instance.playerJumpFx.Spawn(Runner.Instance.gameObject, 3f);
        }

        private void PostLoadGame()
        {
            StartCoroutine(PostLoadGameCoroutine());
        }

        /// <summary>
        /// Waits for the intro to finish, then plays the HUD intro. On boss missions the HUD's top
        /// section is hidden.
        /// </summary>
        IEnumerator PostLoadGameCoroutine()
        {
            Instance.StartHeroIntro();
            while (!Instance.introIsDone)
                yield return null;

            IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
            hud.ShowIntro();
            if (currentMission.Mission_Type == Mission.MissionType.Boss)
                hud.Top.SetActive(false);
        }

        /// <summary>
        /// Sends the user's current level as the "level" property to
        /// Swrve.Instance.UpdateUserProperties.
        /// </summary>
        private void SendSwrveUserProperties()
        {
            Dictionary<string, string> UserProperties = new Dictionary<string, string>();
            UserProperties["level"] = Manager<UserManager>.Instance.CurrentLevel.ToString();
            Swrve.Instance.UpdateUserProperties(UserProperties);
        }

        private void ShowLogoTorrotor()
        {
            UIManager.ShowView<LogoTorrotorScreen>(ViewLayers.Main, null);
        }

        /// <summary>
        /// Chooses the villain's Captured or Fled newspaper by the mission's completed state and
        /// pairs it with the matching success or fail sound.
        /// </summary>
        private void ShowNewspaperScreen(Mission mission, MissionProgressionData missionData)
        {
            VillainData villainData = Manager<VillainManager>.Instance.GetVillainDataFromType(mission.Chapter.VillainType);
            NewspaperData data;
            NewspaperViewInfo info;

            if (missionData.IsCompleted)
            {
                data = villainData.NewspaperData[NewspaperData.NewspaperItems.Captured];
                info = new NewspaperViewInfo(data, Framework.Audio.AudioTag.SFX_NEWSPAPER_SUCCESS);
            }
            else
            {
                data = villainData.NewspaperData[NewspaperData.NewspaperItems.Fled];
                info = new NewspaperViewInfo(data, Framework.Audio.AudioTag.SFX_NEWSPAPER_FAIL);
            }
            UIManager.ShowView<NewspaperScreen>(ViewLayers.Prompt, info);
        }

        /// <summary>
        /// End-of-mission scene: stops the runner in the center lane, turns it to face the camera,
        /// and brings in up to two surviving teammates one second apart.
        /// </summary>
        private IEnumerator ShowRemainingHerosCooutine()
        {
            // Check if still exist
            if (Runner.Instance == null)
                yield break;
            //set the runner left if the hero is on the right
            if (Runner.Instance.Coord.X == 0)
                Runner.Instance.DashRight();
            //set the runner right if the hero is on the left
            if (Runner.Instance.Coord.X == 2)
                Runner.Instance.DashLeft();

            // Read before the runner is moved; with a cinematic end cap, the runner is placed 55
            // units past the finish line.
            bool endCapPresent = RunnerGameManager.Instance.currentMission.showCinematicEndCap;

            Runner.Instance.CurrentHero.leagueFuryPower.Deactivate();
            Runner.Instance.CurrentHero.DeactivatePowers();
            RunnerGPI.DestroyAllGpis();
            //stopp the the HeightOffset
            Runner.Instance.HeightOffset = 0f;
            //set the position of the runner to center
            Runner.Instance.Coord.X = 1;
            if (Runner.Instance != null)
                Runner.Instance.StopRunning();
            Runner.Instance.enabled = false;
            Vector3 runnerPos = Runner.Instance.transform.position;

            if (endCapPresent)
            {
                Runner.Instance.transform.position =  FinishLineGo.transform.position + (Vector3.forward * 55f);
            }
            else
            {
                Runner.Instance.transform.position = new Vector3(0, 0, runnerPos.z);
            }
            if (EndMissionTokenFx != null)
                Instantiate(EndMissionTokenFx, Runner.Instance.transform.position, Quaternion.identity);
            //set rotationn
            Runner.Instance.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Idle_Standing");
            // avoid going left or right
       
            Runner.Instance.CanControl = false;
            Instance.WinCamera.SetCameraOverride();
            // Set the various values in local 
            float LanesWidth = LevGen.Modules[0].Pattern.GridSizeWidth;
            Vector3 RunnerPos = Runner.Instance.transform.position;
            // Only the z of the runner is kept, so teammates are placed relative to the track's
            // center line.
            Vector3 RunnerDist = Vector3.forward * Runner.Instance.transform.position.z;
            // create a list
            List<int> ToDisplayHeros = new List<int>();
            // indent the  currentHero and check if it is alive
            if (Instance.Team[0].IsAlive && Instance.Team[0] != Runner.Instance.CurrentHero)
            {
                ToDisplayHeros.Add(0);
            }
            if (Instance.Team[1].IsAlive && Instance.Team[1] != Runner.Instance.CurrentHero)
            {
                ToDisplayHeros.Add(1);
            }
            if (Instance.Team[2].IsAlive && Instance.Team[2] != Runner.Instance.CurrentHero)
            {
                ToDisplayHeros.Add(2);
            }
            // With no other survivors, the scene ends here; it also ends when more than two are
            // found.
            if (ToDisplayHeros.Count > 2)
                yield break;
            if (ToDisplayHeros.Count == 0)
                yield break;
            yield return new WaitForSeconds(1f);
            //create the first hero
            GameObject hero1 = Instantiate(Instance.Team[ToDisplayHeros[0]].CurrentCostume.GetVisualPrefab().Object, new Vector3(-LanesWidth * 0.25f, 0f, 1) + RunnerDist, Quaternion.Euler(0, 180f, 0)) as GameObject;
            Animator animator1 = hero1.transform.GetChild(0).GetComponent<Animator>();
            animator1.Play("Intro");
            if (EndMissionTokenFx != null)
                Instantiate(EndMissionTokenFx, hero1.transform.position, Quaternion.identity);
            if (ToDisplayHeros.Count == 1)
                yield break;
            //creat the second hero
            yield return new WaitForSeconds(1f);
            GameObject hero2 = Instantiate(Instance.Team[ToDisplayHeros[1]].CurrentCostume.GetVisualPrefab().Object, new Vector3(LanesWidth * 0.25f, 0f, 1) + RunnerDist, Quaternion.Euler(0, 180f, 0)) as GameObject;
            Animator animator2 = hero2.transform.GetChild(0).GetComponent<Animator>();
            animator2.Play("Intro");
            if (EndMissionTokenFx != null)
                Instantiate(EndMissionTokenFx, hero2.transform.position, Quaternion.identity);
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Jumps to the intro's end state: main camera, visible runner, shield icon and boss bar.
        /// The boss bar is set only if it exists.
        /// </summary>
        IEnumerator SkipHeroIntroCoroutine()
        {
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            Runner.Instance.VisualTransform.gameObject.SetActive(true);
            if (Runner.Instance.HaveShield)
            {
                IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
                hud.ActivateShield(true);
            }

            if (CurrentBoss != null)
            {
                IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
                if (hud.BossProgressBar != null)
                {
                    hud.BossProgressBar.PointsCollected.Target = 0f;
                    hud.BossProgressBar.NextAttackLife.Target = CurrentBoss.Life * 0.33333f;
                    hud.BossProgressBar.BossLife.Target = CurrentBoss.Life;
                }
            }
            introIsDone = true;

            yield return null;
        }

        /// <summary>
        /// Stops the runner, fades the view to black, hides the HUD, and after 2 seconds raises
        /// OnTeamWiped.
        /// </summary>
        IEnumerator TeamDeadCoroutine()
        {
            Runner.Instance.StopRunning();
            Runner.Instance.Speed.Target = 0f;
            Runner.Instance.CurrentHero.ActivatePower.Use();

            Framework.OverridableCamera.Instance.ViewBlockerColor = Color.black;
            Framework.OverridableCamera.Instance.ViewBlockerOpacity.Target = 1f;
            Framework.OverridableCamera.Instance.ViewBlockerOpacity.Damping = 0.5f;

            if (Lobo.Instance != null && Lobo.Instance.IsActive)
            {
                Lobo.Instance.StopChasing();
            }

            IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
            if (hud != null)
            {
                hud.SetAllOff();
            }
            yield return new WaitForSeconds(2f);
            if (OnTeamWiped != null)
            {
                Instance.OnTeamWiped();
            }
        }

        /// <summary>
        /// Resets the saved count to 0 when an emblem was collected and adds 1 otherwise, then
        /// writes it to the active profile under the same key Deserialize reads.
        /// </summary>
        private void UpdateWithoutEmblemMission()
        {
            if (isEmblemCollected)
                nbMissionWithoutEmblem = 0;
            else
                nbMissionWithoutEmblem++;

            Preference.ActiveProfile.SetValue(NB_MISSION_WITHOUT_EMBLEM, nbMissionWithoutEmblem);
        }

        /// <summary>
        /// Lets the boss missile move at the runner's target speed. This happens only when there is
        /// a boss and a boss bar, and only while the missile's speed target is still below 0.01.
        /// </summary>
        private void WakeBoss()
        {
            if (CurrentBoss == null)
                return;

            IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
            if (hud.BossProgressBar == null)
                return;

            if (CurrentBoss.Missile.speed.Target < 0.01f)
                CurrentBoss.Missile.speed.Target = Runner.Instance.Speed.Target;
        }

        /// <summary>
        /// Drops the references to the current mission, chapter and boss data.
        /// </summary>
        public void ReleaseGameContent()
        {
            CurrentEndlessMissionData = null;
            CurrentChapter = null;
            currentMission = null;
            PreloadedBossEnv = null;
            BossFightInstance = null;
            CurrentBoss = null;
        }

        /// <summary>
        /// Concrete booster-to-count dictionary type used for activeBoosters.
        /// </summary>
        private class BoostersDictionary : UDictionary<BoostersType, int>
        {

        }

        #endregion
    }
}
