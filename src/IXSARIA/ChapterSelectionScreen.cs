/*
 * Drives the hub screen where the player chooses story or endless mode, opens a chapter and
 * follows XP and a timed justice meter. Start resets chapter state, fills up to four villain
 * containers with chapter buttons and sets the XP bar. It then runs a fixed queue of startup
 * popups one after another; each step moves the queue on either at once or from a close callback
 * on UIManager.OnClosedView. The last step starts the justice meter, which Update polls every
 * frame through the timer to animate the meter, check gates and end or restart the challenge. A
 * static instance, set at construction and cleared in OnDestroy, lets the static cheat properties
 * reach the live screen.
 */
namespace IXSARIA
{
	using UnityEngine;

	using Framework.UI;
	using Framework.Core;
	using Framework.Manager;
	using Framework.Audio;
	using GridBasedRunner;

	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.UI;
	using Framework.Localization;
	using Framework.Cheat;
	using TMPro;
	using Framework;

	public class ChapterSelectionScreen : View
	{
		#region Private Const fields
		/// <summary>
		/// Placeholder in the localized collect-more text. SetLevelXp replaces it with the XP still
		/// needed to reach the next level.
		/// </summary>
		private const string AMOUNT_REPLACE_TEXT = "[amount]";
		#endregion

		#region Private fields
		// Singleton instance
		static ChapterSelectionScreen instance = null;

		public bool showNewChapter = false;

		[SerializeField]
		private Animator modeAnimator;
		[SerializeField]
		private GameObject challengesButton;

		[SerializeField]
		private GameObject superHeroEventButton;

		[SerializeField]
		private ChapterContainer jokerChapter;

		[SerializeField]
		private ChapterContainer lexChapter;

		[SerializeField]
		private ChapterContainer darkseidChapter;

		[SerializeField]
		private ChapterContainer harleyQuinn;

		[SerializeField]
		private GameObject chapterButtonPrefab;

		[SerializeField]
		private TextMeshProUGUI levelTxt;

		[SerializeField]
		private TextMeshProUGUI textCurrentXP;

		[SerializeField]
		private TextMeshProUGUI textCurrentRightXP;

		[SerializeField]
		private RectTransform textCurrentStartingPos;

		[SerializeField]
		private TextMeshProUGUI textNextLevelXP;

		[SerializeField]
		private Image levelBarFill;

		[SerializeField]
		private RectTransform levelToken;

		[SerializeField]
		private RectTransform tokenStartingPos;

		[SerializeField]
		private TextMeshProUGUI textCollectMore;

		[SerializeField]
		private TextID collectMoreTextID;

		[SerializeField]
		private GameObject radar;

		[SerializeField]
		private UButton storyButton;

		[SerializeField]
		private UButton endlessButton;

		[SerializeField]
		private EndlessPanel endlessPanel;

		[SerializeField]
		private GameObject abilityIcon;

		[SerializeField]
		private GameObject blindBagIcon;

		[SerializeField]
		private GameObject ftueBlocker;

		[SerializeField]
		private Image justiceMeter;

		[SerializeField]
		private RectTransform justiceMarker;

		[SerializeField]
		private TextMeshProUGUI justiceTimerHeader;

		[SerializeField]
		private TextMeshProUGUI justiceTimer;

		[SerializeField]
		private RawImage justiceRewardIcon;

		[SerializeField]
		private GameObject justiceRewardQtyContainer;

		[SerializeField]
		private TextMeshProUGUI justiceRewardQty;

		[SerializeField]
		private Animator gateLostAnimator;

		/// <summary>
		/// Per-container flags for the radar sweep in Update. A flag is set once its container's
		/// idle animation has been restarted, so each animation plays once per pass. All four are
		/// reset together when the sweep wraps below 10 degrees.
		/// </summary>
		private bool play1 = false;
		private bool play2 = false;
		private bool play3 = false;
		private bool play4 = false;

		/// <summary>
		/// Villain whose escaped newspaper should show when story mode opens. PopulateUI sets it
		/// for a just-unlocked chapter once the FTUE is done, and ShowNewspaper puts it back to
		/// NONE before showing, so it appears only once.
		/// </summary>
		private EVillain newspaperVillain = EVillain.NONE;

		[SerializeField]
		private GameObject loadWrapper;

		/// <summary>
		/// Set by OnLoaded when the background finishes loading. Until then Update skips the radar
		/// animations.
		/// </summary>
		private bool isReady = false;

		/// <summary>
		/// Chapter and world position of the container filled while the FTUE step is still before
		/// STEP_V2_DONE. If several chapters are created in that state, the last one wins.
		/// </summary>
		private ChapterGeneralInfo ftueChapter;
		private Vector3 ftueChapterPos;

		private EChapterSelectionState currentState;

		public RectTransform levelReference;

		/// <summary>
		/// True while a villain container has no chapter. CreateChapterButton builds this map and
		/// EnableChapterButton reads it, so EnableChapterButton must not run before PopulateUI.
		/// </summary>
		private Dictionary<EVillain, bool> containerAvailable;

		/// <summary>
		/// Set when the justice meter onboarding popup closes, so that StartJusticeMeter first
		/// shows the quest-started popup.
		/// </summary>
		private bool isFirstQuest = false;
		/// <summary>
		/// Makes the next UpdateJusticeMeter animate even when the displayed and current levels
		/// match. Cleared at the end of every UpdateJusticeMeter call.
		/// </summary>
		private bool forceNextMeterAnim = false;
		/// <summary>
		/// Gates the per-frame meter update in UpdateJusticeTimer. It turns true only in the normal
		/// branch of StartJusticeMeter and goes false again when the challenge ends.
		/// </summary>
		private bool isJusticeMeterReady = false;
		/// <summary>
		/// Local copy of the seconds left in the challenge. Once it reaches 0, UpdateJusticeTimer
		/// stops refreshing it and ValidateEndOfChallenge treats the challenge as over.
		/// </summary>
		private float justiceChallengeTimeLeft;
		/// <summary>
		/// Id of the gate drawn by UpdateGateDisplay, or empty when there is none. ValidateGate
		/// looks this gate up after the meter moves.
		/// </summary>
		private string currentGateId;
		/// <summary>
		/// Written by FormatJusticeMeterTime and copied to the two labels by UpdateTimerDisplay.
		/// </summary>
		private string timerHeader;
		private string timerFooter;

		/// <summary>
		/// Ordered startup steps run by ExecuteNextCommand. currentCommandId is the index of the
		/// running step, or -1 before the first one.
		/// </summary>
		private List<System.Action> commandQueue;
		private int currentCommandId;
		#endregion

		public ChapterSelectionScreen()
		{
			// The instance is assigned at construction and cleared in OnDestroy. The justice
			// cheats below do nothing while it is null.
			instance = this;
		}

		#region Public Cheat
		/// <summary>
		/// Cheat setter only; the getter always returns 0. Setting an index makes that chapter
		/// current on both managers and loads mission selection, the same way OpenChapter does.
		/// </summary>
		[Cheat("Force Select Chapter")]
		public static int ForceSelectChapter
		{
			get
			{
				return 0;
			}
			set
			{
				// deactivate cheat panel
				Manager<CheatManager>.Instance.ToggleCheatPanel();

				// select chapter according to index
				ChapterGeneralInfo chapterInfo = Manager<UserManager>.Instance.GetChapterAtIndex(value);
				Chapter chapter = chapterInfo.Chapter;
				GameManager.Instance.CurrentChapter = chapterInfo;
				Manager<UserManager>.Instance.CurrentChapter = chapterInfo;

				// go to mission selection
				MissionSelectionInfo info = new MissionSelectionInfo(chapterInfo);
				UIManager.CloseAllViewOfType<MainScreen>();
				UIManager.CloseAllViewOfType<MainBackground>();
				LoadingScreen.TransitionTo(typeof(MissionSelectionScreen), ViewLayers.Main, info);
			}
		}

		/// <summary>
		/// Toggles the daily tryout popup: it closes the popup if one is open and opens it
		/// otherwise. Nothing happens while the tryout FTUE step is not ready.
		/// </summary>
		[Cheat("Show Tryout Screen", KeyCode.T)]
		public static void ShowFreeTryoutScreen()
		{
			if (Manager<FtueManager>.Instance.IsTryoutReady)
			{
				if (UIManager.GetInstance<DailyTryoutScreen>() != null)
				{
					UIManager.CloseAllViewOfType<DailyTryoutScreen>();
				}
				else
				{
					UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt);
				}
			}
		}
		#endregion

        #region Public methods and accessors
        public TextMeshProUGUI LevelTxt
        {
            get { return levelTxt; }
        }

		public static ChapterSelectionScreen Instance
		{
			get { return instance; }
		}

		public EChapterSelectionState CurrentState
		{
			get { return currentState; }
		}

		// Init this screen
		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);
			// The state defaults to mode selection unless the view info is a
			// ChapterSelectionScreenInfo. Start uses this state to open story or endless mode
			// directly.
			currentState = EChapterSelectionState.ModeSelection;
			ChapterSelectionScreenInfo info = viewInfo as ChapterSelectionScreenInfo;
			if(info != null)
			{
				currentState = info.state;
			}

			// Clearing first removes earlier listeners, so OnLoaded is the only handler called
			// when the background finishes loading.
			MainBackground.onLoaded.Clear();
			MainBackground.onLoaded += OnLoaded;

			// The main screen and background are shown only if they are not already open, so
			// returning to this screen does not stack duplicates.
			if (UIManager.GetInstance<MainScreen>() == null)
				UIManager.ShowView<MainScreen>(ViewLayers.Prompt);

			if(UIManager.GetInstance<MainBackground>() == null)
				UIManager.ShowView<MainBackground>(ViewLayers.Back);

			// OnShowedView unsubscribes itself once this screen has been shown.
			UIManager.OnShowedView += OnShowedView;
		}

        public override void Start()
        {
            base.Start();
			superHeroEventButton.SetActive(Framework.Manager<DataManager>.Instance.superHeroEvent.isEventActive);
            if (UIManager.isTallLayout)
            {
                levelReference.anchoredPosition = new Vector2(levelReference.anchoredPosition.x, -50f);			
            }

			// Releases chapter content and clears the current chapter and mission before
			// PopulateUI. PopulateUI sets a current chapter again only when it falls back to the
			// generated chapter.
			Manager<UserManager>.Instance.ReleaseAllGameChapter ();
			GameManager.Instance.ReleaseGameContent ();

			Manager<UserManager>.Instance.CurrentChapter = null;
			Manager<UserManager>.Instance.CurrentMission = null;
			LevGen.ClearAll ();

			AudioManager.Play (AudioTag.MUSIC_MENU, true);

            // The challenges button is visible only when at least one challenge is active.
            if (Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count <= 0)
            {
                challengesButton.SetActive(false);
            }
            else
            {
                challengesButton.SetActive(true);
            }

			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

			// The meter is drawn at the last displayed level here. It animates only once the
			// command queue reaches StartJusticeMeter.
			InitJusticeMeter();

            // Order matters: PopulateUI builds containerAvailable, which EnableChapterButton
            // reads. The chapter containers stay hidden until story mode opens.
            PopulateUI();
            EnableChapterButton(false);
            SetLevelXp();

			GameManager.Instance.OnSessionStart ();

			// Reward preview for the current level index. The ability icon shows when the player
			// is not maxed and that level's reward has abilities; the blind bag icon shows
			// otherwise.
			if(!Manager<UserManager>.Instance.MaxedUp && Manager<UserManager>.Instance.XpLevels[Manager<UserManager>.Instance.CurrentLevel].Reward.Abilities.Count > 0)
			{
				abilityIcon.SetActive(true);
				blindBagIcon.SetActive(false);
			}
			else
			{
				abilityIcon.SetActive(false);
				blindBagIcon.SetActive(true);
			}

			// Opening state from Init. Endless or story jumps straight to that mode's idle
			// animation; ModeSelection leaves both mode buttons active.
			switch(currentState)
			{
			case EChapterSelectionState.Endless:
				modeAnimator.Play("IdleEndlessMode");
				OpenEndless();
				break;
			case EChapterSelectionState.Story:
				modeAnimator.Play("IdleStoryMode");
				OpenStory();
				break;
			}

			// The queue starts last so its popups appear over a fully built screen.
			InitCommandQueue();
        }
		#endregion

		#region Core behaviour
		///
		/// a,b give possibility to make synchronous processes
		///
		/// Start screen after agegate OK :
		/// a) Show Age Gate if got to show again 
		/// b) Pending Rewards if got some
		/// c) Tryout screen b/c on it is where the tutorial was done
		/// d) Daily Login
		/// e) Justice meter onboarding if not shown yet
		/// f) Start the justice meter
		///
		private void InitCommandQueue()
		{
			// Starts at -1 so the first ExecuteNextCommand runs index 0. Every step must call
			// ExecuteNextCommand exactly once, directly or from its close callback; a step that
			// never calls it halts the queue. StartJusticeMeter is the last step and does not
			// advance.
			currentCommandId = -1;
			commandQueue = new List<System.Action>();
			commandQueue.Add(ShowAgeGate);
			commandQueue.Add(GivePendingRewards);
			commandQueue.Add(InitTryout);
			commandQueue.Add(ShowDailyGiftScreen);
			commandQueue.Add(ShowQuestOnboarding);
			commandQueue.Add(StartJusticeMeter);

			ExecuteNextCommand();
		}

        private void ExecuteNextCommand()
        {
            // Increments before running. Past the end of the list it does nothing, so extra calls
            // have no effect.
            currentCommandId++;
            if (commandQueue.Count > currentCommandId)
            {
                commandQueue[currentCommandId]();
            }
        }

		private void ShowAgeGate()
		{
			// The age gate shows once per boot: the flag is set before showing, and the queue
			// advances from OnAgeGateClosed.
			if(!Manager<UserManager>.Instance.AgeGateSawOnBoot)
			{
				Manager<UserManager>.Instance.AgeGateSawOnBoot = true;
				UIManager.OnClosedView += OnAgeGateClosed;
				UIManager.ShowView<AgeGateScreen>(ViewLayers.Prompt);
			}
			else
			{				
				ExecuteNextCommand();
			}
		}

		// Callback from age gate close
		private void OnAgeGateClosed(IView screen, IViewInfo viewInfo)
		{
			// OnClosedView fires for every view, so each close callback checks the view type. It
			// unsubscribes and advances only when its own popup closes; other views closing leave
			// the queue waiting.
			if(screen.GetType() == typeof(AgeGateScreen))
			{
				UIManager.OnClosedView -= OnAgeGateClosed;
				ExecuteNextCommand();
			}
		}

		public void ForceGivePendingRewards()
		{
            // Runs the user manager's pending-reward routine outside the queue. Unlike
            // GivePendingRewards, it never advances the command queue.
            StartCoroutine(Manager<UserManager>.Instance.GivePendingRewards());
		}

		// Show pending rewards (won via server game levels)
		private void GivePendingRewards()
		{
            StartCoroutine(GivePendingRewardsRoutine());
		}

        private IEnumerator GivePendingRewardsRoutine()
        {
			// Waits for the whole reward routine to finish before the next step, so the tryout
			// screen does not open over reward popups.
			yield return StartCoroutine (Manager<UserManager>.Instance.GivePendingRewards ());
			ExecuteNextCommand();
        }

		private void InitTryout()
		{
            // Expired free tryouts, and the event tryout while its event is active, are reset
            // before the popup can show. ShowFreeTryout is a one-shot flag that is cleared before
            // the view opens.
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                //reset fre tryout if expired to have correct description
                if (Manager<UserManager>.Instance.FreeTryoutUnlockable.IsExpired)
                {
                    string unlockableId = Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id.ToString();
                    Manager<UserManager>.Instance.ResetFreeTryout(unlockableId);
                }
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive && Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.IsExpired)
				{
					string unlockableId = Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id.ToString();
					Manager<UserManager>.Instance.ResetFreeTryout(unlockableId);
				}

                if (UserManager.ShowFreeTryout)
                {
                    UserManager.ShowFreeTryout = false;
                    UIManager.OnClosedView += OnTryoutClosed;
                    UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt);                    
                }
                else
                {
                    ExecuteNextCommand();
                }
            }
            else
            {
                ExecuteNextCommand();
            }
		}

		// Callback from Tryout close
		private void OnTryoutClosed(IView screen, IViewInfo viewInfo)
		{
            if (screen.GetType() == typeof(DailyTryoutScreen))
			{
				UIManager.OnClosedView -= OnTryoutClosed;
				ExecuteNextCommand();
			}
		}

        private void ShowDailyGiftScreen()
        {
			// Advances immediately when the calendar reports that no gift screen is due.
			if (Manager<CalendarManager>.Instance.MustShowDailyGiftScreen())
            {
                UIManager.OnClosedView += OnDailyGiftScreenClosed;
                UIManager.ShowView<DailyGiftScreen>(ViewLayers.Prompt);
			}
            else
            {
				ExecuteNextCommand();
			}
		}

		// Callback from DailyGiftScreen close
		private void OnDailyGiftScreenClosed(IView screen, IViewInfo viewInfo)
		{
			if(screen.GetType() == typeof(DailyGiftScreen))
			{
				UIManager.OnClosedView -= OnDailyGiftScreenClosed;
				ExecuteNextCommand();
			}
		}

		private void OnAndroidBackButtonPressed()
		{
			// The exit prompt appears only when this screen is the last back-button listener.
			// Confirming quits the application.
			if(GameManager.Instance.AndroidBackButtonListeners <= 1)
			{
				GenericAlertScreen.onSelection += (sender, hasConfirmed) => 
				{
					if(hasConfirmed)
						Application.Quit();
				};

				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
			}
		}

		public void OnShowedView(IView view, IViewInfo viewInfo)
		{
			// Ignores other views. Once this screen has shown, it stops listening and marks the
			// background as no longer loading.
			if(view.GetType() != typeof(ChapterSelectionScreen))
			{
				return;
			}

			UIManager.OnShowedView -= OnShowedView;
			MainBackground.IsLoading = false;
		}

		public void OnLoaded()
		{
			// Called through MainBackground.onLoaded, which Init subscribes. It reveals the
			// content wrapper and lets Update start the radar animations.
			loadWrapper.SetActive(true);
			isReady = true;
		}

		private void ShowNewspaper()
		{
			// Shows the escaped newspaper for the villain recorded by PopulateUI and continues in
			// OnNewspaperShown once it closes. With no villain recorded, it continues right away.
			if(newspaperVillain != EVillain.NONE)
			{
				NewspaperData newspaper = Manager<VillainManager>.Instance.GetVillainDataFromType(newspaperVillain).NewspaperData[NewspaperData.NewspaperItems.Escaped];
				newspaperVillain = EVillain.NONE;
				NewspaperViewInfo viewInfo = new NewspaperViewInfo(newspaper, AudioTag.MUSIC_NEW_CHAPTER);
				UIManager.OnClosedView += OnNewspaperClosed;
				UIManager.ShowView<NewspaperScreen>(ViewLayers.Prompt, viewInfo);
			}
			else
			{
				OnNewspaperShown();
			}
		}

		private void OnNewspaperClosed(IView screen, IViewInfo viewInfo)
		{
			if(screen is NewspaperScreen)
			{				
				UIManager.OnClosedView -= OnNewspaperClosed;
				OnNewspaperShown();
			}
		}

		private void OnNewspaperShown()
		{			
			// After the newspaper, shows hub tutorial navigation if it is due. Otherwise it shows
			// the free tryout popup under the same expiry and one-shot rules as InitTryout. This
			// path never touches the command queue.
			if(Manager<FtueManager>.Instance.IsHubTutoReady)
			{
				UIManager.ShowView<FtueNavScreen>(ViewLayers.Prompt);
			}
			else if(Manager<FtueManager>.Instance.IsTryoutReady)
			{
                if (Manager<UserManager>.Instance.FreeTryoutUnlockable.IsExpired)
                {
                    string unlockableId = Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id.ToString();
                    Manager<UserManager>.Instance.ResetFreeTryout(unlockableId);
                }
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive && Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.IsExpired)
				{
					string unlockableId = Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id.ToString();
					Manager<UserManager>.Instance.ResetFreeTryout(unlockableId);
				}

				if(UserManager.ShowFreeTryout)
				{
					UserManager.ShowFreeTryout = false;
					UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt);
				}
			}
		}

		public override IEnumerator Load()
		{
            int i = 1000;
            while (i > 0)
            {
                i--;
                Debug.Log(i);
                yield return null;
            }
		}

		public override void OnDestroy()
		{
            // Stops meter coroutines and removes the handlers registered in Init and Start, so a
            // destroyed screen is not called back through them.
            StopAllCoroutines();
			instance = null;
			UIManager.OnShowedView -= OnShowedView;
			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
			MainBackground.onLoaded -= OnLoaded;
			base.OnDestroy();
		}

		// Fill chapter list accoring to progression
		private void PopulateUI()
		{
			// Collects the chapters to show: every unlocked, unfinished non-procedural chapter,
			// but only when generated content is not loaded. If none is found, the generated
			// chapter is used instead and made current.
			List<ChapterGeneralInfo> chaptersToCreate = new List<ChapterGeneralInfo>();

			// try to generate chapter
			bool generatedChapter = true;

			// if players didn't play the last generated chapter
			if(!Manager<UserManager>.Instance.generatedContentLoaded)
			{
				int count = Manager<UserManager>.Instance.NumNonProceduralChapters;
				for (int i=0; i < count; i++)
				{
					ChapterGeneralInfo chapterInfo = Manager<UserManager>.Instance.GetChapterAtIndex (i);

					if (!chapterInfo.IsLocked && !chapterInfo.IsComplete)
					{						
						// JustUnlocked is consumed here even before the FTUE is done, but a
						// newspaper is queued only when the step is STEP_V2_DONE.
						if (chapterInfo.JustUnlocked)
						{							
							chapterInfo.JustUnlocked = false;

							// Need to show a Newspaper with this villain.
                            if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_V2_DONE)
                            {								
								newspaperVillain = chapterInfo.vilainType;
                            }							
						}

						// Any playable story chapter cancels the fallback to the generated
						// chapter.
						generatedChapter = false;
						chaptersToCreate.Add(chapterInfo);												
					}
				}
			}			

			if(generatedChapter)
			{
				ChapterGeneralInfo chapterInfo = Manager<UserManager>.Instance.GetChapterAtIndex (Manager<UserManager>.Instance.GeneratedChapter);
                Manager<UserManager>.Instance.CurrentChapter = chapterInfo;                
                GameManager.Instance.CurrentChapter = chapterInfo;
                chapterInfo.autoGenerated = true;
                generatedChapter = false;
                chaptersToCreate.Add(chapterInfo);
			}			

			CreateChapterButton(chaptersToCreate);

			// The FTUE blocker stays active until the FTUE step reaches STEP_V2_DONE.
			if(Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_V2_DONE)
			{
				ftueBlocker.SetActive(false);
			}
		}

		///
		/// Create each chapter button to show on chapter selection screen
		/// Used to create random position
		///
		private void CreateChapterButton(List<ChapterGeneralInfo> chapterToCreate)
		{ 
			// Every container starts free. Chapters are then placed in two passes so that each
			// keeps the container it had before.
			containerAvailable = new System.Collections.Generic.Dictionary<EVillain, bool>();
			containerAvailable[EVillain.JOKER] = true;
			containerAvailable[EVillain.DARKSEID] = true;
			containerAvailable[EVillain.LEX_LUTHOR] = true;
			containerAvailable[EVillain.HARLEY] = true;

			EVillain containerType;
			// Loops backwards because placed chapters are removed with RemoveAt. FTUE chapters
			// take their own villain's container and record it; other chapters take the container
			// saved for their ID, if there is one.
			for (int i = chapterToCreate.Count - 1; i >= 0; i--)
			{
				
				if(chapterToCreate[i].IsFtue)
				{
					containerType = chapterToCreate[i].vilainType;
					CreateChapterButton(chapterToCreate[i], containerType);

					SetContainerId(containerType, chapterToCreate[i].ID);
					containerAvailable[containerType] = false;

					chapterToCreate.RemoveAt(i);
				}
				else
				{
					containerType = GetContainerType(chapterToCreate[i].ID);
					if(containerType != EVillain.NONE)
					{
						CreateChapterButton(chapterToCreate[i], containerType);
						containerAvailable[containerType] = false;

						chapterToCreate.RemoveAt(i);
					}
				}				
			}

			// Second pass: each remaining chapter gets a random free container. Its ID is saved so
			// GetContainerType finds the same container on the next visit.
			for (int i = 0; i < chapterToCreate.Count; i++)
			{
				containerType = GetAvailableContainerType(containerAvailable);

				CreateChapterButton(chapterToCreate[i], containerType);
				SetContainerId(containerType, chapterToCreate[i].ID);

				containerAvailable[containerType] = false;
			}

			// Persists the ID-to-container assignments written by SetContainerId.
			Manager<UserManager>.Instance.SaveChapterContainerData();
		}

		private void EnableChapterButton(bool isEnable)
		{
			// A container is shown only when enabled and holding a chapter. With isEnable false,
			// all four are hidden.
			jokerChapter.gameObject.SetActive(isEnable && !containerAvailable[EVillain.JOKER]);
			darkseidChapter.gameObject.SetActive(isEnable && !containerAvailable[EVillain.DARKSEID]);
			lexChapter.gameObject.SetActive(isEnable && !containerAvailable[EVillain.LEX_LUTHOR]);
			harleyQuinn.gameObject.SetActive(isEnable && !containerAvailable[EVillain.HARLEY]);
			
		}

		private EVillain GetContainerType(string id)
		{
			// Compares the ID against the saved IDs in a fixed order and returns the first match.
			// Returns NONE when no container remembers the ID.
			ChapterContainerData containerData = Manager<UserManager>.Instance.CurrentChapterContainerData;
			if(containerData.jokerContainerId == id)
				return EVillain.JOKER;
			else if(containerData.darkseidContainerId == id)
				return EVillain.DARKSEID;
			else if(containerData.lexContainerId == id)
				return EVillain.LEX_LUTHOR;
			else if(containerData.harleyContainerId == id)
				return EVillain.HARLEY;

			return EVillain.NONE;
		}

		private void SetContainerId(EVillain type, string id)
		{
			ChapterContainerData containerData = Manager<UserManager>.Instance.CurrentChapterContainerData;
			switch(type)
			{
			case EVillain.JOKER:
				containerData.jokerContainerId = id;
				break;
			case EVillain.DARKSEID:
				containerData.darkseidContainerId = id;
                break;
            case EVillain.LEX_LUTHOR:
                containerData.lexContainerId = id;
                break;
            case EVillain.HARLEY:
                containerData.harleyContainerId = id;
                break;
			}
		}

		private EVillain GetAvailableContainerType(System.Collections.Generic.Dictionary<EVillain, bool> containerAvailable)
		{
			// Counts free containers, draws an index and returns the free container at that
			// position in key order. Example: with three free, Random.Range(0f, 2f) rounded gives
			// 0, 1 or 2, and index 1 skips the first free key to return the second. NONE comes
			// back only when no container is free.
			int availableCount = 0;
			foreach(EVillain type in containerAvailable.Keys)
			{
				if(containerAvailable[type])
					availableCount++;
			}

            // get random type not seen
            int index = Mathf.RoundToInt(Random.Range (0f, availableCount-1));
            foreach(EVillain type in containerAvailable.Keys)
            {
                if(!containerAvailable[type])
                    continue;

                if(index <= 0)
                    return type;
                else
                    index--;
            }

			return EVillain.NONE;
		}

		private void CreateChapterButton(ChapterGeneralInfo chapter, EVillain containerType)
		{
			ChapterContainer container;
			GameObject baseChapter;

			// The first child of each container is its button. NONE, or any other value, falls
			// back to the first container.
			switch(containerType)
			{
			case EVillain.JOKER:
				container = jokerChapter;
				baseChapter = jokerChapter.transform.GetChild(0).gameObject;
				break;            
			case EVillain.LEX_LUTHOR:
				container = lexChapter;
				baseChapter = lexChapter.transform.GetChild(0).gameObject;
				break;            
			case EVillain.DARKSEID:
				container = darkseidChapter;
				baseChapter = darkseidChapter.transform.GetChild(0).gameObject;
				break;
			case EVillain.HARLEY:
				container = harleyQuinn;
				baseChapter = harleyQuinn.transform.GetChild(0).gameObject;
				break;
			default:
				container = jokerChapter;
				baseChapter = jokerChapter.transform.GetChild(0).gameObject;
				break;
			}

			container.gameObject.SetActive(true);

			UButton button = baseChapter.GetComponent<UButton>();
			TextMeshProUGUI text = baseChapter.GetComponentInChildren<TextMeshProUGUI>();
			// Reparents the button to its container, resets its local scale and position, sets the
			// chapter icon and binds OpenChapter to this chapter.
			button.transform.SetParent(container.transform);
			button.transform.ResetLocalScale ();
			button.transform.ResetLocalPosition();
			baseChapter.GetComponentInChildren<RawImage>().texture = chapter.ChapterIcon.Object;
			button.onClick.AddListener(() => OpenChapter(chapter));

			// While the FTUE step is before STEP_V2_DONE, the container is marked as the FTUE one
			// and its chapter and position are kept.
			if(Manager<FtueManager>.Instance.CurrentStep < EFtueStep.STEP_V2_DONE)
			{
				ftueChapter = chapter;
				ftueChapterPos = container.transform.position;
				container.isFtue = true;
			}
		}

		private void Update()
		{
			if(Input.GetKey(KeyCode.A))
			{
				gateLostAnimator.Play("CrimeMeter_LostPrize");
			}
			if (isReady)
			{
				// Radar sweep: when the radar's z angle is above 15 degrees and below the
				// container's bound (350, 250, 130 or 55), that active container's idle animation
				// restarts from time 0. The play flag limits this to once per pass.
				if(radar.transform.localEulerAngles.z < 350 && radar.transform.localEulerAngles.z > 15 && !play1 && jokerChapter.gameObject.activeSelf)
				{
					play1 = true;
					Animator anim = jokerChapter.GetComponent<Animator>();
					anim.Play("ChapterContainer_Idle", -1, 0);
				}
				if(radar.transform.localEulerAngles.z < 250 && radar.transform.localEulerAngles.z > 15 && !play2 && darkseidChapter.gameObject.activeSelf)
				{
					play2 = true;
					Animator anim = darkseidChapter.GetComponent<Animator>();
					anim.Play("ChapterContainer_Idle", -1, 0);
				}
				if(radar.transform.localEulerAngles.z < 130 && radar.transform.localEulerAngles.z > 15 && !play3 && lexChapter.gameObject.activeSelf)
				{
					play3 = true;
					Animator anim = lexChapter.GetComponent<Animator>();
					anim.Play("ChapterContainer_Idle", -1, 0);
				}
				if(radar.transform.localEulerAngles.z < 55 && radar.transform.localEulerAngles.z > 15 && !play4 && harleyQuinn.gameObject.activeSelf)
				{
					play4 = true;
					Animator anim = harleyQuinn.GetComponent<Animator>();
					anim.Play("ChapterContainer_Idle", -1, 0);
				}
				// The flags reset only when the angle drops below 10 and all four animations have
				// played.
				if(radar.transform.localEulerAngles.z < 10 && play1 && play2 && play3 && play4)
				{
					play1 = play2 = play3 = play4 = false;
				}
			}

			// The justice timer runs every frame, whether or not the background has loaded.
			UpdateJusticeTimer();
		}
		#endregion

		#region Public methods
		public void OpenChapter(ChapterGeneralInfo chapter)
        {
            SendSwrveEventChapter(chapter);
			// The chapter is made current only if none is current, so a generated chapter set
			// current by PopulateUI is kept.
			if(GameManager.Instance.CurrentChapter == null)
			{
				GameManager.Instance.CurrentChapter = chapter;
				Manager<UserManager>.Instance.CurrentChapter = chapter;
			}

			MissionSelectionInfo info = new MissionSelectionInfo(chapter);
			UIManager.CloseAllViewOfType<MainScreen>();
			UIManager.CloseAllViewOfType<MainBackground>();
			LoadingScreen.TransitionTo(typeof(MissionSelectionScreen), ViewLayers.Main, info);
		}

		private void SendSwrveEventChapter(ChapterGeneralInfo chapter)
		{
			if(chapter == null)
			{
				return;
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// Sends the villain type in lower case to Swrve, plus an FTUE event during the first
			// session. A null chapter sends nothing.
			parameters["villain_name"] = chapter.vilainType.ToString().ToLower();

			Swrve.Instance.SendEvent("mission.villain", parameters);

			if (Manager<FtueManager>.Instance.IsFirstSession)
			{
				Swrve.Instance.SendEvent("ftue_1_8_A.story_chapter_selection", null);
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Sets the level and the progression bar and positions the XP token
		/// </summary>
		private void SetLevelXp()
		{
			if (!Manager<UserManager>.Instance.MaxedUp)
			{
				int currentLevel = Manager<UserManager>.Instance.CurrentLevel;
				int currentXp = Manager<UserManager>.Instance.Xp;

				levelTxt.text = currentLevel.ToString();
				textCurrentXP.text = currentXp.ToString();
				textCurrentRightXP.text = currentXp.ToString();
				textNextLevelXP.text = Manager<UserManager>.Instance.XpLevels[currentLevel].XpRequired.ToString();

                // The bar fill is the XP earned inside the current level divided by that level's
                // span. Example: previous 100, required 300 and current 150 give 50/200 = 0.25.
                // That is not above 0.25, so the right-hand XP label shows instead of the left
                // one.
                int previousXp = Manager<UserManager>.Instance.XpLevels[currentLevel - 1].XpRequired;
				int xpRequiredForThisLevel = Manager<UserManager>.Instance.XpLevels[currentLevel].XpRequired;
				levelBarFill.fillAmount = (float)(currentXp - previousXp) / (float)(xpRequiredForThisLevel - previousXp);
				Debug.Log("FILL AMOUNT : " + levelBarFill.fillAmount);
				if(levelBarFill.fillAmount > 0.25f)
				{
					textCurrentXP.gameObject.SetActive(true);
					textCurrentRightXP.gameObject.SetActive(false);
				}
				else
				{
					textCurrentXP.gameObject.SetActive(false);
					textCurrentRightXP.gameObject.SetActive(true);
				}
					

                // The token and the XP label move right from their start points by the filled
                // fraction of the bar width. The right-hand label sits 150 units further right.
                float fillAmountPixelWidth = levelBarFill.rectTransform.rect.width * levelBarFill.fillAmount;
				Vector3 tokenPosition = levelToken.localPosition;
                tokenPosition.x = tokenStartingPos.localPosition.x + fillAmountPixelWidth;
				levelToken.localPosition = tokenPosition;

				Vector3 textPosition = textCurrentXP.rectTransform.localPosition;
                textPosition.x = textCurrentStartingPos.localPosition.x + fillAmountPixelWidth;
				textCurrentXP.rectTransform.localPosition = textPosition;
				textPosition.x += 150f;
				textCurrentRightXP.rectTransform.localPosition = textPosition;

				// The remaining XP fills the placeholder; 300 required and 150 current gives 150.
				string text = collectMoreTextID;
                text = text.Replace(AMOUNT_REPLACE_TEXT, (Manager<UserManager>.Instance.XpLevels[currentLevel].XpRequired - currentXp).ToString());
				textCollectMore.text = text;
			}
			else // Special case max level reached
			{
				// At max level the bar is full, and the next-level label and collect text are
				// empty. Only the token and the left-hand XP label are repositioned.
				int currentLevel = Manager<UserManager>.Instance.CurrentLevel;
				int currentXp = Manager<UserManager>.Instance.Xp;

				levelTxt.text = currentLevel.ToString();
				textCurrentXP.text = currentXp.ToString();
				textCurrentRightXP.text = currentXp.ToString();
				textNextLevelXP.text = string.Empty;
				levelBarFill.fillAmount = 1;

				float fillAmountPixelWidth = levelBarFill.rectTransform.rect.width * levelBarFill.fillAmount;
				Vector3 tokenPosition = levelToken.localPosition;
				tokenPosition.x = tokenStartingPos.localPosition.x + fillAmountPixelWidth;
				levelToken.localPosition = tokenPosition;

				Vector3 textPosition = textCurrentXP.rectTransform.localPosition;
				textPosition.x = textCurrentStartingPos.localPosition.x + fillAmountPixelWidth;
				textCurrentXP.rectTransform.localPosition = textPosition;

				textCollectMore.text = string.Empty;
			}
		}

		#endregion

		#region Justice Meter
		private void InitJusticeMeter()
		{
			// Draws the meter from the last displayed level, not the current one, so
			// UpdateJusticeMeter can animate the change later.
			justiceChallengeTimeLeft = Manager<VillainManager>.Instance.JusticeChallengeTimeLeft;
			UpdateTimerDisplay();
			justiceMeter.fillAmount = GetJusticeFillAmount(Manager<VillainManager>.Instance.JusticeData.lastDisplayedLevel);
			UpdateGateDisplay(Manager<VillainManager>.Instance.JusticeData.challengeData.ActiveGate);
		}

		private void UpdateGateDisplay(JusticeGate gate)
		{
			// With no gate, the reward icon, quantity and marker are hidden and currentGateId is
			// cleared.
			if(gate == null)
			{
				justiceRewardIcon.gameObject.SetActive(false);
				justiceRewardQtyContainer.SetActive(false);
				justiceMarker.gameObject.SetActive(false);
				currentGateId = string.Empty;
			}
			else
			{
				justiceRewardIcon.gameObject.SetActive(true);
				justiceRewardIcon.texture = gate.reward.icon_256;
				justiceRewardQtyContainer.SetActive(true);
				justiceRewardQty.text = gate.reward.displayedAmount.ToString();
				justiceMarker.gameObject.SetActive(true);
				currentGateId = gate.Id.ToString();

				Vector3 eulerAngles = justiceMarker.localEulerAngles;
				// The marker angle comes from the gate's minimum level; see
				// GetJusticeGateRotation.
				eulerAngles.z = GetJusticeGateRotation(gate.minJusticeLevel);
				justiceMarker.localEulerAngles = eulerAngles;
			}
		}

		private void ShowQuestOnboarding()
		{
			if(Manager<VillainManager>.Instance.ShowOnboarding)
			{
				UIManager.OnClosedView += OnQuestOnboardingClosed;
				UIManager.ShowView<PopUpJusticeMeterTutorialScreen>(ViewLayers.Prompt);
			}
			else
			{
				ExecuteNextCommand();
			}
		}

		private void OnQuestOnboardingClosed(IView screen, IViewInfo viewInfo)
		{
			if(screen is PopUpJusticeMeterTutorialScreen)
			{
				UIManager.OnClosedView -= OnQuestOnboardingClosed;
				// Marks onboarding as shown and flags a first quest, so StartJusticeMeter shows
				// the quest-started popup first.
				Manager<VillainManager>.Instance.SetOnboardingShown();
				isFirstQuest = true;
				ExecuteNextCommand();
			}
		}

		private void StartJusticeMeter()
		{
			// A first quest detours through the quest-started popup, whose close sets
			// forceNextMeterAnim and calls back here. That second call takes the else branch and
			// starts the per-frame updates.
			if(isFirstQuest)
			{
				isFirstQuest = false;
				ShowQuestStarted();
			}
			else
			{
				isJusticeMeterReady = true;
				UpdateJusticeMeter();
			}
		}

		private void ShowQuestStarted()
		{
			UIManager.OnClosedView += OnQuestStartedClosed;
			UIManager.ShowView<PopUpJusticeMeterQuestStartedScreen>(ViewLayers.Prompt);
		}

		private void OnQuestStartedClosed(IView screen, IViewInfo viewInfo)
		{
			if(screen is PopUpJusticeMeterQuestStartedScreen)
			{
				UIManager.OnClosedView -= OnQuestStartedClosed;
				forceNextMeterAnim = true;
				StartJusticeMeter();
			}
		}

		private void UpdateJusticeMeter()
		{
			// Runs every frame once the meter is ready. It animates only when forced or when the
			// current level differs from the last displayed one, calling
			// SetLastDisplayedJusticeLevel before the coroutine starts. Otherwise it only checks
			// whether the challenge has ended.
			Manager<VillainManager>.Instance.UpdateCrime();
			if(forceNextMeterAnim || !Mathf.Approximately(Manager<VillainManager>.Instance.JusticeData.lastDisplayedLevel, Manager<VillainManager>.Instance.JusticeData.currentLevel))
			{
				Manager<VillainManager>.Instance.SetLastDisplayedJusticeLevel();
				StartCoroutine(MeterAnim(Manager<VillainManager>.Instance.JusticeData.currentLevel));
			}
			else
			{
				ValidateEndOfChallenge();
			}

			forceNextMeterAnim = false;
		}

		IEnumerator MeterAnim(float target)
		{
			const float ANIM_DURATION = 2f;

			// Linear tween of the fill over 2 seconds toward the target's fill, with sounds only
			// for a change of at least 0.1. Example: 0.22 to 0.5 gives a delta of 0.28, plays the
			// increase sound, and reaches 0.36 at 1 second.
			float startValue = justiceMeter.fillAmount;
			float endValue = GetJusticeFillAmount(target);

			if(!Mathf.Approximately(startValue, endValue))
			{
				float delta = endValue - startValue;
				float elapsedTime = 0f;

				if(Mathf.Abs(delta) >= 0.1f)
				{
					if(startValue < endValue)
					{
						AudioManager.Play(AudioTag.SFX_JUSTICE_METER_INCREASE);
					}
					else
					{
						AudioManager.Play(AudioTag.SFX_JUSTICE_METER_DECREASE);	
					}
				}

				while(elapsedTime < ANIM_DURATION)
				{
					elapsedTime += Time.deltaTime;
					float ratio = elapsedTime / ANIM_DURATION;
					if(ratio > 1f)
					{
						ratio = 1f;
					}

					if(ratio < 0f)
					{
						ratio = 0f;
					}

					justiceMeter.fillAmount = startValue + (delta * ratio);
					yield return null;
				}
			}

			// Whether or not it animated, the sounds stop and the fill snaps to the exact end
			// value before gates are checked.
			AudioManager.Stop(AudioTag.SFX_JUSTICE_METER_INCREASE);
			AudioManager.Stop(AudioTag.SFX_JUSTICE_METER_DECREASE);

			justiceMeter.fillAmount = endValue;

			ValidateGate();
		}

		/// <summary>
		/// Validate that we didn't completely overpassed the gate margin :
		/// display alert in this case and show the reward lost animation
		/// </summary>
		private void ValidateGate()
		{
			JusticeGate gate = Manager<VillainManager>.Instance.JusticeData.challengeData.GetGate(currentGateId);
			// The gate is lost only when the level is below the tracked gate's minimum and not
			// approximately equal to it. The lost-prize animation then plays and
			// OnGateLostAnimDone continues. If GetGate returns null, this goes straight to the
			// alert check.
			if(gate != null && !Mathf.Approximately(Manager<VillainManager>.Instance.JusticeData.currentLevel, gate.minJusticeLevel) && Manager<VillainManager>.Instance.JusticeData.currentLevel < gate.minJusticeLevel)
			{
				Manager<VillainManager>.Instance.OnGateLostAnimDone += OnGateLostAnimDone;
				gateLostAnimator.Play("CrimeMeter_LostPrize");
			}
			else
			{
				ValidateGateAlert();
			}
		}

		private void OnGateLostAnimDone()
		{
			// Unsubscribes, then draws the gate that is now active before checking alerts.
			Manager<VillainManager>.Instance.OnGateLostAnimDone -= OnGateLostAnimDone;
			UpdateGateDisplay(Manager<VillainManager>.Instance.JusticeData.challengeData.ActiveGate);
			ValidateGateAlert();
		}

		/// <summary>
		/// Validate if we need to show an alert to warn we are close to gate boundaries.
		/// </summary>
		private void ValidateGateAlert()
		{
			// Shows the alert popup only if the challenge is still running and the active gate's
			// data asks for it. The alert is recorded as shown before the popup opens.
			if(!ValidateEndOfChallenge())
			{
				JusticeGateData gateData = Manager<VillainManager>.Instance.JusticeData.challengeData.ActiveGateData;
				if(gateData != null && gateData.DisplayAlert())
				{
					Manager<VillainManager>.Instance.SetGateAlertShown();
					UIManager.ShowView<PopUpJusticeMeterWarningScreen>(ViewLayers.Prompt);
				}
			}
		}

		/// <summary>
		/// Check if challenge over
		/// </summary>
		/// <returns>True if challenge over.</returns>
		private bool ValidateEndOfChallenge()
		{
			if(justiceChallengeTimeLeft <= 0f)
			{
				EndJusticeChallenge();
				return true;
			}

			return false;
		}

		/// <summary>
		/// End justice challenge
		/// </summary>
		private void EndJusticeChallenge()
		{
			// Stops per-frame meter updates. If the reward was already awarded, a new challenge
			// starts at once. Otherwise the quest-over popup (no active gate) or quest-completed
			// popup shows, and OnChallengeEndClosed starts the next challenge.
			isJusticeMeterReady = false;
			if(Manager<VillainManager>.Instance.JusticeData.challengeData.rewardAwarded)
			{
				StartNewChallenge();
			}
			else
			{
				JusticeGate gate = Manager<VillainManager>.Instance.JusticeData.challengeData.ActiveGate;
				if(gate == null)
				{
					UIManager.OnClosedView += OnChallengeEndClosed;
					UIManager.ShowView<PopUpJusticeMeterQuestOverScreen>(ViewLayers.Prompt);
				}
				else
				{
					UIManager.OnClosedView += OnChallengeEndClosed;
					UIManager.ShowView<PopUpJusticeMeterQuestCompletedScreen>(ViewLayers.Prompt);
				}
			}
		}

		private void OnChallengeEndClosed(IView screen, IViewInfo viewInfo)
		{
			if(screen is PopUpJusticeMeterQuestOverScreen || screen is PopUpJusticeMeterQuestCompletedScreen)
			{
				UIManager.OnClosedView -= OnChallengeEndClosed;
				StartNewChallenge();
			}
		}

		private void StartNewChallenge()
		{
			// InitJusticeMeter reloads the time and gate for the new challenge. The quest-started
			// popup then leads back to StartJusticeMeter with a forced animation.
			Manager<VillainManager>.Instance.UpdateCrime();
			Manager<VillainManager>.Instance.SetNewChallenge();
			InitJusticeMeter();
			ShowQuestStarted();
		}

		private void UpdateJusticeTimer()
		{
			// Once the time reaches 0 the timer stops refreshing. A negative value from the
			// manager is clamped to 0, which the next ValidateEndOfChallenge treats as the end of
			// the challenge.
			if(justiceChallengeTimeLeft <= 0f)
			{
				return;
			}

			justiceChallengeTimeLeft = Manager<VillainManager>.Instance.JusticeChallengeTimeLeft;
			if(justiceChallengeTimeLeft < 0f)
			{
				justiceChallengeTimeLeft = 0f;
			}

			UpdateTimerDisplay();

			if(isJusticeMeterReady)
			{
				UpdateJusticeMeter();
			}
		}
		/// <summary>
		/// Get justice meter fill amount according to level.
		/// </summary>
		/// <returns>The justice fill amount.</returns>
		/// <param name="level">Level.</param>
		private float GetJusticeFillAmount(float level)
		{
			// Maps level 0 to 1 linearly onto a fill of 0.22 to 0.78, so 0.5 gives 0.5. Levels
			// outside 0 to 1 fall outside that range.
			const float MIN_FILL_AMOUNT = 0.22f;
			const float MAX_FILL_AMOUNT = 0.78f;
			return MIN_FILL_AMOUNT + ((MAX_FILL_AMOUNT - MIN_FILL_AMOUNT) * level);
		}
			
		/// <summary>
		/// Get the gate rotation depending on its level.
		/// </summary>
		/// <returns>The gate rotation.</returns>
		/// <param name="level">Level.</param>
		private float GetJusticeGateRotation(float level)
		{
			// Maps level 0 to 1 from 31.5 down to -31.5 degrees. Level 0.5 gives 0 and 0.25 gives
			// 15.75.
			const float MIN_ROTATION = 31.5f;
			const float MAX_ROTATION = -31.5f;
			return MIN_ROTATION + ((MAX_ROTATION - MIN_ROTATION) * level);
		}

		private void UpdateTimerDisplay()
		{
			// Seconds are truncated toward zero before formatting.
			int timeLeft = (int)justiceChallengeTimeLeft;
			FormatJusticeMeterTime(timeLeft);
			justiceTimerHeader.text = timerHeader;
			justiceTimer.text = timerFooter;
		}

		private void FormatJusticeMeterTime(int seconds)
		{
			int time = seconds;
			// Splits the seconds into days, hours, minutes and seconds. With a day or more, the
			// header shows days and the footer shows hours:minutes; otherwise the header shows
			// hours and the footer minutes:seconds, each padded to two digits. Example: 93784
			// gives a 1-day header and footer 02:03; 3725 gives a 1-hour header and footer 02:05.
			int nDays = time / (3600 * 24);
			time -= nDays * (3600 * 24);
			int nHours = time / 3600;
			time -= nHours * 3600;
			int nMins = time / 60;
			time -= nMins * 60;

			string footer1;
			string footer2;

			if(nDays > 0)
			{
				timerHeader = LocalizationManager.GetText("Crime_Meter", "Timer_Days").Replace("[days]", nDays.ToString());
				footer1 = (nHours >= 10) ? nHours.ToString() : ("0" + nHours);
				footer2 = (nMins >= 10) ? nMins.ToString() : ("0" + nMins);
			}
			else
			{
				timerHeader = LocalizationManager.GetText("Crime_Meter", "Timer_Hours").Replace("[hours]", nHours.ToString());
				footer1 = (nMins >= 10) ? nMins.ToString() : ("0" + nMins);
				footer2 = (time >= 10) ? time.ToString() : ("0" + time);
			}

			timerFooter = footer1 + ":" + footer2;
		}

		public void OnIncreaseJusticeClicked()
		{
			VillainManager.ForceIncreaseJustice();
		}

		public void OnIncreaseCrimeClicked()
		{
			VillainManager.ForceIncreaseCrime();
		}

		#region Cheat
		[Cheat("Force Justice Challenge")]
		public static int ForceJusticeChallenge
		{
			get
			{
				return 0;
			}
			set
			{
				// deactivate cheat panel
				Manager<CheatManager>.Instance.ToggleCheatPanel();

				// Acts only while the screen exists. It forces the challenge, redraws the meter
				// and forces an animated update through StartJusticeMeter, which also turns on
				// per-frame updates unless a first quest is pending.
				if(Instance != null)
				{
					VillainManager.ForceJusticeChallenge(value);
					Instance.InitJusticeMeter();
					Instance.forceNextMeterAnim = true;
					Instance.StartJusticeMeter();
				}
			}
		}

		[Cheat("Set Justice Challenge Time")]
		public static float ForceJusticeChallengeTimeLeft
		{
			get
			{
				return 0f;
			}
			set
			{
				// deactivate cheat panel
				Manager<CheatManager>.Instance.ToggleCheatPanel();

				if(Instance != null)
				{
					// Passes the value divided by 60 to the manager and refreshes the timer at
					// once. If the local time left is already 0, the refresh returns early.
					VillainManager.ForceJusticeChallengeTimeLeft(value / 60f);
					Instance.UpdateJusticeTimer();
				}
			}
		}
		#endregion
		#endregion

		#region New behaviour
		///Navigation
		///Heroes - go to customization screen
		
		public void OpenHeroesSection()
		{
            Debug.Log("Sam_Test UserId: " + Swrve.Instance.GetUserId() + " Is QA User: " + Swrve.Instance.IsQAUser());
			LoadingScreen.TransitionTo(typeof(HeroCustomizationScreen), ViewLayers.Prompt, null);
		}

		///Daily Gain
		///Open your daily gains and rewards
		public void OpenDailyGiftScreen()
		{
			UIManager.ShowView<DailyGiftScreen>(ViewLayers.Modal);
		}

		///Super Hero Event 
		///Open the super hero event rewards
		public void OpenSuperHeroEventSection()
		{
			UIManager.ShowView<SuperHeroEventRewardScreen>(ViewLayers.Modal);
		}

		// <summary>
		// Delegates
		// </summary>
		public void OpenChallengeSection()
		{
			UIManager.ShowView(typeof(ChallengesScreen), ViewLayers.Prompt);
		}

		public void OnStoryClicked()
		{
			if (Manager<FtueManager>.Instance.IsFirstSession)
			{
				Swrve.Instance.SendEvent("ftue_1_8_A.story_start", null);
			}

			// Plays the story transition, opens story mode and syncs the header to it.
			modeAnimator.SetTrigger("showStory");
			OpenStory();
			MainScreen.Instance.Header.SetMode(EChapterSelectionState.Story);
		}

		private void OpenStory()
		{
			// Both mode buttons stay disabled until Back. Story mode shows the filled chapter
			// containers, then runs the newspaper chain.
			storyButton.enabled = false;
			endlessButton.enabled = false;
			EnableChapterButton(true);

			ShowNewspaper();
		}

		public void OnEndlessClicked()
		{
			if (Manager<FtueManager>.Instance.IsFirstSession)
			{
				Swrve.Instance.SendEvent("ftue_1_8_A.endless_start", null);
			}

			modeAnimator.SetTrigger("showEndless");
			OpenEndless();
			MainScreen.Instance.Header.SetMode(EChapterSelectionState.Endless);
		}

		private void OpenEndless()
		{
			// Disables both mode buttons and initializes the endless panel. The chapter containers
			// stay hidden.
			storyButton.enabled = false;
			endlessButton.enabled = false;
			endlessPanel.Init();
		}

		public void Back()
		{
			// Returns to mode selection by reversing the animator, header and buttons and hiding
			// the chapter containers again.
			modeAnimator.SetTrigger("back");
			MainScreen.Instance.Header.SetMode(EChapterSelectionState.ModeSelection);
			storyButton.enabled = true;
			endlessButton.enabled = true;

			EnableChapterButton(false);
		}
		#endregion
    }
}
