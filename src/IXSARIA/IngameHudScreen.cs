/*
 * Drives the in-game HUD of a runner mission: it fills the objective meters, coin count, power bar
 * and the two side hero buttons, and it opens the pause, revive, mission-over and challenge-recap
 * screens. Start wires the HUD to GameManager, mission, hero and button events, hides the HUD and
 * leaves the game paused. ShowIntro, then OnObjectiveViewed, then OnIntroCompleted start the intro
 * countdown, and its end calls ResumeGame, which unpauses play and shows the HUD. Each prompt
 * screen is shown after a one-shot UIManager.OnViewLoaded handler is added, and that handler
 * connects the screen's buttons back to this class. Team wipe and timeout both go through the
 * static OnGameOverReady event, which WaitForGameOverToBeReady raises and then clears.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Framework;
using Framework.Audio;
using GridBasedRunner;
using Framework.Cheat;
using System.Collections.Generic;
using Framework.UI;
using Framework.Localization;

namespace IXSARIA
{
    public class IngameHudScreen : View
    {
        /// <summary>
        /// Raised once the mission-over or challenge-recap flow closes after a mission that
        /// MissionOverSkip marked as completed.
        /// </summary>
        public static event GenericEventHandler OnCompleteClosed;

        /// <summary>
        /// Holds ShowReviveScreen (added by OnTeamWiped) or ShowTimeoutScreen (added by TimeOut).
        /// WaitForGameOverToBeReady raises it and then removes both handlers.
        /// </summary>
        public static event GenericEventHandler OnGameOverReady;

        [SerializeField]
        private GameObject cheatCompleteBtn;

        [SerializeField]
        private GameObject cheatFailBtn;

        /// <summary>
        /// Static flag: set true at the end of Start and false in OnDestroy, so other code can
        /// check whether a HUD instance is wired up.
        /// </summary>
        public static bool hudIsReady;

        [RangeAttribute(0, 1f)]
        [SerializeField]
        private float barReachMaxLimit = 0.54f;

        /// <summary>
        /// True while the pause countdown runs, false for the intro countdown and after ResumeGame
        /// finishes.
        /// </summary>
        [HideInInspector]
        public static bool isPauseCountdown = false;

        public Animator shield;

        [SerializeField]
        [RangeAttribute(0, 25f)]
        private float hudAlphaSpeed = 5f;

        public BossProgressBar BossProgressBar;

        public Animator missionObjectiveAnimator;

        public TapToContinue tapToContinueWrapper;

        public bool isOverScreenShowed;

        //HUD
        [SerializeField] public GameObject Bottom;

        [SerializeField] public GameObject Left;

        [SerializeField] public GameObject Right;

        [SerializeField] public GameObject Top;

        [SerializeField] protected HeroButton leftHeroButton;

        [SerializeField] protected GameObject missionObjective;

        [SerializeField] protected MissionTimer missionTimer;

        [SerializeField] protected PowerProgressBar powerProgressBar;

        //Others
        [SerializeField] private Animator ChallengeDisplayAnimator;

        [SerializeField] private NotificationHud emblemDisplayNotification;

        [SerializeField] private RawImage ChallengeIcon;

        [SerializeField] private TextMeshProUGUI ChallengeText;

        [SerializeField] private TextMeshProUGUI coinsCollected;

        [SerializeField] private RawImage collectIcon;

        [SerializeField] private GameObject collectMeter;

        [SerializeField] private RawImage collectOtherIcon;

        [SerializeField] private TextMeshProUGUI collectValueText;

        [SerializeField] private RawImage endlessIcon;

        [SerializeField] private GameObject endlessMeter;

        [SerializeField] private RawImage endlessOtherIcon;

        [SerializeField] private TextMeshProUGUI endlessValueText;

        [SerializeField] private CountdownPanel countdownPanel;

        [SerializeField] private CanvasGroup hudCanvasGroup;

        [SerializeField] private CountdownPanel introCountdownPanel;

        [SerializeField] protected LeagueFuryButton leagueFuryButton;

        [SerializeField] private Image multiplierBackground;

        [SerializeField] private Image multiplierCoin;

        [SerializeField] private GameObject objectiveCounter;

        [SerializeField] private UButton pauseButton;

        [SerializeField] private GameObject reachMeter;

        [SerializeField] private Image reachProgressFiller;

        [SerializeField] protected HeroButton rightHeroButton;

        [SerializeField] private Animator sideHeroButtonsAnimator;

        [SerializeField] private Image tokenNormalBackground;

        [SerializeField] private TextID emblemCollected;

        [SerializeField] private TextID superHeroEmblemCollected;

        //Chellenge Display.
        [SerializeField] private TextMeshProUGUI challengeTitle;

        [SerializeField] private Texture2D highScoreTexture;

        /// <summary>
        /// Set by the first ScoreBeaten call so the new-score banner shows only once per HUD
        /// instance.
        /// </summary>
        [SerializeField] private bool hasAlreadyBeatHighScore = false;

        /// <summary>
        /// The team in order, filled by SetHeroes; each hero's OnDie is subscribed there and
        /// removed in OnDestroy.
        /// </summary>
        protected List<Hero> heroes = new List<Hero>();

        public RectTransform objectiveIcon;

        public RectTransform leftCharacterIcon;

        public RectTransform rightCharacterIcon;

        public RectTransform powerEnergyBar;

        public RectTransform pauseButtonRect;

        public RectTransform bossProgressRect;

        public RectTransform rightAnchor;

        public GameObject costumeAnimator;

        public GameObject challengeAnimator;

        public Animator animatorX;

        /// <summary>
        /// Handle of the running ChangeCharacterWait coroutine; non-null means one is already
        /// running, so HeroChanged does not start a second.
        /// </summary>
        private Coroutine changeCharacter;

        /// <summary>
        /// Set by PowerInUseLoop while the active power is in use, so the next frame refreshes the
        /// power bar from the power's remaining duration.
        /// </summary>
        private bool checkNextLoop;

        /// <summary>
        /// Last distance written to the reach meter; ProgressBarMission updates the filler only
        /// when the mission distance differs from this.
        /// </summary>
        private float currentDistance;

        /// <summary>
        /// Set by QuitGame and RetryGame; once true, Update stops driving the reach meter and power
        /// loop.
        /// </summary>
        private bool endGame = false;

        private float hudAlpha;

        /// <summary>
        /// Target alpha the HUD canvas group moves toward each frame: 0 hides the HUD, 1 shows it.
        /// </summary>
        protected float hudAlphaToReach;

        /// <summary>
        /// Gates PauseGameClick and UsePower; cleared by SetAllOff and SetForLobo, set again by
        /// SetForNormalGamePlay.
        /// </summary>
        protected bool isActive = true;

        private bool isMissionCompleted;

        /// <summary>
        /// Set when the revive screen is shown, so a later game over goes straight to the
        /// mission-over screen.
        /// </summary>
        private bool isRevivedUsed;

        public static event GenericEventHandler OnNoRevive;

        public static event GenericEventHandler OnRevive;

        public static event GenericEventHandler OnLeagueFuryUsed;

        public static event GenericEventHandler OnLoboEnded;

        /// <summary>
        /// Set by Revive; ResumeGame checks it after the countdown to call ReviveLastCharacter.
        /// </summary>
        private bool reviveHero;

        [Cheat("Force Mission Complete", KeyCode.E)]
        public static void ForceMissionComplete()
        {
            RunnerGameManager.Instance.CurrentMission.MissionCleared();
        }

        public void OnForceMissionComplete()
        {
            ForceMissionComplete();
        }

        [Cheat("Force Mission Fail", KeyCode.F)]
        public static void ForceMissionFail()
        {
            RunnerGameManager.Instance.CurrentMission.MissionFailed();
        }

        public void OnForceMissionFail()
        {
            ForceMissionFail();
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        private Hero ActiveHero
        {
            get { return activeHero; }
            set { activeHero = value; }
        }

        private Hero activeHero;

        // Use this for initialization
        public override void Start()
        {
            // The cheat buttons are turned on only when the cheat manager is enabled.
            base.Start();
            if (CheatManager.Instance.cheatManagerEnabled)
            {
                cheatCompleteBtn.SetActive(true);
                cheatFailBtn.SetActive(true);
            }
            // Tall layouts move several HUD anchors by fixed pixel offsets and swap in another
            // notification animator controller loaded from Resources.
            if (Framework.UI.UIManager.isTallLayout)
            {
                objectiveIcon.anchoredPosition = new Vector2(objectiveIcon.anchoredPosition.x, objectiveIcon.anchoredPosition.y + -100);
                leftCharacterIcon.anchoredPosition = new Vector2(leftCharacterIcon.anchoredPosition.x, leftCharacterIcon.anchoredPosition.y + 110);
                rightCharacterIcon.anchoredPosition = new Vector2(rightCharacterIcon.anchoredPosition.x, rightCharacterIcon.anchoredPosition.y + 110);
                powerEnergyBar.anchoredPosition = new Vector2(powerEnergyBar.anchoredPosition.x, powerEnergyBar.anchoredPosition.y + 110);
                pauseButtonRect.anchoredPosition = new Vector2(pauseButtonRect.anchoredPosition.x, pauseButtonRect.anchoredPosition.y - 5);
                bossProgressRect.anchoredPosition = new Vector2(bossProgressRect.anchoredPosition.x, bossProgressRect.anchoredPosition.y - 5);
                rightAnchor.anchoredPosition = new Vector2(rightAnchor.anchoredPosition.x, rightAnchor.anchoredPosition.y - 5);

                costumeAnimator.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("UI/IngameHudScreen/ANIMATIONS/ANIM_Notification_X/ANIM_NotificationX") as RuntimeAnimatorController;
                challengeAnimator.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("UI/IngameHudScreen/ANIMATIONS/ANIM_Notification_X/ANIM_NotificationX") as RuntimeAnimatorController;
            }

            tapToContinueWrapper.ToggleTapToContinue(false);
            // These init calls run before the event wiring below: the timer, top meters and hero
            // buttons must be set up before mission or hero events can reach the handlers.
            SetGameTimer();
            InitTopMissionDisplay();
            SetHeroes();
            StartCoroutine(WaitForLeagueButton());

            // The game stays paused with the pause button disabled until the intro countdown
            // finishes and ResumeGame runs.
            GameManager.Instance.IsPaused = true;
            pauseButton.Interactable = false;

            coinsCollected.color = Color.white;
            coinsCollected.text = "0";

            // Endless missions count up from 0, while other missions show the remaining amount,
            // starting at the full amount to collect.
            if (GameManager.Instance.currentMission.isEndless)
            {
                endlessValueText.text = "0";
            }
            else
            {
                collectValueText.text = GameManager.Instance.CurrentMission.AmounToCollect.ToString();
            }

            // With a token multiplier of 2, the multiplier coin and background show and the normal
            // background hides; at 1 or less it is the other way round.
            multiplierCoin.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue > 1);
            multiplierBackground.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue > 1);
            tokenNormalBackground.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue <= 1);

            // Every subscription here is removed in OnDestroy; keep the two lists in step when
            // adding a handler.
            GameManager.Instance.CurrentMission.OnMissionCollected += MissionTokenCollected;
            GameManager.Instance.CurrentMission.OnTokenCollected += TokenCollected;
            GameManager.Instance.OnCurrentMissionComplete += ShowComplete;
            GameManager.Instance.OnEndModules += EndOfModules;
            GameManager.Instance.OnGlobalPowerPercentageChanged += UpdatePowerValue;
            GameManager.Instance.OnTeamWiped += OnTeamWiped;
            GameManager.Instance.AndroidBackButtonPressed += HandleApplicationPause;
            CharacterEmblem.OnEmblemCollected += OnGetEmblem;
            leagueFuryButton.OnLeagueFury += LeagueFuryActivated;
            leagueFuryButton.OnLeagueFuryOver += LeagueFuryOver;

            // HideHUD sets the alpha target to 0, so the HUD fades out until ResumeGame calls
            // ShowHud.
            HideHUD();
            hudIsReady = true;
        }

        /// <summary>
        /// Shows the new-high-score banner in the challenge display, with the challenge title
        /// hidden and the high-score texture as its icon.
        /// </summary>
        public void ScoreBeaten()
        {

          

            if (hasAlreadyBeatHighScore == false)
            {
                hasAlreadyBeatHighScore = true;
                Debug.Log("SHOW SCORE BEATEN");
                challengeTitle.gameObject.SetActive(false);
                ChallengeDisplayAnimator.gameObject.SetActive(true);
                ChallengeDisplayAnimator.Play("IN");
                ChallengeText.text = LocalizationManager.GetText("EndlessMode", "newScore");
                ChallengeIcon.texture = highScoreTexture;
            }




        }

        /// <summary>
        /// Reuses the challenge display to announce a finished challenge, using its description
        /// with placeholders filled in and its icon.
        /// </summary>
        public void ChallengeComplete(Chalenge Challenge)
        {
            challengeTitle.gameObject.SetActive(true);
            ChallengeDisplayAnimator.gameObject.SetActive(true);
            ChallengeDisplayAnimator.Play("IN");
            ChallengeText.text = Challenge.ReplacedDescription;
            ChallengeIcon.texture = Challenge.Icon;
        }

        public void ChallengeStarted(Chalenge Challenge)
        {
            ChallengeDisplayAnimator.gameObject.SetActive(true);
            challengeTitle.gameObject.SetActive(true);
            ChallengeDisplayAnimator.Play("IN");
            ChallengeText.text = Challenge.Name + "Started" ;
            ChallengeIcon.texture = Challenge.Icon;
        }

        /// <summary>
        /// A null hero means the super-hero event emblem; otherwise the hero's name replaces the
        /// "[HeroName]" placeholder in the emblemCollected text and the hero's token texture is
        /// shown.
        /// </summary>
        public void OnGetEmblem(Hero heroEmblem)
        {
            if (heroEmblem != null)
            {
                emblemDisplayNotification.title.text = emblemCollected.ToString().Replace("[HeroName]", heroEmblem.HeroNameTextID.ToString());
                emblemDisplayNotification.emblemPic.texture = (Texture)heroEmblem.heroToken.Object;
            }
            else
            {
                emblemDisplayNotification.title.text = superHeroEmblemCollected.ToString();
                emblemDisplayNotification.emblemPic.texture = (Texture)DataManager.Instance.superHeroEvent.SuperHeroToken.Object;
            }
          

            emblemDisplayNotification.Show();
        }

        /// <summary>
        /// Hides the bottom, right and top HUD groups for a boss fight; the left group stays
        /// visible.
        /// </summary>
        public void HideForBoss()
        {
            Bottom.SetActive(false);
            Right.SetActive(false);
            Top.SetActive(false);
        }

        public void EndLoboFight()
        {
            if (OnLoboEnded != null)
            {
                OnLoboEnded();
            }
        }

        /// <summary>
        /// Undoes the subscriptions made in Start, SetHeroes, SetGameTimer and StartCountDown so
        /// that long-lived managers and heroes no longer call into this destroyed view.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            hudIsReady = false;
            StopAllCoroutines();

            countdownPanel.OnCountdownDone -= ResumeGame;

            for (int i = 0; i < heroes.Count; i++)
            {
                heroes[i].OnDie -= HeroDied;
            }
            GameManager.Instance.CurrentMission.OnMissionCollected -= MissionTokenCollected;
            GameManager.Instance.CurrentMission.OnTokenCollected -= TokenCollected;
            GameManager.Instance.OnCurrentMissionComplete -= ShowComplete;
            GameManager.Instance.OnEndModules -= EndOfModules;
            GameManager.Instance.OnGlobalPowerPercentageChanged -= UpdatePowerValue;
            GameManager.Instance.OnTeamWiped -= OnTeamWiped;
            GameManager.Instance.AndroidBackButtonPressed -= HandleApplicationPause;
            CharacterEmblem.OnEmblemCollected -= OnGetEmblem;
            leagueFuryButton.OnLeagueFury -= LeagueFuryActivated;
            leagueFuryButton.OnLeagueFuryOver -= LeagueFuryOver;

            missionTimer.OnTimeOut -= TimeOut;
        }

        /// <summary>
        /// Called when the objective is tapped: if challenges are active, the challenge recap is
        /// shown first and its skip starts the intro; otherwise the intro starts at once.
        /// </summary>
        public void OnObjectiveViewed()
        {
            tapToContinueWrapper.ToggleTapToContinue(false);
            missionObjectiveAnimator.SetTrigger("Outro");
            if (ChallengeManager.Instance.CurrentActiveChallenges.Count > 0)
            {
                // The handler is added before ShowView so it is already in place when the recap
                // screen reports it has loaded.
                Framework.UI.UIManager.OnViewLoaded += OnIntroChallengeViewLoaded;
                ChallengesRecapScreenInfo data = new ChallengesRecapScreenInfo(false);
                Framework.UI.UIManager.ShowView<ChallengesRecapScreen>(Framework.UI.ViewLayers.Prompt, data);
            }
            else
            {
                OnIntroCompleted();
            }
        }

        /// <summary>
        /// One-shot loader callback: it unsubscribes on the first ChallengesRecapScreen and
        /// connects that screen's skip to OnIntroCompleted.
        /// </summary>
        private void OnIntroChallengeViewLoaded(IView screen)
        {
            if (screen is ChallengesRecapScreen)
            {
                Framework.UI.UIManager.OnViewLoaded -= OnIntroChallengeViewLoaded;
                (screen as ChallengesRecapScreen).OnSkip += OnIntroCompleted;
            }
        }

        /// <summary>
        /// Tells the game manager the intro is done, then runs the intro countdown, which resumes
        /// play when it ends.
        /// </summary>
        protected virtual void OnIntroCompleted()
        {
            GameManager.Instance.IntroCompleted();
            StartCountDown(true);
        }

        /// <summary>
        /// Pause button handler: it does nothing while the HUD is inactive or the game is already
        /// paused.
        /// </summary>
        public void PauseGameClick()
        {
            if (!isActive)
            {
                return;
            }

            if (GameManager.Instance.IsPaused == false)
            {
                PauseGame();
            }
        }

        /// <summary>
        /// Fades the HUD out and disables pause and power input; timing missions also stop their
        /// timer.
        /// </summary>
        public void SetAllOff()
        {
            hudAlphaToReach = 0f;
            isActive = false;
            if (GameManager.Instance.CurrentMission.IsTimingMission() && missionTimer != null)
            {
                missionTimer.StopTimer();
            }
        }

        /// <summary>
        /// Like SetAllOff but without stopping the mission timer.
        /// </summary>
        public void SetForLobo()
        {
            isActive = false;
            hudAlphaToReach = 0f;
        }

        public void SetForMissionFinished()
        {
            Bottom.SetActive(false);
            Left.SetActive(false);
            Right.SetActive(false);
        }

        /// <summary>
        /// Fades the HUD back in, re-enables input and refreshes the league fury button.
        /// </summary>
        public virtual void SetForNormalGamePlay()
        {
            hudAlphaToReach = 1f;
            isActive = true;
            leagueFuryButton.RefreshStatus();
        }

        /// <summary>
        /// Starts the intro: the objective panel appears at once and tap-to-continue after two
        /// seconds.
        /// </summary>
        public void ShowIntro()
        {
            HideHUD();
            StartCoroutine(ShowObjective());
        }

        [Inspect]
        public void StartCountDown(bool introCountdown)
        {
            if (introCountdown)
            {
                isPauseCountdown = false;
                introCountdownPanel.OnCountdownDone += ResumeGame;

                introCountdownPanel.StartCountdown(RESUME_GAME_DELAY);
            }
            else
            {
                isPauseCountdown = true;
                countdownPanel.OnCountdownDone += ResumeGame;

                countdownPanel.StartCountdown(RESUME_GAME_DELAY);
            }

        }

        /// <summary>
        /// Shows the shield when turned on; when turned off it plays the shield animator's "out"
        /// trigger, with the matching sound in each case.
        /// </summary>
        public void ActivateShield(bool isActive)
        {
            if (isActive)
            {
                shield.gameObject.SetActive(true);
                AudioManager.Play(AudioTag.SFX_SHIELD,false);

            }
            else
            {
                shield.SetTrigger("out");
                AudioManager.Play(AudioTag.SFX_SHIELD_LOSS,false);
            }
        }

        [Inspect]
        public virtual void UsePower()
        {
            if (!isActive || GameManager.Instance.IsPaused || (Runner.Instance.IsInTheAir && Runner.Instance.CurrentHero.cantUserPowerIfInTheAir))
            {
                return;
            }

            if (ActiveHero.CurrentPower.IsInUse || GameManager.Instance.CurrentPower < GameManager.Instance.MaxPower)
            {
                return;
            }

            // PowerDone listens both to the hero finishing its skill and to the runner
            // force-stopping powers, so the bar and hero buttons are restored either way.
            ActiveHero.OnSkillDone += PowerDone;
            Runner.Instance.OnForceStopPowers += PowerDone;

            ActiveHero.UsePower();
            GameManager.Instance.PowerUsed();
            GameManager.Instance.CurrentPower = 0;
            // Stops every coroutine on this view, including a pending ChangeCharacterWait, so
            // changeCharacter is cleared to let the next swap start a fresh wait.
            StopAllCoroutines();
            changeCharacter = null;
            HideHeroButtons();
        }

        /// <summary>
        /// Swaps the active hero with the one on the tapped side. Example: active A, left shows B;
        /// a left tap makes the left button show A and activates B.
        /// </summary>
        protected virtual void HeroChanged(ESide side, bool isFromButton)
        {
            Hero oldHero = null;
            switch (side)
            {
                case ESide.LEFT:
                    oldHero = leftHeroButton.DisplayedHero;
                    leftHeroButton.DisplayedHero = activeHero;
                    break;

                case ESide.RIGHT:
                    oldHero = rightHeroButton.DisplayedHero;
                    rightHeroButton.DisplayedHero = activeHero;
                    break;

                default:
                    Debug.LogError("Null side");
                    break;
            }

            ActiveHero = oldHero;
            ActiveHero.Activate();
            AudioManager.Play(AudioTag.SFX_SWAP_HERO,false);

            // Only one hide-then-show cycle of the side buttons runs at a time; swaps during it do
            // not extend the wait.
            if (changeCharacter == null)
            {
                changeCharacter = StartCoroutine(ChangeCharacterWait());
            }
        }

        protected IEnumerator ShowObjective()
        {
            missionObjective.SetActive(true);
            yield return new WaitForSeconds(2f);
            tapToContinueWrapper.ToggleTapToContinue(true);
        }

        /// <summary>
        /// Power charge updates are ignored while the current power is in use, unless sender is
        /// null, which is how PowerInUseLoop pushes the draining value during use.
        /// </summary>
        protected virtual void UpdatePowerValue(object sender, float value)
        {
            if (Runner.Instance == null || Runner.Instance.CurrentHero == null)
            {
                return;
            }

            if (sender == null || !Runner.Instance.CurrentHero.CurrentPower.IsInUse)
            {
                powerProgressBar.Percentage = value;
                powerProgressBar.GetComponent<Animator>().SetTrigger("Collecting");
            }
        }

        /// <summary>
        /// Hides the side buttons after a swap and shows them again once the wait ends, unless a
        /// power is running by then.
        /// </summary>
        private IEnumerator ChangeCharacterWait()
        {



            HideHeroButtons();
            // WaitForSeconds counts scaled time, so multiplying by the time scale keeps the wait
            // near 3 real seconds: at time scale 0.5 it waits 1.5 scaled seconds.
            yield return new WaitForSeconds(waitHideButtonTime * Time.timeScale);
            if (Runner.Instance != null && !Runner.Instance.CurrentHero.CurrentPower.IsInUse)
            {
                ShowHeroButtons();
            }
            changeCharacter = null;
        }

        /// <summary>
        /// Reaching the end of the modules is treated as a failed mission.
        /// </summary>
        private void EndOfModules()
        {
            ShowOverScreen(false);
        }

        /// <summary>
        /// Shared handler for focus loss, app pause and the Android back button: it stops both
        /// countdowns and opens the pause screen only when pausing makes sense.
        /// </summary>
        private void HandleApplicationPause()
        {
            // No pause after the attempt has finished, after a timeout, before the first resume,
            // or while any of the listed prompt screens is open.
            if (GameManager.Instance.CurrentMission.CurrentAttemptFinished || IsTimeOut)
            {
                return;
            }

			if (!canPause)
			{
				return ;
			}

            if (UIManager.GetInstance<NewspaperScreen>() != null || UIManager.GetInstance<MissionOverScreen>() != null || UIManager.GetInstance<PauseScreen>() != null || UIManager.GetInstance<ReviveScreen>() != null)
            {
                return;
            }

            //If the runner is not running and we are not fighting a boss, then we don't care
            if (!((Runner.Instance != null && Runner.Instance.IsRunning) || ((Lobo.IsFighting || BossFight.isFighting) && !BossQuickTimeEvent.InQTE)))
            {
                return;
            }
            // Both countdowns are stopped and unhooked, so a countdown in progress cannot resume
            // play behind the pause screen.
            countdownPanel.HidePanel();
            countdownPanel.OnCountdownDone -= ResumeGame;
            countdownPanel.StopCountdown();

            introCountdownPanel.HidePanel();
            introCountdownPanel.OnCountdownDone -= ResumeGame;
            introCountdownPanel.StopCountdown();

            PauseGame();
        }

        /// <summary>
        /// When a hero dies, the left button's hero is swapped in if alive, else the right one's;
        /// if both are dead no swap happens.
        /// </summary>
        private void HeroDied(object heroDead)
        {
            Hero hero = heroDead as Hero;
            if (leftHeroButton.DisplayedHero.IsAlive)
            {
                HeroChanged(ESide.LEFT, false);
            }
            else if (rightHeroButton.DisplayedHero.IsAlive)
            {
                HeroChanged(ESide.RIGHT, false);
            }
        }

        private void HideHeroButtons()
        {
            sideHeroButtonsAnimator.SetTrigger("Hide");
        }

        private void HideHUD()
        {
            if (missionObjective != null)
            {
                missionObjective.SetActive(false);
            }

            hudAlphaToReach = 0f;
        }

        /// <summary>
        /// Chooses the top meter: endless missions use the endless meter, ReSpark missions the
        /// reach meter, and other missions the collect meter except Boss missions, which show none.
        /// Collect missions use the main icon slot and all other types use the alternative slot.
        /// </summary>
        private void InitTopMissionDisplay()
        {
            if (GameManager.Instance.currentMission.isEndless)
            {
                reachMeter.SetActive(false);
                collectMeter.SetActive(false);
                endlessMeter.SetActive(true);

                endlessIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect);
                endlessOtherIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Collect);

                if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect)
                {
                    endlessIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
                }
                else
                {
                    endlessOtherIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
                }
            }
            else
            {
                endlessMeter.SetActive(false);

                reachMeter.SetActive(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.ReSpark);

                collectMeter.SetActive(GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.ReSpark
                    && GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Boss
                    );

                if (GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.ReSpark)
                {
                    collectIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect);
                    collectOtherIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Collect);

                    if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect)
                    {
                        collectIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
                    }
                    else
                    {
                        collectOtherIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnLeagueFuryUsed, records fury use for the mission in FtueManager and hides the
        /// hero buttons until LeagueFuryOver shows them again.
        /// </summary>
        private void LeagueFuryActivated()
        {
            if (OnLeagueFuryUsed != null)
            {
                OnLeagueFuryUsed.Invoke();
            }

            FtueManager.Instance.IsFuryUsedInMission = true;
            HideHeroButtons();
        }

        private void LeagueFuryOver()
        {
            ShowHeroButtons();
        }

        /// <summary>
        /// Skip from the mission-over screen: it marks the mission as completed, then shows the
        /// challenge recap if challenges are active, or else restores time and raises
        /// OnCompleteClosed.
        /// </summary>
        private void MissionOverSkip()
        {
            isMissionCompleted = true;
            if (ChallengeManager.Instance.CurrentActiveChallenges.Count > 0)
            {
                ShowChallenge();
            }
            else
            {
                Framework.Core.TimeManager.SetTarget(1f);
                if (OnCompleteClosed != null)
                {
                    OnCompleteClosed.Invoke();
                }
            }
        }

        /// <summary>
        /// Endless missions show the collected count; others show what is left. Example: value 3 of
        /// maxValue 10 shows "7".
        /// </summary>
        private void MissionTokenCollected(int value, int maxValue)
        {
            if (GameManager.Instance.currentMission.isEndless)
            {
                endlessValueText.text = value + "";
            }
            else
            {
                collectValueText.text = (maxValue - value).ToString();
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            HandleApplicationPause();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            HandleApplicationPause();
        }

        /// <summary>
        /// Unsubscribes from further wipes until Revive subscribes again, and queues
        /// ShowReviveScreen on the game-over event.
        /// </summary>
        private void OnTeamWiped()
        {
            GameManager.Instance.OnTeamWiped -= OnTeamWiped;
            OnGameOverReady += ShowReviveScreen;
            HideHUD();

            WaitForGameOverToBeReady();
        }

        /// <summary>
        /// Freezes play: it pauses audio, stops the mission timer, sets time to 0 and opens the
        /// pause screen, whose buttons are connected in onPauseScreenLoaded.
        /// </summary>
        private void PauseGame()
        {
            if(GameManager.Instance.CurrentMission.CurrentAttemptFinished || isTimeOut)
            {
                return;
            }

			if (!canPause)
			{
				return ;
			}

            AudioManager.PauseAll(false);
            GameManager.Instance.IsPaused = true;
            if (GameManager.Instance.CurrentMission.IsTimingMission())
            {
                missionTimer.StopTimer();
            }
            Framework.Core.TimeManager.Set(0);
            Framework.UI.UIManager.OnViewLoaded += onPauseScreenLoaded;
            MissionResultInfo data = new MissionResultInfo(GameManager.Instance.CurrentMission);
            Framework.UI.UIManager.ShowView<PauseScreen>(Framework.UI.ViewLayers.Prompt, data);
        }

        /// <summary>
        /// Resets the power bar to empty and shows the hero buttons; it unsubscribes itself from
        /// the current hero and the runner.
        /// </summary>
        private void PowerDone()
        {
            if (Runner.Instance == null)
            {
                return;
            }

            Runner.Instance.CurrentHero.OnSkillDone -= PowerDone;
            Runner.Instance.OnForceStopPowers -= PowerDone;
            powerProgressBar.ForcePercentage(0f);
            checkNextLoop = false;
            ShowHeroButtons();
        }

        /// <summary>
        /// Runs every frame: while a power is in use, the frame after sets the bar to 1 minus the
        /// power's ready fraction, showing the remaining duration.
        /// </summary>
        private void PowerInUseLoop()
        {
            if (Runner.Instance == null)
            {
                return;
            }
            if (checkNextLoop)
            {
                // The assignment inside the argument writes the bar before UpdatePowerValue writes
                // it again and plays the "Collecting" trigger; a null sender skips the in-use
                // check there.
                UpdatePowerValue(null, powerProgressBar.Percentage = 1f - Runner.Instance.CurrentHero.CurrentPower.Duration.PercentReady);
                checkNextLoop = false;
            }
            if (Runner.Instance.CurrentHero.CurrentPower.IsInUse)
            {
                checkNextLoop = true;
            }
        }

        /// <summary>
        /// Runs only for ReSpark missions. Example: 250 of 1000 distance gives a fill of 0.25; the
        /// filler is rewritten only when the distance changes.
        /// </summary>
        private void ProgressBarMission()
        {
            if (reachMeter == null || GameManager.Instance.CurrentMission == null || GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.ReSpark)
            {
                return;
            }
            if (currentDistance != GameManager.Instance.CurrentMission.DistanceTraveled)
            {
                currentDistance = GameManager.Instance.CurrentMission.DistanceTraveled;
                float percentage = GameManager.Instance.CurrentMission.DistanceTraveled / GameManager.Instance.CurrentMission.DistanceToTravel;
                reachProgressFiller.fillAmount = percentage;
            }
        }

        /// <summary>
        /// Seconds, in real time at a steady time scale, that the side buttons stay hidden after a
        /// hero swap.
        /// </summary>
        private float waitHideButtonTime = 3f;

        private int currentButtonSelectedId = -1;
        private WaitForSeconds waitTime = new WaitForSeconds(0.5f);

        private static int RESUME_GAME_DELAY = 3;
        private Dictionary<string, int> heroAndButtonMatching = new Dictionary<string, int>();

        /// <summary>
        /// Quit from the pause screen: it stops the game and loads the chapter selection, opening
        /// in endless or story mode to match the current chapter.
        /// </summary>
        private void QuitGame(object sender)
        {
            endGame = true;
            (sender as PauseScreen).OnQuit -= QuitGame;
            GameManager.Instance.StopGame();

            ChapterSelectionScreenInfo infos;

            if (GameManager.Instance.currentChapter.isEndless)
            {
                infos = new ChapterSelectionScreenInfo(EChapterSelectionState.Endless);
            }
            else
            {
                infos = new ChapterSelectionScreenInfo(EChapterSelectionState.Story);
            }

            LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, infos);
        }

        /// <summary>
        /// Countdown-finished handler, for both the intro and the pause countdown: it restores
        /// audio, input, the timer and the time scale, then unpauses.
        /// </summary>
        private void ResumeGame()
        {
            AudioManager.UnpauseAll(false);
            if (Runner.Instance != null)
            {
                Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().enabled = true;
                Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().enabled = true;
            }
            if (GameManager.Instance.CurrentMission.IsTimingMission())
            {
                missionTimer.StartTimer();
            }
            Framework.Core.TimeManager.Set(RunnerGameManager.Instance.gameTimeScale);
            GameManager.Instance.IsPaused = false;
            if (reviveHero)
            {
                GameManager.Instance.ReviveLastCharacter();
            }

            if (Runner.Instance != null)
            {
                activeHero = RunnerGameManager.Runner.CurrentHero;
            }

            pauseButton.Interactable = true;
            countdownPanel.OnCountdownDone -= ResumeGame;
            introCountdownPanel.OnCountdownDone -= ResumeGame;

            // The HUD is shown only when no boss fight has started and no Lobo instance exists;
            // otherwise it stays hidden.
            if (GameManager.Instance.CurrentBoss == null || (GameManager.Instance.CurrentBoss != null && !(GameManager.Instance.CurrentBoss.BossFightStarted)))
            {
                if (Lobo.Instance == null)
                {
                    ShowHud();
                }
            }

            // A boss missile stopped at near-zero target speed (below 0.01) is set back to the
            // runner's target speed.
            if (GameManager.Instance.CurrentBoss != null && GameManager.Instance.CurrentBoss.Missile.speed.Target < 0.01f)
            {
                GameManager.Instance.CurrentBoss.Missile.speed.Target = Runner.Instance.Speed.Target;
            }

            if (Runner.Instance != null)
            {
                Runner.Instance.StartRunning();
            }

            if (!Lobo.IsFighting && !BossFight.isFighting)
            {
                SetForNormalGamePlay();
            }
			// Pausing is allowed only from the first completed resume onward.
			canPause = true;
            isPauseCountdown = false;
        }

        /// <summary>
        /// Resume from the pause screen: it unhooks the screen, restarts the current villain's
        /// level music and runs the 3-second pause countdown before play continues.
        /// </summary>
        private void ResumeGame(object sender)
        {
            (sender as PauseScreen).OnResume -= ResumeGame;
            VillainData data = VillainManager.Instance.GetVillainDataFromType(GameManager.Instance.CurrentChapter.vilainType);
            AudioManager.Play(data.LevelMusic);
            StartCountDown(false);
        }

        /// <summary>
        /// Retry from the pause screen: it stops the game and goes back to team selection through
        /// the loading screen.
        /// </summary>
        private void RetryGame(object sender)
        {
            endGame = true;
            (sender as PauseScreen).OnRetry -= RetryGame;
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main, null);
        }

        /// <summary>
        /// Revive button handler: it records the revive, subscribes again to team wipes so a second
        /// wipe is caught, and flags the hero to be revived when the countdown ends.
        /// </summary>
        private void Revive()
        {

            SwrveMissionEventUtil.SendSwrveEventRevive(GameManager.Instance.currentMission.isEndless);
            GameManager.Instance.ReviveUsed();

            GameManager.Instance.OnTeamWiped += OnTeamWiped;
            reviveHero = true;
            AudioManager.Play(AudioTag.SFX_BOOSTER_REVIVE,false);

            if (OnRevive != null)
            {
                OnRevive.Invoke();
            }

            // During an active Lobo fight the HUD stays hidden and inactive; otherwise the hero
            // buttons come back.
            if (Lobo.Instance != null && Lobo.Instance.IsActive)
            {
                HideHUD();
                SetForLobo();
            }
            else
            {
                ShowHeroButtons();
            }

            StartCountDown(false);
        }

        /// <summary>
        /// Only timing missions hook the timeout and set the timer to the mission's time; the timer
        /// starts later in ShowHud or ResumeGame.
        /// </summary>
        private void SetGameTimer()
        {
            if (GameManager.Instance.CurrentMission.IsTimingMission())
            {
                missionTimer.OnTimeOut += TimeOut;
                missionTimer.InitTimer(GameManager.Instance.CurrentMission.Time);
            }
        }

        /// <summary>
        /// Expects three heroes: index 0 becomes active and 1 and 2 go on the left and right
        /// buttons; any other count logs an error before this indexing.
        /// </summary>
        private void SetHeroes()
        {
            for (int i = 0; i < GameManager.Instance.Team.Length; i++)
            {
                heroes.Add(GameManager.Instance.Team[i]);
                GameManager.Instance.Team[i].OnDie += HeroDied;
            }
            if (heroes.Count != 3)
            {
                Debug.LogError("Unsupported number of heroes in team: " + heroes.Count);
            }

            activeHero = heroes[0];
            leftHeroButton.DisplayedHero = heroes[1];
            rightHeroButton.DisplayedHero = heroes[2];

            leftHeroButton.OnHeroSwitch += HeroChanged;

            rightHeroButton.OnHeroSwitch += HeroChanged;
        }

        /// <summary>
        /// Refreshes whichever side button is showing the given hero; the active hero has no
        /// button, so nothing refreshes for it.
        /// </summary>
        private void ShieldUpdated(object hero)
        {
            Hero heroToBeUpdated = hero as Hero;

            if (leftHeroButton.DisplayedHero == heroToBeUpdated)
            {
                leftHeroButton.RefreshStatus();

            }
            else if (rightHeroButton.DisplayedHero == heroToBeUpdated)
            {
                rightHeroButton.RefreshStatus();

            }
        }

        /// <summary>
        /// Slows time toward 0, hides the HUD and opens the challenge recap, whose skip goes to
        /// SkipChallenge.
        /// </summary>
        private void ShowChallenge()
        {
            Framework.Core.TimeManager.SetTarget(0f);
            HideHUD();
            Framework.UI.UIManager.OnViewLoaded += onChallengesRecapScreenLoaded;
            Framework.UI.UIManager.ShowView<ChallengesRecapScreen>(Framework.UI.ViewLayers.Prompt);
        }

        /// <summary>
        /// Mission-complete handler: outside boss missions it shows the remaining heroes, then
        /// opens the mission-over screen as a success.
        /// </summary>
        private void ShowComplete()
        {
            Debug.Log("SHOW COMPLETE");
            if (GameManager.Instance.CurrentBoss == null)
            {
                GameManager.Instance.ShowRemainingHeros();
            }

            GameManager.Instance.OnCurrentMissionComplete -= ShowComplete;
            ShowOverScreen(true);
        }

        private void ShowHeroButtons()
        {
            sideHeroButtonsAnimator.SetTrigger("Show");
        }

        /// <summary>
        /// Fades the HUD in; the mission timer is visible and started only for timing missions.
        /// </summary>
        private void ShowHud()
        {
            hudAlphaToReach = 1f;

            missionTimer.gameObject.SetActive(GameManager.Instance.CurrentMission.IsTimingMission());
            if (GameManager.Instance.CurrentMission.IsTimingMission())
            {
                missionTimer.StartTimer();
            }
        }

        /// <summary>
        /// Common end of a mission, successful or not: it stops the runner, hides the HUD, opens
        /// the mission-over screen and reports the result to the game manager.
        /// </summary>
        private void ShowOverScreen(bool isComplete)
        {
            if (Runner.Instance != null)
            {
                Runner.Instance.StopRunning();
            }

            HideHUD();
            Framework.UI.UIManager.OnViewLoaded += onMissionOverScreenLoaded;
            MissionOverInfo data = new MissionOverInfo(isComplete);
            Framework.UI.UIManager.ShowView<MissionOverScreen>(Framework.UI.ViewLayers.Prompt, data);
            isOverScreenShowed = true;
            GameManager.Instance.MissionEnded(isComplete);
        }

        /// <summary>
        /// Opens the revive screen unless a mission-over screen is already up, and marks the revive
        /// as used so it is offered once.
        /// </summary>
        private void ShowRevive()
        {
            if (!isOverScreenShowed || UIManager.GetInstance<MissionOverScreen>() == null)
            {

                Framework.Core.TimeManager.SetTarget(0f);
                isRevivedUsed = true;
                HideHUD();
                Framework.UI.UIManager.OnViewLoaded += onReviveScreenLoaded;
                Framework.UI.UIManager.ShowView<ReviveScreen>(Framework.UI.ViewLayers.Prompt);
            }
        }

        /// <summary>
        /// Game-over choice: after a boss fight has started, or once a revive has been offered, it
        /// goes to the mission-over screen; otherwise the revive screen is shown first.
        /// </summary>
        private void ShowReviveScreen()
        {
            if (GameManager.Instance.CurrentBoss != null && GameManager.Instance.CurrentBoss.BossFightStarted)
            {
                ShowOverScreen(false);
            }
            else if (!isRevivedUsed)
            {
                ShowRevive();
            }
            else
            {
                ShowOverScreen(false);
            }
        }

        private void ShowTimeoutScreen()
        {
            ShowOverScreen(false);
        }

        /// <summary>
        /// Restores time after the challenge recap; after MissionOverSkip this raises
        /// OnCompleteClosed, and otherwise OnNoRevive.
        /// </summary>
        private void SkipChallenge()
        {
            Framework.Core.TimeManager.SetTarget(1f);

            if (isMissionCompleted)
            {
                if (OnCompleteClosed != null)
                {
                    OnCompleteClosed.Invoke();
                }
            }
            else
            {
                if (OnNoRevive != null)
                {
                    OnNoRevive.Invoke();
                }
            }
        }

        private void SkipRevive()
        {
            ShowOverScreen(false);
        }

        /// <summary>
        /// Set when the mission timer runs out; it blocks any further pausing.
        /// </summary>
        private bool isTimeOut;

        public bool IsTimeOut
        {
            get { return isTimeOut; }
        }

        /// <summary>
        /// Timeout handler: it does nothing if the attempt already ended, closes an open revive
        /// screen, and queues the timeout path on the game-over event.
        /// </summary>
        private void TimeOut()
        {
            if (GameManager.Instance.CurrentMission.CurrentAttemptFinished)
            {
                return;
            }

            if (UIManager.GetInstance<ReviveScreen>() != null)
            {
                UIManager.CloseView(UIManager.GetInstance<ReviveScreen>());
            }

            isTimeOut = true;
            OnGameOverReady += ShowTimeoutScreen;
            WaitForGameOverToBeReady();
        }

        private void TokenCollected(object sender, int value)
        {
            coinsCollected.text = value.ToString();
        }

        // Update is called once per frame
        private void Update()
        {
            if (!endGame)
            {
                ProgressBarMission();
                PowerInUseLoop();
            }
            // The alpha fade and the endless ReSpark distance readout keep running after endGame
            // is set.
            UpdateHudAlpha();

            if (GameManager.Instance.currentMission.isEndless && GameManager.Instance.currentMission.Mission_Type == Mission.MissionType.ReSpark)
            {
                // The distance is truncated for display: 123.9 shows as "123".
                endlessValueText.text = ((int)(GameManager.Instance.currentMission.DistanceTraveled)).ToString();
            }
        }

        /// <summary>
        /// Moves the canvas group alpha toward hudAlphaToReach. Frames under 0.9 seconds snap
        /// straight to it; longer frames step by hudAlphaSpeed, e.g. from 0 with a 1-second frame
        /// at speed 5 the result is clamped to 1.
        /// </summary>
        private void UpdateHudAlpha()
        {
            if (hudCanvasGroup != null)
            {
                float newAlpha = hudAlpha;

                if (hudAlpha < hudAlphaToReach)
                {
                    if (Time.deltaTime < 0.9f)
                    {
                        newAlpha = hudAlphaToReach;
                    }
                    else
                    {
                        newAlpha = Mathf.Clamp(hudAlpha + (hudAlphaSpeed * Time.deltaTime), 0f, 1f);
                        newAlpha = Mathf.Min(newAlpha, hudAlphaToReach);
                    }
                }
                else if (hudAlpha > hudAlphaToReach)
                {
                    if (Time.deltaTime < 0.9f)
                    {
                        newAlpha = hudAlphaToReach;
                    }
                    else
                    {
                        newAlpha = Mathf.Clamp(hudAlpha - (hudAlphaSpeed * Time.deltaTime), 0f, 1f);
                        newAlpha = Mathf.Max(newAlpha, hudAlphaToReach);
                    }
                }
                hudCanvasGroup.alpha = hudAlpha = newAlpha;
            }
        }

        //Screens
        private void onPauseScreenLoaded(IView screen)
        {
            if (screen is PauseScreen)
            {
                Framework.UI.UIManager.OnViewLoaded -= onPauseScreenLoaded;
                PauseScreen pauseScreen = screen as PauseScreen;
                pauseScreen.OnResume += ResumeGame;
                pauseScreen.OnRetry += RetryGame;
                pauseScreen.OnQuit += QuitGame;
            }
        }

        private void onReviveScreenLoaded(IView screen)
        {
            if (screen is ReviveScreen)
            {
                Framework.UI.UIManager.OnViewLoaded -= onReviveScreenLoaded;
                (screen as ReviveScreen).OnSkip += SkipRevive;
                (screen as ReviveScreen).OnRevive += Revive;
            }
        }

        private void onMissionOverScreenLoaded(IView screen)
        {
            if (screen is MissionOverScreen)
            {
                Framework.UI.UIManager.OnViewLoaded -= onMissionOverScreenLoaded;
                (screen as MissionOverScreen).OnSkip += MissionOverSkip;
            }
        }

        private void onChallengesRecapScreenLoaded(IView screen)
        {
            if (screen is ChallengesRecapScreen)
            {
                Framework.UI.UIManager.OnViewLoaded -= onChallengesRecapScreenLoaded;
                (screen as ChallengesRecapScreen).OnSkip += SkipChallenge;
            }
        }

        /// <summary>
        /// Slows time toward 0, runs the queued game-over handler if there is one, then fades the
        /// camera blocker toward clear and removes both possible handlers so a later trigger starts
        /// fresh.
        /// </summary>
        private void WaitForGameOverToBeReady()
        {
            Framework.Core.TimeManager.SetTarget(0f, 1f);

            if (OnGameOverReady != null)
            {
                OnGameOverReady();

                OverridableCamera.Instance.ViewBlockerColor = Color.black;
                OverridableCamera.Instance.ViewBlockerOpacity.Target = 0f;
                OverridableCamera.Instance.ViewBlockerOpacity.Damping = 0.5f;

                OnGameOverReady -= ShowReviveScreen;
                OnGameOverReady -= ShowTimeoutScreen;
            }
        }

        /// <summary>
        /// Waits frame by frame until the league fury button is active and enabled, then refreshes
        /// its status.
        /// </summary>
        private IEnumerator WaitForLeagueButton()
        {
            while (!leagueFuryButton.isActiveAndEnabled)
            {
                yield return null;
            }
            leagueFuryButton.RefreshStatus();
        }

		/// <summary>
		/// False until the first ResumeGame, so the intro and opening countdown cannot be paused.
		/// </summary>
		private bool canPause = false ;

        public bool CanPause
        {
            get { return canPause; }
        }
    }
}
