/*
 * Drives the end-of-mission results view. Init records endless leaderboard scores and sends
 * analytics. It then fills the win, lose or endless panel, works out the tokens earned and the
 * resulting XP, and saves the profile. After that it starts AddBonus, a coroutine that steps the
 * view's Animator through its intro states while counting tokens up and filling the XP bar one
 * level at a time. AddBonus starts at once, or after RewardManager reports the mission reward
 * given. The Animator stays frozen until the blind bag and any costume or emblem screens are
 * dismissed. The XP fields carry state between SetUpLevel and the level coroutines, and
 * SkipAnimation stops these coroutines and grants the remaining XP without the fill animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;
using Framework.Audio;
using Framework.Manager;
using Framework;
using Framework.Core;
using GridBasedRunner;
using Framework.Localization;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace IXSARIA
{
    /// <summary>
    /// Results view. Init must receive a MissionResultInfo, because it reads Mission and
    /// missionData from the cast result without a null check.
    /// </summary>
    public class MissionResultScreen : View
    {
        #region INSPECTOR

        /// <summary>
        /// Each of these three animators plays the top objective panel for one outcome. AddBonus
        /// triggers "Show" on the one that matches the result and waits for that panel's idle
        /// state.
        /// </summary>
        [SerializeField]
        private Animator missionObjectiveWinAnimator;
        [SerializeField]
        private Animator missionObjectiveLoseanimator;
        [SerializeField]
        private Animator endlessAnimator;

        /// <summary>
        /// Tint for the objective bar's filler on a completed mission; AddBonus and SkipAnimation
        /// both apply it.
        /// </summary>
        [SerializeField]
        private Color winningBarColor;
        [SerializeField]
        private GameObject buttonsPanel;
        [SerializeField]
        private GameObject oneItemContainer;
        [SerializeField]
        private GameObject playButton;
        [SerializeField]
        private GameObject retryButtons;
        [SerializeField]
        private GameObject twoItemContainer;
        [SerializeField]
        private Image levelBarFill;
        /// <summary>
        /// SetCompletedFailedPanel computes barPercentageToReach only while this is assigned.
        /// </summary>
        [SerializeField]
        private ProgressBarFilling progressBarFiller;
        [SerializeField]
        private RawImage loseMissionIcon;
        [SerializeField]
        private RawImage oneItemIcon;
        [SerializeField]
        private RawImage twoItemFxImage;
        [SerializeField]
        private RawImage twoItemIcon;
        [SerializeField]
        private RawImage twoItemSilhouette;
        [SerializeField]
        private RawImage winOneItemIcon;
        /// <summary>
        /// Left anchor for the current-XP text; SetFillBar places the text at this x plus the
        /// filled width of the level bar.
        /// </summary>
        [SerializeField]
        private RectTransform currentTextStartingPos;
        /// <summary>
        /// Marker that SetFillBar slides along the level bar, offset from tokenStartingPos by the
        /// filled width.
        /// </summary>
        [SerializeField]
        private RectTransform levelToken;
        [SerializeField]
        private RectTransform losePanel;
        [SerializeField]
        private RectTransform tokenStartingPos;
        [SerializeField]
        private RectTransform winPanel;
        [SerializeField]
        private RectTransform endlessPanel;
        /// <summary>
        /// Story missions use three boxes: mission bonus (missionCompletedTxt), collected tokens
        /// (this field) and first-try bonus. Endless missions show objective tokens in box one,
        /// hide box two and reuse firstTryBonusTxt in box three for collected tokens.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI collectedTokensTxt;
        [SerializeField]
        private TextMeshProUGUI currentLevelText;
        [SerializeField]
        private TextMeshProUGUI firstTryBonusTxt;
        [SerializeField]
        private TextMeshProUGUI missionCompleteText;
        [SerializeField]
        private TextMeshProUGUI missionCompletedTxt;
        /// <summary>
        /// Running token total, updated every frame by AddMissionTokensAnim.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI numberTokensTxt;
        [SerializeField]
        private TextMeshProUGUI failedObjectiveText;
        [SerializeField]
        private TextMeshProUGUI progressBarText;
        [SerializeField]
        private TextMeshProUGUI textCurrentXP;
        [SerializeField]
        private TextMeshProUGUI textNextLevelXP;
        [SerializeField]
        private TextMeshProUGUI winObjectiveCount;
        [SerializeField]
        private TextMeshProUGUI loseObjectiveCount;
        /// <summary>
        /// Assigned straight to missionCompleteText.text in SetCompletedFailedPanel; which one is
        /// used depends on the result.
        /// </summary>
        [SerializeField]
        private TextID missionCompletedTextID;
        [SerializeField]
        private TextID missionFailedTextID;
        [SerializeField]
        private GameObject missionObjectiveProgressBar;
        /// <summary>
        /// Disabled in Init and re-enabled by OnBlindbagClose; SkipAnimation hides its GameObject.
        /// </summary>
        [SerializeField]
        private UButton skipButton;
        /// <summary>
        /// Resized to 2500 by 2500 in Start when the UI uses the tall layout.
        /// </summary>
        public RectTransform background;
        public GameObject btnLeaderboard;

        [SerializeField]
        private TextMeshProUGUI xpBoxTitle;
        /// <summary>
        /// Box two's frame images; InitDetailsPanel disables them in endless missions.
        /// </summary>
        [SerializeField]
        private GameObject xpBox2;
        [SerializeField]
        private GameObject xpBox2White;
        [SerializeField]
        private TextMeshProUGUI xpBox1Title;
        [SerializeField]
        private TextMeshProUGUI xpBox2Title;
        [SerializeField]
        private TextMeshProUGUI xpBox3Title;
        [SerializeField]
        private UnityEngine.UI.RawImage endlessObjectiveIcon;
        [SerializeField]
        private TextMeshProUGUI endlessObjective;
        [SerializeField]
        private TextMeshProUGUI endlessResult;
        /// <summary>
        /// Filled by MedalItem.SetAllMedal with the tier the endless score reaches.
        /// </summary>
        [SerializeField]
        private List<MedalItem> listMedalItem;
        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Token count-up duration when the queued total is above 10 (smaller totals take 0.25 s).
        /// It also sets the pause between boxes through waitTokenAdd.
        /// </summary>
        private const float MAX_TIME = 0.5f;
        /// <summary>
        /// XP fill duration for a pass that grants more than 30 XP; smaller passes take 0.75 s.
        /// </summary>
        private const float MAX_XP_TIME = 1.5f;

        /// <summary>
        /// Elapsed time of the current token count-up, reset each time AddMissionTokensAnim starts.
        /// </summary>
        private float currentAddTime;
        /// <summary>
        /// Token total shown on screen. It stays fractional while animating and is truncated to int
        /// for the text.
        /// </summary>
        private float nbTokensMission = 0f;
        /// <summary>
        /// Sum of every amount queued through AddMissionTokensAnim; the count-up always moves
        /// toward this value.
        /// </summary>
        private float totalTokenToAdd = 0f;
        private int collectedTokens = 0;
        private int objectiveTokens = 0;
        private int currentLevel = 0;
        /// <summary>
        /// Non-zero only when the mission was completed on attempt 1.
        /// </summary>
        private int firstTryBonus = 0;
        private int missionBonusToken = 0;
        /// <summary>
        /// Profile XP after the whole reward. SaveProfile pre-saves it and InstantLevelUp uses it
        /// as the final bar value.
        /// </summary>
        private int newCurrentXP = 0;
        /// <summary>
        /// XP at the start of the current pass; SetUpLevel resets it from the profile.
        /// </summary>
        private int startingXP = 0;
        /// <summary>
        /// winningXp minus xpGiven, taken at the start of each pass; the level loops repeat while
        /// it is positive.
        /// </summary>
        private int xpLeftToGive = 0;
        /// <summary>
        /// XP granted across all passes so far; each level coroutine adds to it after calling
        /// GetXp.
        /// </summary>
        private int xpGiven = 0;
        /// <summary>
        /// XP target for the current pass: either the next level threshold or the final amount.
        /// </summary>
        private int xpToReach = 0;
        /// <summary>
        /// Total XP this result grants, computed in InitLevelSection.
        /// </summary>
        private int winningXp = 0;
        private bool canStillLevel;
        /// <summary>
        /// Set by SetUpLevel; tells the level loops to wait for the level-up reward after the pass.
        /// </summary>
        private bool willLevelUp = false;
        /// <summary>
        /// Set by OnRewardReceived; WaitForReward polls it.
        /// </summary>
        private bool hasReceivedReward = false;
        /// <summary>
        /// Decides where PlayPressed goes: chapter selection or mission selection.
        /// </summary>
        private bool isChapterCompleted = false;
        /// <summary>
        /// Cached so the token pauses in AddBonus reuse one wait object.
        /// </summary>
        private WaitForSeconds waitTokenAdd = new WaitForSeconds(MAX_TIME);
        // Coroutines
        private Coroutine AddBonusCoroutine;
        /// <summary>
        /// Coroutine handles kept so SkipAnimation can stop whichever ones are running.
        /// </summary>
        private Coroutine LevelAnimationCoroutine;
        private Coroutine addTokensCoroutine;

        private Mission mission;
        private MissionProgressionData missionData;

        /// <summary>
        /// Fraction of the objective reached. It is not clamped here, so 12 collected of 10 gives
        /// 1.2.
        /// </summary>
        private float barPercentageToReach;
        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Callback for BlindBag.OnBlindbagClose and also called directly. It acts only once no
        /// blind bags remain. It then shows a pending costume or emblem screen, or releases the
        /// frozen Animator and the skip button.
        /// </summary>
        private void OnBlindbagClose()
        {
            if (Manager<UserManager>.Instance.BlindBagCount <= 0)
            {
                // Removing the handler works even when it was never added; Init calls this method
                // directly in that case.
                BlindBag.OnBlindbagClose -= OnBlindbagClose;
                // The static flags on the two reward screens decide which screen is still pending;
                // costume pieces take precedence over the emblem.
                if (BlindBagCostumeScreen.heroCollected != null)
                {
                    // OnCostumePieceShowed reruns this method when that screen closes, so the
                    // chain stops at the last branch once neither flag is set.
                    UIManager.OnClosedView += OnCostumePieceShowed;
                    UIManager.ShowView<BlindBagCostumeScreen>(ViewLayers.Modal);
                }
                else if (SuperHeroEventRewardScreen.isEmblemCollected)
                {
                    UIManager.OnClosedView += OnCostumePieceShowed;
                    UIManager.ShowView<SuperHeroEventRewardScreen>(ViewLayers.Modal);
                }
                else
                {
                    // Restores the Animator that Init froze at speed 0, which lets AddBonus get
                    // past its Idle01 wait, and allows skipping.
                    skipButton.enabled = true;
                    GetComponent<Animator>().speed = 1f;
                }

            }
        }

        /// <summary>
        /// Listens to every closed view and reacts only to the two reward screens, then
        /// re-evaluates what is still pending.
        /// </summary>
        private void OnCostumePieceShowed(IView screen, IViewInfo viewInfo)
        {
            if (screen.GetType() == typeof(BlindBagCostumeScreen) || screen.GetType() == typeof(SuperHeroEventRewardScreen))
            {
                UIManager.OnClosedView -= OnCostumePieceShowed;
                OnBlindbagClose();
            }
        }
        /// <summary>
        /// Runs after Init is called, or alongside it, and only adjusts layout.
        /// </summary>
        private void Start()
        {

            if (UIManager.isTallLayout == true)
            {
                background.sizeDelta = new Vector2(2500, 2500);
            }

        }

        /// <summary>
        /// Sets up the whole view and starts the reward flow. Details must be set before the level
        /// section, because InitLevelSection sums missionBonusToken, firstTryBonus and
        /// objectiveTokens into winningXp. SaveProfile then persists newCurrentXP before any
        /// animation runs.
        /// </summary>
        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            // The Animator is frozen and skipping is blocked until OnBlindbagClose releases both.
            skipButton.enabled = false;
            GetComponent<Animator>().speed = 0f;
            GameManager.Instance.shouldRecord = false;
            GameManager.Instance.StopRecording();
            Universe.Instance.InstanciateDataManager();


            buttonsPanel.SetActive(false);

            // No type check: any other info type leaves the cast null and the next line throws.
            MissionResultInfo missionResultInfo = viewInfo as MissionResultInfo;
            mission = missionResultInfo.Mission;

            // Endless scores go to the leaderboard: Reach missions submit the distance truncated
            // to int, and other types submit the amount collected. The tier for the same score
            // then lights the medals.
            if (mission.isEndless)
            {
                LeaderboardScreen.type = mission.Mission_Type;
                ELeaderboardTier playerScore;
                if (LeaderboardScreen.type == Mission.MissionType.Reach)
                {
                    Manager<LeaderboardManager>.Instance.SetUserScore(LeaderboardScreen.type, (int)mission.DistanceTraveled);
                    playerScore = Manager<LeaderboardManager>.Instance.GetTier(LeaderboardScreen.type, (int)mission.DistanceTraveled);
                }
                else
                {
                    Manager<LeaderboardManager>.Instance.SetUserScore(LeaderboardScreen.type, mission.AmountCollected);
                    playerScore = Manager<LeaderboardManager>.Instance.GetTier(LeaderboardScreen.type, mission.AmountCollected);
                }

                MedalItem.SetAllMedal(listMedalItem, playerScore);
            }


            // Read after the endless block, which does not use it. Everything from here on,
            // analytics included, depends on it.
            missionData = missionResultInfo.missionData;

            // Endless and boss missions hide the objective bar by alpha, and they play no result
            // music here.
            if (mission.isEndless || mission.Mission_Type == Mission.MissionType.Boss)
            {
                // Hide Progress Bar if mission is endless or a Boss
                missionObjectiveProgressBar.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else
            {
                if (missionData.IsCompleted || mission.isEndless)
                {
                    AudioManager.Play(AudioTag.MUSIC_RESULT_WIN, true);
                }
                else
                {
                    AudioManager.Play(AudioTag.MUSIC_RESULT_LOSE, true);
                }
            }

            // Analytics run before SaveProfile and read attempt counts and team stats as the
            // mission left them.
            SendSwrveEventMissionEnd(missionResultInfo.Mission);
            SendSwrveUserProperties();

            if (mission.isEndless)
            {
                SetEndlessPanel();
            }
            else
            {
                SetCompletedFailedPanel(missionResultInfo.Mission);
            }

            InitDetailsPanel(missionResultInfo.Mission);
            InitLevelSection(missionResultInfo.Mission);

            // Completion shows Play and hides Retry; failure does the reverse. Justice rises on a
            // win, or on an endless run by distance travelled.
            if (missionData.IsCompleted)
            {
                Manager<VillainManager>.Instance.IncreaseJustice(false, 0);
                playButton.SetActive(true);
                retryButtons.SetActive(false);
                AudioManager.Play(AudioTag.SFX_RESULT_SUCCESS, false);
            }
            else
            {
                if (GameManager.Instance.currentChapter.isEndless)
                {
                    Manager<VillainManager>.Instance.IncreaseJustice(true, mission.DistanceTraveled);
                }

                retryButtons.SetActive(true);
                playButton.SetActive(false);
                AudioManager.Play(AudioTag.SFX_RESULT_FAIL, false);
            }

            // Endless chapters never count as completed. Otherwise CompleteChapter's return value
            // later decides PlayPressed's destination.
            if (GameManager.Instance.currentChapter.isEndless)
            {
                isChapterCompleted = false;
            }
            else
            {
                isChapterCompleted = GameManager.Instance.CurrentChapter.Chapter.CompleteChapter();
            }

            // Generated progress moves forward either way. For example, chapter 3 mission 4
            // becomes chapter 4 mission 0 if the chapter is complete, otherwise chapter 3 mission
            // 5.
            if (GameManager.Instance.CurrentChapter.autoGenerated)
            {
                if (isChapterCompleted)
                {
                    Manager<UserManager>.Instance.SaveGeneratedProgress(Manager<UserManager>.Instance.GeneratedChapter + 1, 0);
                }
                else
                {
                    Manager<UserManager>.Instance.SaveGeneratedProgress(Manager<UserManager>.Instance.GeneratedChapter, Manager<UserManager>.Instance.GeneratedMission + 1);
                }
            }

            // Save profile must be before the bonus animation!

            SaveProfile();
            Manager<UserManager>.Instance.InitFreeTryout();

            // With a reward to hand out, AddBonus waits for RewardManager's OnRewardGiven
            // callback. Otherwise it starts now.
            if (missionData.IsCompleted && mission.Reward != null)
            {
                Manager<RewardManager>.Instance.OnRewardGiven += OnRewardGiven;
                Manager<RewardManager>.Instance.GiveMissionReward(mission.Reward);
            }
            else
            {
                AddBonusCoroutine = StartCoroutine(AddBonus());
            }

            // With no blind bags left, the release path runs immediately; otherwise it runs when
            // the blind bag closes.
            if (Manager<UserManager>.Instance.BlindBagCount <= 0)
            {
                OnBlindbagClose();
            }
            else
            {
                BlindBag.OnBlindbagClose += OnBlindbagClose;
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes first, so a later reward event does not start a second
        /// AddBonus.
        /// </summary>
        private void OnRewardGiven()
        {
            Manager<RewardManager>.Instance.OnRewardGiven -= OnRewardGiven;
            AddBonusCoroutine = StartCoroutine(AddBonus());
        }

        /// <summary>
        /// Persists the outcome before the animations change anything. The XP is pre-saved as
        /// newCurrentXP, the mission reward is queued on a win, and the reward of the next XP level
        /// entry is queued when that XP crosses a threshold and the player is not maxed.
        /// </summary>
        private void SaveProfile()
        {
            Manager<UserManager>.Instance.PreSaveXp(newCurrentXP);

            if (missionData.IsCompleted)
            {
                Manager<UserManager>.Instance.AddPendingReward(mission.Reward);
            }

            if (!Manager<UserManager>.Instance.MaxedUp && Manager<UserManager>.Instance.WillLevelUp(newCurrentXP))
            {
                // XpLevels[CurrentLevel] is the entry for the next level: SetFillBar treats [level
                // - 1] as the current threshold and [level] as the next one.
                Manager<UserManager>.Instance.AddPendingReward(Manager<UserManager>.Instance.XpLevels[Manager<UserManager>.Instance.CurrentLevel].Reward);
            }

            if (missionData.IsCompleted)
            {
                Manager<FtueManager>.Instance.StepCompleted();
            }

            Manager<UserManager>.Instance.SaveProfile(true);
        }

        /// <summary>
        /// Stops sounds, drops the blind bag subscription and resets the mission's run state when
        /// the view is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            AudioManager.StopAllSFX();
            BlindBag.OnBlindbagClose -= OnBlindbagClose;
            mission.ResetMission();
            base.OnDestroy();
        }

        /// <summary>
        /// Sends four analytics events: per-villain win or fail, per-villain end with a win flag,
        /// team and usage stats, and the shared mission-end event.
        /// </summary>
        void SendSwrveEventMissionEnd(Mission mission)
        {
            Dictionary<string, string> eventContext = new Dictionary<string, string>();
            eventContext["mission_id"] = mission.Id.ToString();
            eventContext["mission_name"] = mission.Name;
            // A win counts as one of the attempts, so 3 attempts with a win report fail_count 2,
            // while 3 attempts without a win report 3.
            int attemps = missionData.IsCompleted ? missionData.Attemps - 1 : missionData.Attemps;
            eventContext["fail_count"] = attemps.ToString();

            // Event names follow "mission.<villain>.win|fail|end", with the villain enum name
            // lower-cased.
            string villain = mission.Chapter.VillainType.ToString().ToLower();
            string winOrLoose = missionData.IsCompleted ? ".win" : ".fail";
            string event_name = "mission." + villain + winOrLoose;
            Swrve.Instance.SendEvent(event_name, eventContext);

            // The end event reuses the context from the first event and adds the win flag.
            eventContext["win"] = missionData.IsCompleted.ToString();
            event_name = "mission." + villain + ".end";
            Swrve.Instance.SendEvent(event_name, eventContext);

            // Cleared so the stats event carries only team and usage keys.
            eventContext.Clear();
            // Team slots use Unity's object truth test: an empty or destroyed slot sends an empty
            // name. Team must have at least three entries.
            string member1 = (GameManager.Instance.Team[0]) ? GameManager.Instance.Team[0].heroName : string.Empty;
            eventContext["team_member_1"] = member1;
            string member2 = (GameManager.Instance.Team[1]) ? GameManager.Instance.Team[1].heroName : string.Empty;
            eventContext["team_member_2"] = member2;
            string member3 = (GameManager.Instance.Team[2]) ? GameManager.Instance.Team[2].heroName : string.Empty;
            eventContext["team_member_3"] = member3;
            eventContext["revives_used"] = GameManager.Instance.ReviveUseCount.ToString();
            eventContext["hero_powers_used"] = GameManager.Instance.PowerUseCount.ToString();
            eventContext["hero_abilities_used"] = GameManager.Instance.AbilityUseCount.ToString();
            event_name = "mission.end_stats";
            Swrve.Instance.SendEvent(event_name, eventContext);

            SwrveMissionEventUtil.SendSwrveEventEnd(mission.isEndless, mission.Mission_Type, missionData.IsCompleted, mission.DistanceTraveled, mission.AmountCollected);
        }
        /// <summary>
        /// Pushes the player's total chapters and missions completed as Swrve user properties.
        /// </summary>
        void SendSwrveUserProperties()
        {
            Dictionary<string, string> eventContext = new Dictionary<string, string>();
            eventContext["chapters_completed"] = Manager<UserManager>.Instance.GetChapterCompleted().ToString();
            eventContext["missions_completed"] = Manager<UserManager>.Instance.GetTotalMissionCompleted().ToString();
            Swrve.Instance.UpdateUserProperties(eventContext);
        }

        /// <summary>
        /// Endless layout: the win, lose and progress bar objects are turned off and only the
        /// endless panel shows the objective and the score.
        /// </summary>
        private void SetEndlessPanel()
        {
            winPanel.gameObject.SetActive(false);
            losePanel.gameObject.SetActive(false);
            missionObjectiveProgressBar.SetActive(false);
            endlessPanel.gameObject.SetActive(true);
            missionCompleteText.text = Framework.Localization.LocalizationManager.GetText("EndlessMode", "endlessEndGame");

            endlessObjective.text = GameManager.Instance.CurrentEndlessMissionData.obj.ToString();

            // Reach missions report the distance truncated to whole units; other types report the
            // collected count.
            if (mission.Mission_Type == Mission.MissionType.Reach)
                endlessResult.text = ((int)mission.DistanceTraveled).ToString();
            else
                endlessResult.text = mission.AmountCollected.ToString();

            endlessObjectiveIcon.texture = mission.MissionIcon;
        }

        /// <summary>
        /// Fills the story win or lose panel and computes how far the objective bar should fill.
        /// </summary>
        private void SetCompletedFailedPanel(Mission mission)
        {
            missionCompleteText.text = missionData.IsCompleted ? missionCompletedTextID : missionFailedTextID;
            winPanel.gameObject.SetActive(missionData.IsCompleted);
            losePanel.gameObject.SetActive(!missionData.IsCompleted);

            if (progressBarFiller != null)
            {
                float percentage = 0f;
                winOneItemIcon.texture = mission.MissionIcon;

                if (mission.Mission_Type == Mission.MissionType.Reach)
                {
                    loseObjectiveCount.text = ((int)mission.DistanceToTravel).ToString();
                    winObjectiveCount.text = ((int)mission.DistanceToTravel).ToString();
                    progressBarText.text = ((int)mission.DistanceTraveled).ToString() + " / " + ((int)mission.DistanceToTravel).ToString();
                    // Reach progress divides distance travelled by the target, for example 350 of
                    // 500 gives 0.7.
                    percentage = mission.DistanceTraveled / mission.DistanceToTravel;
                }
                else
                {
                    loseObjectiveCount.text = mission.AmounToCollect.ToString();
                    winObjectiveCount.text = mission.AmounToCollect.ToString();

                    progressBarText.text = mission.AmountCollected.ToString() + " / " + mission.AmounToCollect.ToString();

                    // A zero collection target counts as fully reached, so the division never runs
                    // with a zero divisor.
                    if (mission.AmounToCollect > 0)
                    {
                        percentage = ((float)mission.AmountCollected / (float)mission.AmounToCollect);
                    }
                    else
                    {
                        percentage = 1f;
                    }
                }
                barPercentageToReach = percentage;
            }

            // Only failed missions fill the item containers. Collect missions use the single icon;
            // other types show a silhouette plus an icon, and Reach leaves out the effect image.
            if (!missionData.IsCompleted)
            {
                oneItemContainer.SetActive(mission.Mission_Type == Mission.MissionType.Collect);
                twoItemContainer.SetActive(mission.Mission_Type != Mission.MissionType.Collect);

                if (mission.Mission_Type == Mission.MissionType.Collect)
                {
                    oneItemIcon.texture = mission.MissionIcon;
                }
                else
                {
                    twoItemSilhouette.texture = mission.SilhouetteIcon;
                    twoItemIcon.texture = mission.MissionIcon;
                    twoItemFxImage.gameObject.SetActive(mission.Mission_Type != Mission.MissionType.Reach);
                }
            }
        }

        /// <summary>
        /// Works out the bonus amounts and titles for the token boxes and resets the count-up state
        /// before AddBonus runs.
        /// </summary>
        private void InitDetailsPanel(Mission mission)
        {
            if (missionData.IsCompleted)
            {
                // Bonus tokens count only on a win, and the first-try bonus only when that win
                // came on attempt 1.
                missionBonusToken = mission.MissionBonusTokens;

                if (missionData.Attemps == 1)
                {
                    firstTryBonus = mission.FirstTryBonusTokens;
                }
            }
            else
            {
                failedObjectiveText.text = mission.Description;
            }

            // Endless titles fill box one and box three only, matching the box use in AddBonus.
            if (mission.isEndless)
            {
                xpBoxTitle.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "TotalTokens");
                xpBox1Title.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "ObjectiveTokens");
                xpBox3Title.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "CollectedTokens");
            }
            else
            {
                xpBoxTitle.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "MissionTokens");
                xpBox1Title.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "MissionCompleted");
                xpBox2Title.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "CollectedTokens");
                xpBox3Title.text = Framework.Localization.LocalizationManager.GetText("MissionResult", "FirstTryBonus");
            }


            collectedTokens = mission.Tokens;

            // Endless objective tokens scale the score by the rate for this mission type and round
            // to the nearest integer. For example, a 523.4 distance at 0.1 per point gives 52.
            if (GameManager.Instance.currentChapter.isEndless)
            {
                float objScore;
                if (mission.Mission_Type == Mission.MissionType.Reach)
                    objScore = mission.DistanceTraveled;
                else
                    objScore = mission.AmountCollected;
                objectiveTokens = Mathf.RoundToInt(objScore * Manager<UserManager>.Instance.endlessData.xpPerPoints[(int)mission.Mission_Type]);
            }

            // Reset so the first AddMissionTokensAnim counts up from zero.
            nbTokensMission = 0;
            totalTokenToAdd = 0;
            numberTokensTxt.text = "0";
            missionCompletedTxt.text = string.Empty;
            collectedTokensTxt.text = string.Empty;
            firstTryBonusTxt.text = string.Empty;

            if (mission.isEndless)
            {
                xpBox2.GetComponent<Image>().enabled = false;
                xpBox2White.GetComponent<Image>().enabled = false;
                xpBox2Title.enabled = false;
                collectedTokensTxt.enabled = false;
            }


        }

        /// <summary>
        /// Shows the bar at the player's current XP and works out the XP this result grants. For
        /// example, 40 collected + 25 bonus + 10 first-try gives winningXp 75, and a start of 900
        /// gives newCurrentXP 975.
        /// </summary>
        private void InitLevelSection(Mission mission)
        {
            startingXP = Manager<UserManager>.Instance.Xp;
            currentLevel = Manager<UserManager>.Instance.CurrentLevel;

            currentLevelText.text = currentLevel.ToString();
            textCurrentXP.text = Manager<UserManager>.Instance.Xp.ToString();
            // At max level there is no next entry, so the current threshold is shown instead.
            textNextLevelXP.text = !Manager<UserManager>.Instance.MaxedUp ? Manager<UserManager>.Instance.XpLevels[currentLevel].XpRequired.ToString() : Manager<UserManager>.Instance.XpLevels[currentLevel - 1].XpRequired.ToString();

            SetFillBar(Manager<UserManager>.Instance.Xp, currentLevel);

            if (GameManager.Instance.currentChapter.isEndless)
            {
                winningXp = mission.Tokens + objectiveTokens;
            }
            else
            {
                winningXp = mission.Tokens + missionBonusToken + firstTryBonus;
            }

            newCurrentXP = startingXP + winningXp;
        }

        /// <summary>
        /// Draws the level bar for an XP value within a level. The fill is XP above the level's
        /// threshold divided by the level's span, and the marker and XP text move to the end of the
        /// filled width.
        /// </summary>
        private void SetFillBar(float levelXp, int level)
        {
            int startLevelXp = Manager<UserManager>.Instance.XpLevels[level - 1].XpRequired;
            int nextLevelXp = !Manager<UserManager>.Instance.MaxedUp ? Manager<UserManager>.Instance.XpLevels[level].XpRequired : Manager<UserManager>.Instance.XpLevels[level - 1].XpRequired;

            // For example, thresholds 800 and 1200 with 1000 XP give (1000 - 800) / 400 = 0.5.
            levelBarFill.fillAmount = (levelXp - (float)startLevelXp) / (float)(nextLevelXp - startLevelXp);

            // The fill fraction turned into a local width, so the marker and the text line up with
            // the fill's edge.
            float width = levelBarFill.rectTransform.rect.width * levelBarFill.fillAmount;

            Vector3 position = levelToken.localPosition;
            position.x = tokenStartingPos.localPosition.x + width;
            levelToken.localPosition = position;

            Vector3 textPosition = textCurrentXP.rectTransform.localPosition;
            textPosition.x = currentTextStartingPos.localPosition.x + width;

            currentLevelText.text = level.ToString();
            textCurrentXP.text = levelXp.ToString();
            textNextLevelXP.text = !Manager<UserManager>.Instance.MaxedUp ? Manager<UserManager>.Instance.XpLevels[level].XpRequired.ToString() : Manager<UserManager>.Instance.XpLevels[level - 1].XpRequired.ToString();

            textCurrentXP.rectTransform.localPosition = textPosition;
        }

        /// <summary>
        /// Queues tokens onto the running count-up. Zero or negative amounts are ignored. Any
        /// count-up in progress is stopped and restarted from the shown value toward the new
        /// cumulative total.
        /// </summary>
        private void AddMissionTokens(int tokensToAdd)
        {
            if (tokensToAdd > 0)
            {
                if (addTokensCoroutine != null)
                {
                    StopCoroutine(addTokensCoroutine);
                }

                addTokensCoroutine = StartCoroutine(AddMissionTokensAnim(tokensToAdd));
            }
        }

        /// <summary>
        /// The main result sequence. Each step triggers an Animator state and waits until the named
        /// idle state is reached, then counts tokens into the boxes. It ends with the XP loop, one
        /// pass per level crossed. SkipAnimation can stop it at any point.
        /// </summary>
        IEnumerator AddBonus()
        {
            // With the Animator frozen by Init, this wait lasts until OnBlindbagClose restores its
            // speed.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle01"))
            {
                yield return null;
            }

            // The objective bar fills linearly over one second up to barPercentageToReach.
            float barTimer = 0f;
            float barMaxTimer = 1f;
            float percent = 0;

            // Set Progress Bar
            while (barTimer < barMaxTimer)
            {
                barTimer += Time.deltaTime;
                percent = Mathf.Clamp(barTimer / barMaxTimer, 0, 1f);
                progressBarFiller.SetPercent(percent * barPercentageToReach);
                yield return null;
            }

            // Show Objective Panel
            if (mission.isEndless)
            {
                endlessAnimator.SetTrigger("Show");
                while (!endlessAnimator.GetCurrentAnimatorStateInfo(0).IsName("ANIM_Endless-IDLE"))
                {
                    yield return null;
                }
            }
            else if (missionData.IsCompleted)
            {
                // This branch only runs on a win, so the bar always gets the winning colour here.
                progressBarFiller.FillerImage.color = missionData.IsCompleted ? winningBarColor : Color.white;
                missionObjectiveWinAnimator.SetTrigger("Show");
                while (!missionObjectiveWinAnimator.GetCurrentAnimatorStateInfo(0).IsName("TopPanel_Complete_Idle"))
                {
                    yield return null;
                }
            }
            else
            {
                missionObjectiveLoseanimator.SetTrigger("Show");
                while (!missionObjectiveLoseanimator.GetCurrentAnimatorStateInfo(0).IsName("TopPanel_Lose_Idle"))
                {
                    yield return null;
                }
            }

            // Show Header
            AudioManager.Play(AudioTag.SFX_RESULT_IXSARIA_TOKEN, false);
            animator.SetTrigger("Intro02");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle02"))
            {
                yield return null;
            }

            AudioManager.Play(AudioTag.SFX_RESULT_OBJECTIVE, false);
            animator.SetTrigger("Intro03");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle03"))
            {
                yield return null;
            }

            // Box one: endless missions count objective tokens, story missions count the mission
            // bonus.
            if (mission.isEndless)
            {
                missionCompletedTxt.text = "+ " + objectiveTokens.ToString();
                AddMissionTokens(objectiveTokens);
            }
            else
            {
                missionCompletedTxt.text = "+ " + missionBonusToken.ToString();
                AddMissionTokens(missionBonusToken);
            }
            // The pause matches the longer token count-up, so each box mostly finishes before the
            // next one starts.
            yield return waitTokenAdd;

            AudioManager.Play(AudioTag.SFX_RESULT_OBJECTIVE, false);

            // Only story missions animate box two with collected tokens and play a first-try sound
            // chosen by whether the bonus was earned.
            if (!mission.isEndless)
            {
                animator.SetTrigger("Intro04");
                while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle04"))
                {
                    yield return null;
                }

                collectedTokensTxt.text = "+ " + collectedTokens.ToString();
                AddMissionTokens(collectedTokens);
                yield return waitTokenAdd;

                if (firstTryBonus > 0)
                {
                    AudioManager.Play(AudioTag.SFX_RESULT_FIRST_TRY_SUCCESS, false);
                }
                else
                {
                    AudioManager.Play(AudioTag.SFX_RESULT_FIRST_TRY_FAIL, false);
                }
            }

            animator.SetTrigger("Intro05");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle05"))
            {
                yield return null;
            }

            // Box three: endless missions put collected tokens here, because box two is hidden for
            // them.
            if (mission.isEndless)
            {
                firstTryBonusTxt.text = "+ " + collectedTokens.ToString();
                AddMissionTokens(collectedTokens);
            }
            else
            {
                firstTryBonusTxt.text = "+ " + firstTryBonus.ToString();
                AddMissionTokens(firstTryBonus);
            }

            yield return waitTokenAdd;

            animator.SetTrigger("Intro_BAR");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_BAR"))
            {
                yield return null;
            }

            AudioManager.Play(AudioTag.SFX_RESULT_XP, false);

            // One pass per level boundary. SetUpLevel aims each pass at the next threshold or at
            // the final XP. The condition reads the remaining XP taken at the start of the pass,
            // so the loop ends only after a pass that began with nothing left.
            do
            {
                hasReceivedReward = false;
                SetUpLevel();
                // Stored so SkipAnimation can stop it; yielding the Coroutine makes AddBonus wait
                // for it to finish.
                yield return LevelAnimationCoroutine = StartCoroutine(LevelAnimation());
                // After a level-up, the next pass waits until the reward loop has finished and no
                // prompt is showing.
                if (willLevelUp)
                {
                    yield return StartCoroutine(WaitForReward());

                }
            }
            while (xpLeftToGive > 0);

            AudioManager.Stop(AudioTag.SFX_RESULT_XP, false);
            AudioManager.Play(AudioTag.SFX_RESULT_TOKEN_STOP, false);
            animator.SetTrigger("End_BAR");
        }

        /// <summary>
        /// Waits for RewardManager to finish its reward loop and for any prompt to close, then
        /// pauses one second.
        /// </summary>
        IEnumerator WaitForReward()
        {
            // OnRewardReceived unsubscribes itself, so each wait adds exactly one handler.
            Manager<RewardManager>.Instance.OnRewardLoopComplete += OnRewardReceived;
            while (!hasReceivedReward || UIManager.PromptOnScreen)
            {
                yield return null;
            }

            hasReceivedReward = false;
            yield return new WaitForSeconds(1f);
        }


        /// <summary>
        /// One-shot handler for OnRewardLoopComplete.
        /// </summary>
        void OnRewardReceived()
        {
            Manager<RewardManager>.Instance.OnRewardLoopComplete -= OnRewardReceived;
            hasReceivedReward = true;
        }


        /// <summary>
        /// Moves the shown token total from its current value to the cumulative target over
        /// maxTime. Because the start is the shown value, a restart mid-count continues smoothly.
        /// </summary>
        IEnumerator AddMissionTokensAnim(float tokensToAdd)
        {
            AudioManager.Play(AudioTag.SFX_RESULT_TOKEN_LOOP, false);

            totalTokenToAdd += tokensToAdd;

            currentAddTime = 0;

            float tokenAtStart = nbTokensMission;

            float toAddTokens = totalTokenToAdd - tokenAtStart;

            // Short totals animate faster: a target above 10 takes 0.5 s, and 10 or fewer take
            // 0.25 s.
            float maxTime = totalTokenToAdd > 10 ? MAX_TIME : 0.25f;

            while (nbTokensMission < totalTokenToAdd)
            {
                currentAddTime = Mathf.Clamp(currentAddTime + Time.deltaTime, 0f, maxTime);
                // For example, from 0 toward 25 over 0.5 s, the count shows 12 at 0.25 s; the
                // clamp makes it stop exactly on the target.
                nbTokensMission = Mathf.Clamp(tokenAtStart + (toAddTokens * currentAddTime / maxTime), tokenAtStart, totalTokenToAdd);
                numberTokensTxt.text = ((int)nbTokensMission).ToString();
                yield return null;
            }
            AudioManager.Stop(AudioTag.SFX_RESULT_TOKEN_LOOP, false);
        }

        /// <summary>
        /// Jumps the view to its final state. It writes the final box and total values, fills the
        /// objective bar, stops the running coroutines and their looping sounds, and then grants
        /// the XP not yet given without animation.
        /// </summary>
        public void SkipAnimation()
        {
            AudioManager.StopAllSFX();
            // The Animator jumps straight to SkipState instead of going through the intro
            // triggers.
            animator.Play("SkipState");

            if (mission.isEndless)
            {
                endlessAnimator.Play("ANIM_Endless-IDLE");
            }

            if (mission.isEndless)
            {
                missionCompletedTxt.text = "+ " + objectiveTokens.ToString();
                firstTryBonusTxt.text = "+ " + collectedTokens.ToString();
            }
            else
            {
                missionCompletedTxt.text = "+ " + missionBonusToken.ToString();
                collectedTokensTxt.text = "+ " + collectedTokens.ToString();
                firstTryBonusTxt.text = "+ " + firstTryBonus.ToString();
            }


            progressBarFiller.SetPercent(barPercentageToReach);
            progressBarFiller.FillerImage.color = missionData.IsCompleted ? winningBarColor : Color.white;

            // The final total is the same sum InitLevelSection used for winningXp.
            if (mission.isEndless)
            {
                numberTokensTxt.text = (objectiveTokens + collectedTokens).ToString();
            }
            else
            {
                numberTokensTxt.text = (missionBonusToken + collectedTokens + firstTryBonus).ToString();
            }


            skipButton.gameObject.SetActive(false);


            if (AddBonusCoroutine != null)
            {
                StopCoroutine(AddBonusCoroutine);
            }
            if (addTokensCoroutine != null)
            {
                AudioManager.Stop(AudioTag.SFX_RESULT_TOKEN_LOOP, false);
                StopCoroutine(addTokensCoroutine);
            }
            if (LevelAnimationCoroutine != null)
            {
                AudioManager.Stop(AudioTag.SFX_RESULT_XP, false);
                StopCoroutine(LevelAnimationCoroutine);
            }

            // Runs after the coroutines stop, so only the instant path grants XP from here on.
            InstantLevelUp();
        }

        /// <summary>
        /// Draws the bar at newCurrentXP on the level it ends in, then grants the XP still owed,
        /// level by level, through InstantLevelDoAnimation.
        /// </summary>
        void InstantLevelUp()
        {
            float startXp = newCurrentXP;
            int level = Manager<UserManager>.Instance.CurrentLevel;
            bool willLevelUp = false;
            int addedXp;
            if (GameManager.Instance.currentChapter.isEndless)
            {
                addedXp = mission.Tokens + objectiveTokens;
            }
            else
            {
                addedXp = mission.Tokens + missionBonusToken + firstTryBonus;
            }

            // Counts levels forward while newCurrentXP still passes each threshold; the bar is
            // drawn on the resulting level.
            int nextLevel = Manager<UserManager>.Instance.CurrentLevel;
            while (!Manager<UserManager>.Instance.MaxedUp && Manager<UserManager>.Instance.WillTestLevelUp(nextLevel, newCurrentXP))
            {
                nextLevel++;
            }

            SetFillBar(startXp, nextLevel);
            // Level-up rewards are still awaited, so skipping does not bypass them.
            StartCoroutine(InstantLevelDoAnimation());

        }
        /// <summary>
        /// Same pass loop as the end of AddBonus. Each pass grants its XP in one step after a
        /// frame, and the level-up reward wait is kept.
        /// </summary>
        IEnumerator InstantLevelDoAnimation()
        {
            do
            {
                hasReceivedReward = false;
                SetUpLevel();
                yield return LevelAnimationCoroutine = StartCoroutine(InstantLevelAnimation());

                if (willLevelUp)
                {
                    yield return StartCoroutine(WaitForReward());
                }
            }
            while (xpLeftToGive > 0);


        }

        /// <summary>
        /// LevelAnimation grants its XP only after the fill completes, so a pass stopped by
        /// SkipAnimation granted nothing. This pass grants the amount SetUpLevel recomputed from
        /// the stored XP and xpGiven.
        /// </summary>
        IEnumerator InstantLevelAnimation()
        {

            int xpToGiveThisRound = xpToReach - startingXP;
            float maxTime = (xpToGiveThisRound > 30) ? MAX_XP_TIME : 0.75f;


            // A one-frame delay before the grant.
            yield return null;

            Manager<UserManager>.Instance.GetXp(xpToGiveThisRound);
            xpGiven += xpToGiveThisRound;


        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Prepares one pass: it reads current XP, works out what remains, and sets the pass
        /// target. The target is the next threshold if the remaining XP crosses it; otherwise it is
        /// the final XP.
        /// </summary>
        private void SetUpLevel()
        {
            startingXP = Manager<UserManager>.Instance.Xp;
            xpLeftToGive = winningXp - xpGiven;

            int lastLevel = Manager<UserManager>.Instance.CurrentLevel;
            // Used only when the remaining XP crosses the next threshold; at max level it falls
            // back to the current threshold.
            int nextLevelXp = !Manager<UserManager>.Instance.MaxedUp ? Manager<UserManager>.Instance.XpLevels[lastLevel].XpRequired : Manager<UserManager>.Instance.XpLevels[lastLevel - 1].XpRequired;

            // For example, 1150 XP, a threshold of 1200 and 75 remaining: this pass reaches 1200
            // and grants 50, and the next pass grants the other 25.
            if (Manager<UserManager>.Instance.WillLevelUp(Manager<UserManager>.Instance.Xp + xpLeftToGive))
            {
                xpToReach = nextLevelXp;
                willLevelUp = true;
            }
            else
            {
                xpToReach = Manager<UserManager>.Instance.Xp + xpLeftToGive;
                willLevelUp = false;
            }
        }

        /// <summary>
        /// Fills the bar from startingXP to xpToReach on the current level, then grants that amount
        /// to the profile and records it in xpGiven.
        /// </summary>
        IEnumerator LevelAnimation()
        {

            int xpToGiveThisRound = xpToReach - startingXP;
            int nbXp = startingXP;

            float currentAddTime = 0;

            // Passes over 30 XP take 1.5 s, and smaller ones take 0.75 s.
            float maxTime = (xpToGiveThisRound > 30) ? MAX_XP_TIME : 0.75f;

            while (currentAddTime < maxTime)
            {
                currentAddTime = Mathf.Clamp(currentAddTime + Time.deltaTime, 0f, maxTime);
                // For example, 1150 to 1200 over 1.5 s shows 1175 at 0.75 s; the clamp keeps the
                // value within the pass.
                nbXp = (int)Mathf.Clamp(startingXP + xpToGiveThisRound * currentAddTime / maxTime, startingXP, xpToReach);
                SetFillBar(nbXp, Manager<UserManager>.Instance.CurrentLevel);
                yield return null;

            }

            // XP is granted only after the fill finishes, so stopping this coroutine early leaves
            // the profile's XP unchanged.
            Manager<UserManager>.Instance.GetXp(xpToGiveThisRound);
            xpGiven += xpToGiveThisRound;
        }

        /// <summary>
        /// Stops the game and loads the next screen, passing through "EmptyScene".
        /// </summary>
        public void PlayPressed()
        {
            GameManager.Instance.StopGame();
            // A completed chapter goes back to story chapter selection; otherwise the current
            // chapter's mission list opens.
            if (isChapterCompleted)
            {
                var info = new ChapterSelectionScreenInfo(EChapterSelectionState.Story);
                LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, info);
            }
            else
            {
                MissionSelectionInfo info = new MissionSelectionInfo(GameManager.Instance.CurrentChapter);
                LoadingScreen.TransitionTo("EmptyScene", typeof(MissionSelectionScreen), ViewLayers.Main, info);
            }
        }

        /// <summary>
        /// Sends a fail-retry event on a failed mission or any endless run, then returns to team
        /// selection.
        /// </summary>
        public void RetryPressed()
        {
            if (!missionData.IsCompleted || mission.isEndless)
            {
                string mode = mission.isEndless ? "endless" : "story";
                Swrve.Instance.SendEvent("mission_modes." + mode + ".fail_retry", null);
            }
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main);
        }

        /// <summary>
        /// Sends a fail-exit event under the same condition as RetryPressed, then returns to
        /// chapter selection in the mode the mission came from.
        /// </summary>
        public void QuitGame()
        {
            if (!missionData.IsCompleted || mission.isEndless)
            {
                string mode = mission.isEndless ? "endless" : "story";
                Swrve.Instance.SendEvent("mission_modes." + mode + ".fail_exit", null);
            }
            GameManager.Instance.StopGame();
            ChapterSelectionScreenInfo info;
            if (mission.isEndless)
            {
                info = new ChapterSelectionScreenInfo(EChapterSelectionState.Endless);
            }
            else
            {
                info = new ChapterSelectionScreenInfo(EChapterSelectionState.Story);
            }
            LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, info);
        }

        /// <summary>
        /// Stops the game and returns to team selection without sending an event.
        /// </summary>
        public void ChangeTeam()
        {
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main);
        }

        /// <summary>
        /// Opens the leaderboard on the prompt layer; Init set its type when the mission was
        /// endless.
        /// </summary>
        public void OnLeaderboard()
        {
            UIManager.ShowView<LeaderboardScreen>(ViewLayers.Prompt);
        }
        #endregion
    }
}
