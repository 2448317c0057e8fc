/*
 * Defines a configurable challenge asset that counts gameplay and menu events toward a target.
 * Designer fields choose which challenge kinds are on, their targets, which items count, and an
 * optional limit to story or endless missions. Start subscribes to menu, justice-meter,
 * justice-reward and calendar events. StartGame subscribes to runner, game-manager and HUD events
 * and starts a delayed shield check. Each counting handler checks that the challenge is active and
 * its kind enabled, bumps a per-kind counter, copies it into progress and objective, and calls
 * Complete once the counter reaches the target; SetProgress and SetDefaultValues restore or zero
 * those counters.
 */
using UnityEngine;
using System.Collections;
using GridBasedRunner;
using System.Collections.Generic;
using System;
using IXSARIA;

/// <summary>
/// CreateAssetMenu lets instances be created as assets from the editor's Create menu under
/// Chalenge/GamePlay, each one configured through the inspector fields below.
/// </summary>
[CreateAssetMenu(fileName = "GamePlayChalenge", menuName = "Chalenge/GamePlay")]
public class GamePlayChalenge : Chalenge
{
    #region DT
    /// <summary>
    /// Every challenge kind is a toggle plus a target and sometimes a list of what counts. Several
    /// kinds can be on at once; any enabled kind that reaches its own target calls Complete, and
    /// progress shows whichever kind updated last.
    /// </summary>
    [Header("Run distance challenge")]
    [InspectorName("ON/OFF")]
    public bool UseRunChallenge;
    [Tooltip("The distance to reach")]
    public float RunDistance;
    /// <summary>
    /// An empty list counts all distance run; otherwise distance counts only while the hero's
    /// current power is one of these and is in use.
    /// </summary>
    [Tooltip("The run distance will count only while this power is active")]
    public List<Power> RunPowerToCountDistance;

    [Header("Jump challenge")]
    [InspectorName("ON/OFF")]
    public bool UseJumpChallenge;
    [Tooltip("Number of jumps to make")]
    public int UseJumpCount;

    [Header("Slide challenge")]
    [InspectorName("ON/OFF")]
    public bool UseSlideChallenge;
    [Tooltip("Number of Slide to make")]
    public int UseSlideCount;

    [Header("Ability challenge")]
    [InspectorName("ON/OFF")]
    public bool UseAbilityChallenge;
    [Tooltip("Number Time the ability must be used")]
    public int UseAbilityCount;
    [Tooltip("The ability to count")]
    public List<Ability> AbilityToCount;

    [Header("Power challenge")]
    [InspectorName("ON/OFF")]
    public bool UsePowerChallenge;
    [Tooltip("Number Time the power must be used")]
    public int UsePowerCount;
    [Tooltip("The Power to count")]
    public List<Power> PowerToCount;

    [Header("Collectable challenge")]
    [InspectorName("ON/OFF")]
    public bool UseCollectableChallenge;
    [Tooltip("Number collectable to collect")]
    public int NumColectableToGet;
    [Tooltip("the collectable to count")]
    public List<Collectable> CollectableTarget;


    [Header("Revive challenge")]
    [InspectorName("ON/OFF")]
    public bool UseReviveChallenge;
    [Tooltip("Number of revive to use")]
    public int NumReviveToUse;

    [Header("Use a gpi challenge")]
    [InspectorName("ON/OFF")]
    public bool UseUseGpiChallenge;
    [Tooltip("Number of time to use the gpi")]
    public int UseGpiCount;
    [Tooltip("The gpi to count")]
    public List<RunnerGPI> gpiToCountTheUse;

    [Header("Destroy a gpi challenge")]
    [InspectorName("ON/OFF")]
    public bool UseDestroyGpiChallenge;
    [Tooltip("Number of pi to destroy")]
    public int DestroyGpiCount;
    [Tooltip("The gpi to count")]
    public List<RunnerGPI> gpiToCountTheDestroys;

    [InspectorName("ON/OFF")]
    [Header("Booster challenge")]
    public bool UseBoosterChallenge;
    [Tooltip("Number of the booster to use")]
    public int NumBoostersToUse;
    [Tooltip("Type of booster to count")]
    public BoostersType boosterToCount;

    [Header("Visit Section Challenge")]
    public bool useSectionChallenge;
    public SECTION_TYPE sectionToVisit;
    public enum SECTION_TYPE { VIDEOS, NEWS, COMIC_BOOK, FACTS }
    public bool watchVideo;
    public int videoToWatch;

    [Header("Lobo challenge")]
    [InspectorName("ON/OFF")]
    public bool UseLoboChallenge;
    [Tooltip("Number of Lobo fight to win")]
    public int NumLoboFightToWin;

    [InspectorName("ON/OFF")]
    [Header("Costume challenge")]
    public bool UseCostumeChallenge;
    [Tooltip("Number of mission to win with costume")]
    public int NumMissionToWinWithCostume;

    [InspectorName("ON/OFF")]
    [Header("Mission Type challenge")]
    public bool UseMissionTypeChallenge;
    [Tooltip("Type of mission")]
    public Mission.MissionType MissionTypeToCount;
    [Tooltip("Number of mission type to win")]
    public int NumMissionTypeToWin;

    [Header("Mission challenge")]
    [InspectorName("ON/OFF")]
    public bool UseMissionChallenge;
    [Tooltip("Number of mission to win")]
    public int NumMissionToWin;

    [InspectorName("ON/OFF")]
    [Header("Justice reward challenge")]
    public bool UseJusticeRewardChallenge;
    [Tooltip("Rewards to collect")]
    public int NumJusticeRewardToWin;

    /// <summary>
    /// Has no count field; completes when the justice meter reaches 1.
    /// </summary>
    [InspectorName("ON/OFF")]
    [Header("Justice Meter challenge")]
    public bool UseJusticeMeterChallenge;

    [InspectorName("ON/OFF")]
    [Header("Daily gift challenge")]
    public bool UseDailyGiftChallenge;
    [Tooltip("Gifts to collect")]
    public int NumDailyGiftToWin;
    public enum MISSION_MODE { ANY, ENDLESS, STORY, }
    /// <summary>
    /// STORY ignores events during endless missions and ENDLESS ignores them outside endless
    /// missions. The justice reward, justice meter, daily gift and section handlers do not check
    /// this mode.
    /// </summary>
    [Header("Challenge mode")]
    public MISSION_MODE RestrictedToMode;
    #endregion

    /// <summary>
    /// Value reported as Progress. Handlers overwrite it with the counter of the kind they track;
    /// video watching increments it directly instead.
    /// </summary>
    [NonSerialized]
    private int progress;
    /// <summary>
    /// Progress as it stood when the last game started, taken in StartGame and reported as
    /// OldProgress.
    /// </summary>
    private int oldProgress;
    /// <summary>
    /// Target reported as Objective. It starts from SetProgress and is refreshed by every counting
    /// handler.
    /// </summary>
    private int objective;
    /// <summary>
    /// Per-kind counters: SetProgress loads the saved value into each enabled kind's counter and
    /// SetDefaultValues zeroes them all.
    /// </summary>
    private int NumBoostersUsed;
    private int NumLoboFightWon;
    private int NumMissionTypeWon;
    private int NumMissionWon;
    private int NumLMissionWonWithCostume;
    private int AbilityUsed;
    private int SlideUsed;
    /// <summary>
    /// Kept as a float so fractional run distances add up; progress rounds it for display.
    /// </summary>
    private float RunDistanceDone;
    private int JumpUsed;
    private int PowerUsed;
    private int ColectableGot;
    private int ReviveUsed;
    private int UsedGpiCount;
    private int DestroyedGpiCount;
    private int UsedDoubleJump;
    private int UsedShield;
    private int BossFightWon;
    private int NumJusticeRewardWon;
    private int NumDailyGiftWon;
    private WaitForEndOfFrame wait;
    /// <summary>
    /// Gives the description with every placeholder in replaceList swapped for the objective. For
    /// example, "Jump [jumps] times" with an objective of 20 becomes "Jump 20 times".
    /// </summary>
    public override string ReplacedDescription {
    
        get {

            string formated = (string)Description;

            for (int i = 0; i < replaceList.Length; i++)
            {
                // Every placeholder gets the same number, so a description containing two
                // different placeholders shows the objective in both places.
                formated = formated.Replace(replaceList[i], Objective.ToString());
            }

            return formated;
        }
    
    }

    /// <summary>
    /// Placeholders searched for in the description. A placeholder missing from the text leaves it
    /// unchanged.
    /// </summary>
    string[] replaceList = { "[distance]",
                             "[bigTokens]",
                             "[lasers]",
                             "[targets]",
                             "[boosters]",
                             "[trampolines]",
                             "[bombs]",
                             "[jumps]",
                             "[tokens]",
                             "[hoops]",
                             "[obstacles]",
                             "[hacking]",
                             "[drones]",
                             "[wins]",
                             "[batarangs]",
                             "[powerCells]",
                             "[vials]",
                             "[x]"
                            };

    public override int Progress {
        get {
            return progress;
        }            
    }

    public override int OldProgress {
        get {
            return oldProgress;
        }            
    }

    public override int Objective {
        get { return objective; }
    }

    /// <summary>
    /// Restores a saved count into the counter of each enabled challenge kind. The objective starts
    /// at 1, which is what the section and justice meter challenges use because they have no count
    /// field; a watch-video challenge takes its videoToWatch. When several kinds are enabled, the
    /// objective comes from the last enabled block in this order.
    /// </summary>
    public void SetProgress(int progress) {

        // The same saved value is written into every enabled kind's counter below, so two enabled
        // kinds both resume from it.
        this.progress = progress;
        objective = 1;

        if (UseRunChallenge) {
            RunDistanceDone = progress;
            // The float distance target is rounded, so 250.6 gives an objective of 251.
            objective = Mathf.RoundToInt(RunDistance);
        }

        if (UseJumpChallenge) {
            JumpUsed = progress;
            objective = UseJumpCount;
        }

        if (UseSlideChallenge) {
            SlideUsed = progress;
            objective = UseSlideCount;
        }

        if (UseAbilityChallenge) {
            AbilityUsed = progress;
            objective = UseAbilityCount;
        }

        if (UsePowerChallenge) {
            PowerUsed = progress;
            objective = UsePowerCount;
        }

        if (UseCollectableChallenge) {
            ColectableGot = progress;
            objective = NumColectableToGet;
        }           

        if (UseReviveChallenge) {
            ReviveUsed = progress;
            objective = NumReviveToUse;
        }           

        if (UseUseGpiChallenge) {
            UsedGpiCount = progress;
            objective = UseGpiCount;
        }

        if (UseDestroyGpiChallenge) {
            DestroyedGpiCount = progress;
            objective = DestroyGpiCount;
        }

        if (UseBoosterChallenge) {
            NumBoostersUsed = progress;
            objective = NumBoostersToUse;
        }           

        if (UseLoboChallenge) {
            NumLoboFightWon = progress;
            objective = NumLoboFightToWin;
        }          

        if (UseCostumeChallenge) {
            NumLMissionWonWithCostume = progress;
            objective = NumMissionToWinWithCostume;
        }            

        if (UseMissionTypeChallenge) {
            NumMissionTypeWon = progress;
            objective = NumMissionTypeToWin;
        }            

        if (UseMissionChallenge) {
            NumMissionWon = progress;
            objective = NumMissionToWin;
        }           

        if (UseJusticeRewardChallenge) {
            NumJusticeRewardWon = progress;
            objective = NumJusticeRewardToWin;
        }

        if (UseDailyGiftChallenge) {
            NumDailyGiftWon = progress;
            objective = NumDailyGiftToWin;
        }

        // Video watching keeps no separate counter; OnVideoWatch increments progress, so it
        // continues from the value stored above.
        if (useSectionChallenge && watchVideo) {
            objective = videoToWatch;
        }

        
        
    }



    /// <summary>
    /// Zeroes progress, the snapshot and every counter. The objective is left as it was until
    /// SetProgress or a handler sets it again.
    /// </summary>
    public void SetDefaultValues() {

        progress = 0;
        oldProgress = 0;
        NumBoostersUsed = 0;
        NumLoboFightWon = 0;
        NumMissionTypeWon = 0;
        NumMissionWon = 0;
        NumLMissionWonWithCostume = 0;
        AbilityUsed = 0;
        SlideUsed = 0;
        RunDistanceDone = 0;
        JumpUsed = 0;
        PowerUsed = 0;
        ColectableGot = 0;
        ReviveUsed = 0;
        UsedGpiCount = 0;
        DestroyedGpiCount = 0;
        UsedDoubleJump = 0;
        UsedShield = 0;
        BossFightWon = 0;
        NumJusticeRewardWon = 0;
        NumDailyGiftWon = 0;
        
    }

    /// <summary>
    /// Subscribes to the menu and meta-game events. Removing each handler before adding it keeps a
    /// single subscription when Start runs again, since removing a delegate that was never added
    /// does nothing.
    /// </summary>
    public override void Start() {

        base.Start();

        VideoManager.onPlayVideo -= OnVideoWatch;
        VideoManager.onPlayVideo += OnVideoWatch;

        VideoSelection.onVideoSelectionScreen -= OnVideoSectionEntered;
        VideoSelection.onVideoSelectionScreen += OnVideoSectionEntered;

        NewsScreen.onNewsSelectionScreen -= OnNewsSectionEntered;
        NewsScreen.onNewsSelectionScreen += OnNewsSectionEntered;

        ComicsScreen.onComicsSelectionScreen -= OnComicsSectionEntered;
        ComicsScreen.onComicsSelectionScreen += OnComicsSectionEntered;

        BiosScreen.onBiosSelectionScreen -= OnFactSectionEntered;
        BiosScreen.onBiosSelectionScreen += OnFactSectionEntered;

        // VillainManager.Instance and CalendarManager.Instance must already exist when Start runs,
        // because they are dereferenced here.
        VillainManager.Instance.OnJusticeMeterUpdated -= OnJusticeMeterUpdated;
        VillainManager.Instance.OnJusticeMeterUpdated += OnJusticeMeterUpdated;

        VillainManager.Instance.OnJusticeRewardAwarded -= JusticeRewardCollected;
        VillainManager.Instance.OnJusticeRewardAwarded += JusticeRewardCollected;

        CalendarManager.Instance.OnDailyRewardAwarded -= DailyGiftCollected;
        CalendarManager.Instance.OnDailyRewardAwarded += DailyGiftCollected;
        
    }

    protected override void StartGame() {

        base.StartGame();

        // Snapshot before any in-game event can change progress.
        oldProgress = progress;

        // Register The Event
        Runner.Instance.OnRun -= Run;
        Runner.Instance.OnPassZ_Cell -= PassZ_Cell;
        Runner.Instance.OnStopRunning -= StopRunning;
        Runner.Instance.OnStartRunning -= StartRunning;
        Runner.Instance.OnModuleFinished -= ModuleFinished;
        Runner.Instance.OnChangeCell -= ChangeCell;
        Runner.Instance.OnJump -= Jump;
        Runner.Instance.OnDblJump -= DblJump;
        Runner.Instance.OnDash -= Dash;
        Runner.Instance.OnGetHit -= GetHit;
        Runner.Instance.OnStumble -= Stumble;
        Runner.Instance.OnLanding -= Landing;
        Runner.Instance.OnSliide -= Slide;
        Runner.Instance.OnUseAbililty -= UseAbility;
        Runner.Instance.OnUsePower -= UsePower;
        Runner.Instance.OnCollect -= Collectable;
        RunnerGameManager.Instance.OnRunnerGpiDestroyed -= GpiDestroyed;
        RunnerGameManager.Instance.OnRunnerGpiUsed -= GpiUsed;
        IngameHudScreen.OnRevive -= Revive;
        IngameHudScreen.OnRevive -= ReviveBoosterUsed;
        IngameHudScreen.OnLeagueFuryUsed -= LeagueFuryUsed;
        IngameHudScreen.OnLoboEnded -= LoboFightEnded;
        GameManager.Instance.OnMissionEnded -= MissionEnded;
        
     

        // Each handler is added once after the removals above, so repeated StartGame calls still
        // count each event one time.
        Runner.Instance.OnRun += Run;
        Runner.Instance.OnPassZ_Cell += PassZ_Cell;
        Runner.Instance.OnStopRunning += StopRunning;
        Runner.Instance.OnStartRunning += StartRunning;
        Runner.Instance.OnModuleFinished += ModuleFinished;
        Runner.Instance.OnChangeCell += ChangeCell;
        Runner.Instance.OnJump += Jump;
        Runner.Instance.OnDblJump += DblJump;
        Runner.Instance.OnDash += Dash;
        Runner.Instance.OnGetHit += GetHit;
        Runner.Instance.OnStumble += Stumble;
        Runner.Instance.OnLanding += Landing;
        Runner.Instance.OnSliide += Slide;
        Runner.Instance.OnUseAbililty += UseAbility;
        Runner.Instance.OnUsePower += UsePower;
        Runner.Instance.OnCollect += Collectable;
        RunnerGameManager.Instance.OnRunnerGpiDestroyed += GpiDestroyed;
        RunnerGameManager.Instance.OnRunnerGpiUsed += GpiUsed;
        // OnRevive drives both Revive and ReviveBoosterUsed, so one revive can advance a revive
        // challenge and a booster challenge.
        IngameHudScreen.OnRevive += Revive;
        IngameHudScreen.OnRevive += ReviveBoosterUsed;
        IngameHudScreen.OnLeagueFuryUsed += LeagueFuryUsed;
        IngameHudScreen.OnLoboEnded += LoboFightEnded;
        GameManager.Instance.OnMissionEnded += MissionEnded;

        // The shield check runs once per game, five seconds after start, on the game manager's
        // coroutine runner.
        GameManager.Instance.StartCoroutine(CheckShield());
    }

    private void InitAllProgressAndObjectives () {

        Run(null, 0);
        PassZ_Cell();
        StopRunning();
        StartRunning();
        ModuleFinished();
        ChangeCell();
        Jump();
        DblJump();
        Dash();
        GetHit();
        Stumble();
        Landing();
        Slide();
        UseAbility(null, null);
        UsePower(null, null);
        Collectable(null, null);
        GpiDestroyed(null, null);
        GpiUsed(null, null);
        Revive();      
    }

    IEnumerator ShowChallenge()
    {
        var hud = Framework.UI.UIManager.GetInstance<IngameHudScreen>();
        if (hud == null)
            yield return wait;
        hud.ChallengeStarted(this);

    }

    /// <summary>
    /// Waits five seconds and then makes the single shield check that counts a shield as a booster
    /// use.
    /// </summary>
    IEnumerator CheckShield() {
    
        yield return new WaitForSeconds(5f);

        IsShieldActive();
    }

    #region DT DID
    /// <summary>
    /// Counts each slide; the early returns filter out an inactive challenge, a disabled kind or
    /// the wrong mission mode.
    /// </summary>
    private void Slide()
    {
        if (!IsActive)
            return;

        if (!UseSlideChallenge)
            return;

        // STORY skips endless missions and ENDLESS skips the rest, while ANY passes both. The same
        // pair of checks guards every run-time counter below.
        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        SlideUsed++;

        progress = SlideUsed;
        objective = Mathf.RoundToInt(UseSlideCount);

        if (SlideUsed >= UseSlideCount)
            Complete();
    }

    /// <summary>
    /// Removes only the subscriptions made in Start. The handlers added in StartGame stay
    /// subscribed, and each of them returns early while IsActive is false.
    /// </summary>
    void RemoveListener() {

        VideoManager.onPlayVideo -= OnVideoWatch;
        VideoSelection.onVideoSelectionScreen -= OnVideoSectionEntered;
        NewsScreen.onNewsSelectionScreen -= OnNewsSectionEntered;
        ComicsScreen.onComicsSelectionScreen -= OnComicsSectionEntered;
        BiosScreen.onBiosSelectionScreen -= OnFactSectionEntered;
        VillainManager.Instance.OnJusticeMeterUpdated -= OnJusticeMeterUpdated;
        VillainManager.Instance.OnJusticeRewardAwarded -= JusticeRewardCollected;
        CalendarManager.Instance.OnDailyRewardAwarded -= DailyGiftCollected;
    }

    public override void StopChallenge(bool isComplete)
    {           

        base.StopChallenge(isComplete);
        RemoveListener();      
        
    }

    /// <summary>
    /// Ending the challenge through Complete or StopChallenge runs the base logic first and then
    /// drops the menu and meta-game listeners.
    /// </summary>
    public override void Complete()
    {
        base.Complete();
        RemoveListener();
    }

    /// <summary>
    /// Adds the distance reported by the runner, optionally only while a listed power is active.
    /// For example, with RunDistance 500, reports of 300 and 199.6 leave 499.6: progress shows 500,
    /// yet the challenge is not complete.
    /// </summary>
    private void Run(object o, float dist)
    {
        if (!IsActive)
            return;

        if (!UseRunChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        
        // A non-empty power list means plain running adds nothing; distance counts only while the
        // hero's current power matches an entry and reports IsInUse.
        if (RunPowerToCountDistance.Count != 0 && Runner.Instance != null)
        {
            Power CurrentPower = Runner.Instance.CurrentHero.CurrentPower;

            for (int i = 0; i < RunPowerToCountDistance.Count; i ++)
            {
                var power = RunPowerToCountDistance[i];
                if (power == null)
                    continue;

                if (CurrentPower == power) {
                    if (CurrentPower.IsInUse)
                        RunDistanceDone += dist;
                }
            }
        } else {
            RunDistanceDone += dist;
        }


        progress = Mathf.RoundToInt(RunDistanceDone);
        objective = Mathf.RoundToInt(RunDistance);

        // Completion compares the unrounded float, not the rounded progress.
        if (RunDistanceDone >= RunDistance)
            Complete();
    }
    
    private void PassZ_Cell()
    {
        if (!IsActive)
            return;          
    }
    
    private void StopRunning()
    {
        if (!IsActive)
            return;
    }
    
    private void StartRunning()
    {
        if (!IsActive)
            return;
    }

    private void ModuleFinished()
    {
        if (!IsActive)
            return;          
    }

    private void ChangeCell()
    {
        if (!IsActive)
            return;          
    }

    /// <summary>
    /// Counts a collected item when it matches any target entry, then refreshes progress and checks
    /// the target.
    /// </summary>
    private void Collectable(object o, object collectable)
    {
        if (!IsActive)
            return;

        if (!UseCollectableChallenge)
            return;         

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        Collectable clt = collectable as Collectable;
        // GetType gives the exact runtime type, so an item of a subclass does not match an entry
        // of its base class.
        Type cltType = clt.GetType();

        for (int i = 0; i < CollectableTarget.Count; i++)
        {
            var cl = CollectableTarget[i];
            if (cl == null)
                continue;

            Type clType = cl.GetType();
                
            if (cltType == clType) {
                if (clt is Token && cl is Token) { 
                    // Big tokens match only big-token entries and small tokens only small ones. A
                    // big token against entries [small token, big token] counts on the second
                    // entry.
                    if ((clt as Token).IsBigToken && (cl as Token).IsBigToken || 
                        !(clt as Token).IsBigToken && !(cl as Token).IsBigToken) {
                            ColectableGot++;
                            // Breaking after the first match makes one collected item count at
                            // most once, however many entries match.
                            break;
                    }                          

                } else if (clt is MissionToken && cl is MissionToken) {

                    // Mission tokens match only when both ability flags agree with the entry's.
                    if ((clt as MissionToken).CanOnlyUseAbilityToCollect == (cl as MissionToken).CanOnlyUseAbilityToCollect &&
                        (clt as MissionToken).CanBeCollectedByAbility == (cl as MissionToken).CanBeCollectedByAbility) {

                        ColectableGot++;
                        break;
                    }

                } else {

                    // Any other matching type counts by type alone.
                    ColectableGot++;
                    break;
                }                    


            }

        }
          
        progress = ColectableGot;
        objective = NumColectableToGet;

        if (ColectableGot >= NumColectableToGet) 
            Complete();
    }
    #endregion

    #region Watch Video Section
    /// <summary>
    /// Counts played videos by incrementing progress itself. With videoToWatch 3 and a restored
    /// progress of 1, two more plays complete the challenge.
    /// </summary>
    void OnVideoWatch() {
    
        if (!IsActive)
            return;

        if (!useSectionChallenge)
            return;

        if (sectionToVisit != SECTION_TYPE.VIDEOS)
            return;

        if (!watchVideo)
            return;

        progress++;
        objective = videoToWatch;

        if (progress >= objective)
            Complete();
    }

    /// <summary>
    /// Entering the video section completes the challenge at once, unless it is one of watching
    /// videos: those count the videos played (OnVideoWatch).
    /// </summary>
    void OnVideoSectionEntered() {
    
        if (!IsActive)
            return;

        if (!useSectionChallenge)
            return;

        if (sectionToVisit != SECTION_TYPE.VIDEOS || watchVideo)
            return;

        progress = 1;
        objective = 1;

        Complete();

    }

    /// <summary>
    /// Completes as soon as the news section is entered. Unlike the video section, watchVideo is
    /// not checked here.
    /// </summary>
    void OnNewsSectionEntered() {

        if (!IsActive)
            return;

        if (!useSectionChallenge)
            return;

        if (sectionToVisit != SECTION_TYPE.NEWS)
            return;

        progress = 1;
        objective = 1;
        Debug.Log ("COMPLETE CHALLENGE");
        Complete();

    }

    /// <summary>
    /// Completes as soon as the comics section is entered.
    /// </summary>
    void OnComicsSectionEntered() {

        if (!IsActive)
            return;

        if (!useSectionChallenge)
            return;

        if (sectionToVisit != SECTION_TYPE.COMIC_BOOK)
            return;

        progress = 1;
        objective = 1;

        Complete();

    }

    /// <summary>
    /// Completes as soon as the facts section is entered.
    /// </summary>
    void OnFactSectionEntered() {

        if (!IsActive)
            return;

        if (!useSectionChallenge)
            return;

        if (sectionToVisit != SECTION_TYPE.FACTS)
            return;

        progress = 1;
        objective = 1;

        Complete();

    }
    #endregion

    /// <summary>
    /// Completes once the justice meter is full. The mission mode is not checked.
    /// </summary>
    void OnJusticeMeterUpdated(object o, float meterLevel) {

        if (!IsActive)
            return;

        if (!UseJusticeMeterChallenge)
            return;

        // Continues only when the level is at least 1 or within float tolerance of it. A level of
        // 0.9999999 completes; 0.95 returns.
        if (!Mathf.Approximately(meterLevel, 1) && meterLevel < 1)
            return;

        progress = 1;
        objective = 1;
        Complete();
    }

    /// <summary>
    /// Counts each jump the runner reports; double jumps go to the booster handler, not here.
    /// </summary>
    private void Jump()
    {
        if (!IsActive)
            return;

        if (!UseJumpChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        JumpUsed++;

        progress = JumpUsed;
        objective = UseJumpCount;


        if (JumpUsed >= UseJumpCount)
            Complete();

    }

    /// <summary>
    /// Counts one booster use if the runner has a shield when checked. For a booster type other
    /// than ANY or NONE nothing is added, but progress is still refreshed, and a target of 0 or
    /// less completes.
    /// </summary>
    private void IsShieldActive() {
    
        if (!IsActive)
            return;

        if (!UseBoosterChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;
        Debug.Log("Only once??");

        if (boosterToCount == BoostersType.ANY || boosterToCount == BoostersType.NONE) {

            if (Runner.Instance != null && Runner.Instance.HaveShield)
                NumBoostersUsed++;
        }

        progress = NumBoostersUsed;
        objective = NumBoostersToUse;

        if (NumBoostersUsed >= NumBoostersToUse)
            Complete();
    }

    /// <summary>
    /// A double jump counts as a booster use when the booster type is ANY or DOUBLE_JUMP; it does
    /// not advance the jump counter.
    /// </summary>
    private void DblJump()
    {
        if (!IsActive)
            return;            

        if (!UseBoosterChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (boosterToCount == BoostersType.ANY || boosterToCount == BoostersType.DOUBLE_JUMP)
            NumBoostersUsed++;

        progress = NumBoostersUsed;
        objective = NumBoostersToUse;


        if (NumBoostersUsed >= NumBoostersToUse)
            Complete();
    }

    /// <summary>
    /// A revive counts as a booster use when the booster type is ANY or REVIVES.
    /// </summary>
    private void ReviveBoosterUsed()
    {
        if (!IsActive)
            return;            

        if (!UseBoosterChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (boosterToCount == BoostersType.ANY || boosterToCount == BoostersType.REVIVES)
            NumBoostersUsed++;

        progress = NumBoostersUsed;
        objective = NumBoostersToUse;

        if (NumBoostersUsed >= NumBoostersToUse)
            Complete();
    }

    /// <summary>
    /// A league fury use counts as a booster use when the booster type is ANY or LEAGUE_FURY.
    /// </summary>
    private void LeagueFuryUsed()
    {
        if (!IsActive)
            return;
        
        if (!UseBoosterChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (boosterToCount == BoostersType.ANY || boosterToCount == BoostersType.LEAGUE_FURY)
            NumBoostersUsed++;

        progress = NumBoostersUsed;
        objective = NumBoostersToUse;

        if (NumBoostersUsed >= NumBoostersToUse)
            Complete();
    }

    /// <summary>
    /// Increments on every fight-ended event from the HUD; no outcome is passed to this handler.
    /// </summary>
    private void LoboFightEnded() 
    {
        if (!IsActive)
            return;

        if (!UseLoboChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        NumLoboFightWon++;
        progress = NumLoboFightWon;
        objective = NumLoboFightToWin;

        if (NumLoboFightWon >= NumLoboFightToWin)
            Complete();
    }

    /// <summary>
    /// Routes a finished mission to the costume, mission-type and mission-count checks. Mode
    /// filtering uses the ended mission's flag rather than the current mission.
    /// </summary>
    private void MissionEnded(Mission mission, bool isCompleted, bool isCostumeEquipped) 
    {
        if (!IsActive)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && mission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !mission.isEndless)
            return;

        // An endless mission always counts as completed, since it is treated as won whenever it
        // ends.
        if (mission.isEndless)
            isCompleted = true;

        // Each validator may call Complete; when several kinds are on, progress ends up showing
        // the last one that counted.
        ValidateMissionWonWithCostume(isCompleted, isCostumeEquipped);

        ValidateMissionType(mission.Mission_Type, isCompleted);

        ValidateMissionWon(isCompleted);

    }

    /// <summary>
    /// Counts only completed missions finished with a costume equipped.
    /// </summary>
    private void ValidateMissionWonWithCostume(bool isCompleted, bool isCostumeEquipped) 
    {
        if (!UseCostumeChallenge)
            return;

        if (!isCompleted)
            return;

        if (!isCostumeEquipped)
            return;

        NumLMissionWonWithCostume++;
        progress = NumLMissionWonWithCostume;
        objective = NumMissionToWinWithCostume;

        if (NumLMissionWonWithCostume >= NumMissionToWinWithCostume)
            Complete();
    }

    /// <summary>
    /// Counts only completed missions whose type equals MissionTypeToCount.
    /// </summary>
    private void ValidateMissionType(Mission.MissionType type, bool isCompleted) 
    {
        if (!UseMissionTypeChallenge)
            return;

        if (!isCompleted)
            return;

        if (type != MissionTypeToCount)
            return;

        NumMissionTypeWon++;
        progress = NumMissionTypeWon;
        objective = NumMissionTypeToWin;

        if (NumMissionTypeWon >= NumMissionTypeToWin)
            Complete();
    }

    /// <summary>
    /// Counts every completed mission that passed the mode filter.
    /// </summary>
    private void ValidateMissionWon(bool isCompleted) 
    {
        if (!UseMissionChallenge)
            return;

        if (!isCompleted)
            return;

        NumMissionWon++;
        progress = NumMissionWon;
        objective = NumMissionToWin;

        if (NumMissionWon >= NumMissionToWin)
            Complete();
    }

    /// <summary>
    /// Counts each justice reward awarded, with no mission-mode filter.
    /// </summary>
    private void JusticeRewardCollected() 
    {
        if (!IsActive)
            return;

        if (!UseJusticeRewardChallenge)
            return;

        NumJusticeRewardWon++;
        progress = NumJusticeRewardWon;
        objective = NumJusticeRewardToWin;

        if (NumJusticeRewardWon >= NumJusticeRewardToWin)
            Complete();
    }

    /// <summary>
    /// Counts each daily calendar reward awarded, with no mission-mode filter.
    /// </summary>
    private void DailyGiftCollected() 
    {
        if (!IsActive)
            return;

        if (!UseDailyGiftChallenge)
            return;

        NumDailyGiftWon++;
        progress = NumDailyGiftWon;
        objective = NumDailyGiftToWin;

        if (NumDailyGiftWon >= NumDailyGiftToWin)
            Complete();
    }

    private void Dash()
    {
        if (!IsActive)
            return;
    }
    
    private void GetHit()
    {
        if (!IsActive)
            return;
    }
    
    private void Stumble()
    {
        if (!IsActive)
            return;
    }
    
    private void Landing()
    {
        if (!IsActive)
            return;
    }

    /// <summary>
    /// Counts a destroyed game-play item that matches an entry in gpiToCountTheDestroys.
    /// </summary>
    public void GpiDestroyed(object o, object runnerGpi)
    {
        if (!IsActive)
            return;
        
        if (!UseDestroyGpiChallenge)
            return;
     
        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        RunnerGPI gpi = runnerGpi as RunnerGPI;
        Type gpiType = gpi.GetType();

        for (int i = 0; i < gpiToCountTheDestroys.Count; i++) {
            var gp = gpiToCountTheDestroys[i];
            if (gp == null)
                continue;

            Type gpType = gp.GetType();

            if (gpiType == gpType) {

                // Defuse mission tokens skip the ability-flag comparison and count by type alone;
                // other mission tokens must agree on both flags.
                if (!(gpi is DefuseMissionToken) && gpi is MissionToken && gp is MissionToken) {

                    if ((gpi as MissionToken).CanOnlyUseAbilityToCollect == (gp as MissionToken).CanOnlyUseAbilityToCollect &&
                        (gpi as MissionToken).CanBeCollectedByAbility == (gp as MissionToken).CanBeCollectedByAbility) {

                        DestroyedGpiCount++;
                        // Breaking after the first match limits each destroyed item to one count.
                        break;
                    }
                    

                } else {

                    DestroyedGpiCount++;
                    break;
                }
                
            }
        }

        progress = DestroyedGpiCount;
        objective = DestroyGpiCount;

        if (DestroyedGpiCount >= DestroyGpiCount)
            Complete();
    }

    /// <summary>
    /// Counts a used game-play item against gpiToCountTheUse.
    /// </summary>
    public void GpiUsed(object o, object runnerGpi)
    {
        if (!IsActive)
            return;

        if (!UseUseGpiChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        RunnerGPI gpi = runnerGpi as RunnerGPI;
        Type gpiType = gpi.GetType();

        for (int i = 0; i < gpiToCountTheUse.Count; i++) {
            var gp = gpiToCountTheUse[i];
            if (gp == null)
                continue;

            Type gpType = gp.GetType();

            // There is no break, so each matching entry adds one. Two entries of the same type
            // make a single use add 2.
            if (gpiType == gpType)
                UsedGpiCount++;
        }

        progress = UsedGpiCount;
        objective = UseGpiCount;

        if (UsedGpiCount >= UseGpiCount)
            Complete();
    }

    /// <summary>
    /// Counts ability uses by comparing the used ability's name with each listed ability's name.
    /// </summary>
    public void UseAbility(object o, object ability)
    {
        if (!IsActive)
            return;
        
        if (!UseAbilityChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        string abilityName = (ability as Ability).name;

        for (int i = 0; i < AbilityToCount.Count; i ++)
        {
            var abi = AbilityToCount[i];
            if (abi == null)
                continue;

            string abiname = abi.name;

            // Every entry with an equal name adds one, so duplicate entries count one use more
            // than once.
            if (abilityName == abiname)
                AbilityUsed++;

        }

        progress = AbilityUsed;
        objective = UseAbilityCount;

        if (AbilityUsed >= UseAbilityCount)
            Complete();

    }

    /// <summary>
    /// Counts power uses by name, the same way UseAbility counts abilities, including duplicate
    /// entries counting more than once.
    /// </summary>
    public void UsePower(object o, object power)
    {
        if (!IsActive)
            return;

        if (!UsePowerChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        string powerName = (power as Power).name;
        for (int i = 0; i < PowerToCount.Count; i ++) {

            var pow = PowerToCount[i];
            if (pow == null)
                continue;

            string powerName2 = pow.name;

            if (powerName == powerName2)
                PowerUsed++;

        }

        progress = PowerUsed;
        objective = UsePowerCount;

        if (PowerUsed >= UsePowerCount)
            Complete();
    }

    /// <summary>
    /// Counts each revive from the HUD's OnRevive event, which also feeds ReviveBoosterUsed.
    /// </summary>
    public void Revive()
    {
        if (!IsActive)
            return;

        if (!UseReviveChallenge)
            return;

        if (RestrictedToMode == MISSION_MODE.STORY && RunnerGameManager.Instance.currentMission.isEndless)
            return;

        if (RestrictedToMode == MISSION_MODE.ENDLESS && !RunnerGameManager.Instance.currentMission.isEndless)
            return;

        ReviveUsed++;

        progress = ReviveUsed;
        objective = NumReviveToUse;

        if (ReviveUsed >= NumReviveToUse)
            Complete();


    }
}
