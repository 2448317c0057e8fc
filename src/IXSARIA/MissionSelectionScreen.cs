/*
 * Builds the mission-selection view for one chapter: one card per mission in a swipeable carousel
 * and a row of clickable progress dots, kept in step through DotProgressManager. Init chooses the
 * chapter from the view info or from GameManager. OnLoadingCompleted, called directly when no
 * loading screen is up, then populates the UI and plays the chapter cinematic once. Sliding the
 * carousel calls ChangeSection, and a dot click selects that index; either way SectionChanged
 * moves the carousel. Before the mission-selected tutorial step, the carousel is fixed to the
 * step's index and a coroutine points at the play button. Back navigation works only after the
 * view has been shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GridBasedRunner;
using UnityEngine.UI;
using TMPro;
using Framework;
using Framework.UI;
using UnityEngine;
using Framework.Audio;

namespace IXSARIA
{
    public class MissionSelectionScreen : View
    {
        public ChapterGeneralInfo selectedChapterInfo;
        private Chapter selectedChapter;

        [SerializeField] private TextMeshProUGUI villainName;
        [SerializeField] private RawImage villainImage;
        [SerializeField] private RawImage cityImage;

        [SerializeField] private SingleMoveCarousel missionsCarousel = null;
        [SerializeField] private GameObject missionsContainer = null;
        [SerializeField] private GameObject missionUnlockedButtonPrefab = null;
        [SerializeField] private GameObject mysteryRewardButtonPrefab = null;
        [SerializeField] private GameObject bossMissionButtonPrefab = null;
        [SerializeField] private GameObject dotsContainer = null;
        [SerializeField] private GameObject dotPrefab = null;
        [SerializeField] private TextMeshProUGUI chapterName = null;
        [SerializeField] private GameObject ftueBlocker;

        private List<RectTransform> missionsList = new List<RectTransform>();

        public RectTransform missionIcon;

        public RectTransform background;

        private bool isReady = false;

        /// <summary>
        /// Set by the constructor and cleared in OnDestroy, so it is null while no screen exists.
        /// </summary>
        private static MissionSelectionScreen instance = null;

        public MissionSelectionScreen()
        {
            instance = this;
        }

        public static bool forceUnlockMissions = false;

        /// <summary>
        /// Flips the unlock override, then rebuilds the screen only if one is currently open. When
        /// it is closed, the flag still applies the next time the screen is built.
        /// </summary>
        [Framework.Cheat.Cheat("Unlock All Missions", KeyCode.M, KeyCode.LeftControl)]
        public static void UnlockAllMissions()
        {
            forceUnlockMissions = !forceUnlockMissions;
            if(UIManager.GetInstance<MissionSelectionScreen>() == null)
            {
                return;
            }

            Instance.ClearUI();
            Instance.PopulateUI();
        }

        public void ClearUI()
        {
            // Destroy removes objects only at the end of the frame, so childCount stays the same
            // while this loop walks the children.
            for (int loop = 0; loop < dotsContainer.transform.childCount; ++loop)
            {
                var child = dotsContainer.transform.GetChild(loop);
                UnityEngine.Object.Destroy(child.gameObject);
            }

            DotProgressManager.Instance.ClearList();

            for (int loop = 0; loop < missionsContainer.transform.childCount; ++loop)
            {
                var child = missionsContainer.transform.GetChild(loop);
                UnityEngine.Object.Destroy(child.gameObject);
            }
            missionsList.Clear();

            // Unsubscribing here stops PopulateUI's later += from attaching a second slide
            // handler.
            missionsCarousel.onValueChange -= OnSectionSlided;
            missionsCarousel.initCarousel(new RectTransform[0], false);
        }

        public static MissionSelectionScreen Instance
        {
            get
            {
                return instance;
            }
        }

        void Start()
        {
            // Tall layouts get a larger background and a lower mission icon.
            if (UIManager.isTallLayout)
            {
                background.sizeDelta = new Vector2(2450, 2450);
                missionIcon.anchoredPosition = new Vector2(missionIcon.anchoredPosition.x, -200);
            }
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            if (viewInfo != null)
            {
                // A non-null viewInfo must be a MissionSelectionInfo, or the cast yields null and
                // reading chapter throws. The chosen chapter is also stored as GameManager's
                // current chapter.
                selectedChapterInfo = (viewInfo as MissionSelectionInfo).chapter;
                GameManager.Instance.CurrentChapter = selectedChapterInfo;
            }
            else
            {
                selectedChapterInfo = GameManager.Instance.CurrentChapter;
            }

			// Without a loading screen, the content is built at once.
			if (UIManager.GetInstance<LoadingScreen>() == null)
			{
				OnLoadingCompleted();
			}

            // Registers for view-shown notifications; the flag set there gates LoadScreen.
            UIManager.OnShowedView += OnViewShowed;
        }

        void OnViewShowed(IView screen, IViewInfo viewInfo)
        {
            if(screen.GetType() == this.GetType())
            {
                // Unsubscribes on the first notification for this view type, so isReady is set
                // only once.
                UIManager.OnShowedView -= OnViewShowed;
                isReady = true;
            }
        }

		public void OnLoadingCompleted()
		{
			// selectedChapter must be assigned before PopulateUI and ShowCinematic, because both
			// read it.
			selectedChapter = selectedChapterInfo.Chapter;
			AudioManager.Play(AudioTag.MUSIC_MENU, true);
			GameManager.Instance.AndroidBackButtonPressed += LoadScreen;

            PopulateUI();
            ShowCinematic();
        }

        void ShowCinematic()
        {
            // The seen list is static, so a chapter's cinematic plays only the first time its
            // screen opens while the list keeps that id.
            if (selectedChapter.CinematicPrefab != null && !Chapter.CinematicSeenIndex.Contains(selectedChapter.Id))
            {
                GameObject.Instantiate(selectedChapter.CinematicPrefab.Object);
                Chapter.CinematicSeenIndex.Add(selectedChapter.Id);
            }

            // Falls back to the default ambience when the chapter defines none.
            if (selectedChapter.CinematicAmbience != null)
            {
                AmbienceManager.SetAmbience(selectedChapter.CinematicAmbience);
            }
            else
            {
                AmbienceManager.SetDefaultAmbience();
            }
        }

        public override void OnDestroy()
        {
            // Detaches from the long-lived managers so they do not call back into a destroyed
            // screen.
            DotProgressManager.Instance.SectionChanged -= OnSectionChanged;
            GameManager.Instance.AndroidBackButtonPressed -= LoadScreen;
            instance = null;
            base.OnDestroy();
        }

        public void PopulateUI()
        {
            // Before the mission-selected tutorial step, the step's numeric value is used as the
            // forced carousel index and scrolling is disabled.
            if (Manager<FtueManager>.Instance.CurrentStep < FtueStep.MISSION_SELECTED_MISSION)
            {
                PopulateUI((int)Manager<FtueManager>.Instance.CurrentStep);
                missionsCarousel.gameObject.GetComponent<ScrollRect>().enabled = false;
            }
            else
            {
                PopulateUI(-1);
            }
        }

        /// <summary>
        /// For each mission, this unlocks it when it is first or its predecessor is completed,
        /// creates its card and dot, and records the last playable mission before the first locked
        /// one. It then selects that index and starts the tutorial coroutine or hides the tutorial
        /// blocker. The unlocking writes straight into the chapter's saved records.
        /// </summary>
        void PopulateUI(int forcedIndex)
        {
            chapterName.text = selectedChapter.ChapterName;

            villainImage.texture = selectedChapter.ChapterIcon.Object;
            villainName.text = (string)Manager<VillainManager>.Instance.GetVillainDataFromType(selectedChapterInfo.vilainType).VillainName;

            int firstUnlocked = -1;

            for (int i = 0; i < selectedChapter.Missions.Count; ++i)
            {
                var mission = selectedChapter.Missions[i];
                var savedMission = selectedChapterInfo.missions[i];

                if (savedMission.IsLocked)
                {
                    // Example: if missions[0] is completed and missions[1] is locked, missions[1]
                    // is unlocked here. Mission 0 is always unlocked here.
                    if (i == 0 || (i > 0 && selectedChapterInfo.missions[i - 1].IsCompleted))
                    {
                        savedMission.IsLocked = false;
                    }
                }

                GameObject missionObj;
                if (mission.Mission_Type != Mission.MissionType.Boss)
                {
                    if (savedMission.IsLocked && !forceUnlockMissions)
                    {
                        missionObj = GameObject.Instantiate(missionUnlockedButtonPrefab);
                        if (firstUnlocked == -1)
                        {
                            // Stores the mission just before the first locked one. Mission 0 is
                            // always unlocked above, so i is at least 1 here and the result is
                            // never negative. With missions 0 and 1 open and 2 locked, the value
                            // is 1.
                            firstUnlocked = i - 1;
                        }
                    }
                    else
                    {
                        missionObj = GameObject.Instantiate(missionUnlockedButtonPrefab);
                    }

                    missionObj.transform.SetParent(missionsContainer.transform);
                    missionObj.transform.ResetLocalPosition();
                    missionObj.transform.ResetLocalScale();
                    if (!selectedChapterInfo.autoGenerated)
                    {
                        missionObj.GetComponent<MissionCard>().Init(savedMission, mission);
                    }
                    else
                    {
                        // For generated chapters, progress comes from UserManager's
                        // GeneratedMission count. With a count of 2, missions 0 and 1 become
                        // completed, mission 2 becomes playable and later ones are locked. This
                        // happens after the locked check above, so firstUnlocked still reflects
                        // the earlier state.
                        if (i < Manager<UserManager>.Instance.GeneratedMission)
                        {
                            savedMission.IsLocked = false;
                            savedMission.IsCompleted = true;
                        }
                        else if (i == Manager<UserManager>.Instance.GeneratedMission)
                        {
                            savedMission.IsLocked = false;
                            savedMission.IsCompleted = false;
                        }
                        else
                        {
                            savedMission.IsLocked = true;
                            savedMission.IsCompleted = false;
                        }


                        missionObj.GetComponent<MissionCard>().Init(savedMission, mission, i);
                    }

                }
                else
                {
                    // Boss missions record the index before the first locked mission in the same
                    // way, but always use the boss card prefab.
                    if (savedMission.IsLocked && firstUnlocked == -1) firstUnlocked = i - 1;

                    {
                        missionObj = GameObject.Instantiate(bossMissionButtonPrefab);
                        missionObj.transform.SetParent(missionsContainer.transform);
                        missionObj.transform.ResetLocalPosition();
                        missionObj.transform.ResetLocalScale();
                        if (!selectedChapterInfo.autoGenerated)
                        {
                            missionObj.GetComponent<BossMissionCard>().Init(savedMission, mission);
                        }
                        else
                        {
                            missionObj.GetComponent<BossMissionCard>().Init(savedMission, mission, i);
                        }
                    }
                }

                // Cards, dots and missions share the same order, so index i names the same mission
                // in the carousel, the dot list and the chapter.
                missionsList.Add(missionObj.GetComponent<RectTransform>());

                var dotObj = GameObject.Instantiate(dotPrefab);
                dotObj.transform.SetParent(dotsContainer.transform);
                dotObj.transform.ResetLocalPosition();
                dotObj.transform.ResetLocalScale();

                var dot = dotObj.GetComponent<DotProgress>();

                // IsQuest is passed as the boss flag and the reward flag is always false, so these
                // dots never show the question mark.
                dot.SetDotState(savedMission.IsLocked, savedMission.IsCompleted, mission.IsQuest, false);

                var dotButton = dotObj.GetComponent<UButton>();

                // The loop index is copied so that each dot's listener captures its own value, not
                // the final one.
                int itemID = i;
                dotButton.onClick.AddListener(() =>
                {
                    DotClicked(itemID);
                });

                DotProgressManager.Instance.AddToList(dot);
            }

            // Start index, in priority: the forced tutorial index, then the last mission before
            // the first locked one, then the last mission when none are locked.
            if (forcedIndex != -1)
            {
                firstUnlocked = forcedIndex;
            }
            else if (firstUnlocked == -1)
            {
                firstUnlocked = selectedChapter.Missions.Count - 1;
            }

            // This runs before OnSectionChanged is attached, so the initial selection does not
            // move the carousel through the event; ForceImmediateIndex places it instead. After
            // ClearList the index is -1, so this always counts as a change, unless the chapter has
            // no missions.
            DotProgressManager.Instance.ChangeStateFromClick(firstUnlocked);

            missionsCarousel.initCarousel(missionsList.ToArray(), false);

            missionsCarousel.onValueChange += OnSectionSlided;

            DotProgressManager.Instance.SectionChanged += OnSectionChanged;
            missionsCarousel.ForceImmediateIndex(firstUnlocked);

            if(Manager<FtueManager>.Instance.CurrentStep < FtueStep.MISSION_SELECTED_MISSION)
            {
                StartCoroutine(ShowSelectMissionTuto());
            }
            else
            {
                ftueBlocker.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the tutorial overlay, then waits one frame, then waits until this view's animator
        /// is in its Idle state and the tutorial screen exists. It then points the hand at the play
        /// button of the card at the carousel's current index. That card is a regular card on the
        /// first-mission step and a boss card on any other early step.
        /// </summary>
        IEnumerator ShowSelectMissionTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt, null);
            
            yield return null;
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                yield return null;
            }

            while (FtueScreen.Instance == null)
            {
                yield return null;
            }

            var item = missionsCarousel.GetComponent<RectTransform>(missionsCarousel.CurrentIndex).gameObject;
            IMissionCard mission;
            if (Manager<FtueManager>.Instance.CurrentStep == FtueStep.SELECT_FIRST_MISSION)
            {
                mission = item.GetComponent<MissionCard>();
            }
            else
            {
                mission = item.GetComponent<BossMissionCard>();
            }
            // A tap on the tutorial hitbox closes the overlay and starts that card's play flow.
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnMissionSelectedFromTuto(mission); });

            FtueScreen.Instance.SetPosition(mission.GetPlayButton().transform.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnMissionSelectedFromTuto(IMissionCard mission)
        {
            FtueScreen.Instance.Close();
            mission.OnPlayClicked();
        }

        private void OnSectionChanged(object sender, int state)
        {
            // Moves the carousel to the index chosen through DotProgressManager.
            missionsCarousel.ChangeCurrentIndex(state, false);
        }

        private void OnSectionSlided(int index)
        {
            DotProgressManager.Instance.ChangeSection(index);
        }

        private void DotClicked(int index)
        {
            DotProgressManager.Instance.ChangeStateFromClick(index);
        }

        public void LoadScreen()
        {
            // Back input is ignored until OnViewShowed has seen this screen.
            if (!isReady) return;

			ChapterSelectionScreenInfo info = new ChapterSelectionScreenInfo(EChapterSelectionState.Story);
			// Returns to chapter selection in Story state, going through the "EmptyScene" scene.
			LoadingScreen.TransitionTo ("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, info, false);
        }

        
    }
}
