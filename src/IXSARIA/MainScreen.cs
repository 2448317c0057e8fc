/*
 * Main menu host view that swaps the content screen under the tab bar and shows challenge popups.
 * A section change from MainMenuPanel, or an Init with a MainScreenViewInfo, force-closes
 * whichever content screen is open and remembers its type. It then starts a coroutine that waits
 * for MainBackground's loader to reach Ready before showing the new screen. When a closed view
 * matches the remembered type, MainBackground.IsLoading is set true, and that switches the loading
 * indicator on. The static showBlocker flag, which MainBackground writes, is copied onto a blocker
 * object each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Cheat;
using Framework.UI;
using TMPro;

/// <summary>
/// Tells MainScreen which section to select and which screen to open when it is passed to Init.
/// </summary>
public class MainScreenViewInfo : IViewInfo
{
    public IXSARIA.MainMenuState stateToGo;
    public Type screenToGo;

    public MainScreenViewInfo(IXSARIA.MainMenuState state, Type screenToGo)
    {
        stateToGo = state;
        this.screenToGo = screenToGo;
    }
}

namespace IXSARIA
{
    public class MainScreen : View
    {
        /// <summary>
        /// Global flag; MainBackground sets and clears it around loading, and Update copies it onto
        /// the blocker object.
        /// </summary>
        public static bool showBlocker = false;

        [SerializeField]
        private GameObject blocker;
        
        [SerializeField]
        private Animator ChallengeDisplayAnimator;
        
        [SerializeField]
        private TextMeshProUGUI ChallengeText;
        
        [SerializeField]
        private RawImage ChallengeIcon;

        [SerializeField]
        MainMenuPanel mainMenuPanel = null;

        [SerializeField]
        MainMenuHeader mainMenuHeader = null;

        [SerializeField]
        MainMenuHeader mainMenuHeaderTall = null;

        [SerializeField]
        GameObject cheatContainer = null;

        public GameObject tallHeader = null;
        public RectTransform allMenu = null;

        MainMenuState state = MainMenuState.MISSIONS;

        public bool dailyTryout = false;

        private bool transitionFromWhite = false;

        /// <summary>
        /// Only one screen load runs at a time: a new request stops the previous coroutine before
        /// it starts its own.
        /// </summary>
        private Coroutine activeLoadingCoroutine = null;

        public MainMenuState State
        {
            get
            {
                return state;
            }
        }

        private static MainScreen instance;
        public static MainScreen Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Type of the last content screen that was force-closed; OnClosedView compares each closed
        /// view against it.
        /// </summary>
        private System.Type previousScreen = null;

        /// <summary>
        /// Returns the header instance that matches the active layout.
        /// </summary>
        public MainMenuHeader Header
        {
            get { return UIManager.isTallLayout ? mainMenuHeaderTall : mainMenuHeader; }
        }

        public MainScreen()
        {
            instance = this;
        }

        public void Awake()
        {
            // Closes the splash screen if it is still open when the main screen wakes.
            var splashScreen = UIManager.GetInstance<SplashScreen>();
            if (splashScreen)
            {
                UIManager.CloseView(splashScreen);
            }

            mainMenuPanel.SectionChanged += OpenScreen;
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            var pInfo = viewInfo as MainScreenViewInfo;
            if (pInfo != null)
            {
                // Creates the background view if it is missing, because OpenScreenAsync waits on
                // MainBackground.instance.
                if (UIManager.GetInstance<MainBackground>() == null)
                {
                    UIManager.ShowView<MainBackground>(ViewLayers.Back);
                }

                ForceCloseCurrentView();
                if (activeLoadingCoroutine != null)
                {
                    StopCoroutine(activeLoadingCoroutine);
                }

                // Sets the section directly without going through MainMenuPanel, so no
                // SectionChanged event fires here.
                state = pInfo.stateToGo;
                activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(pInfo.screenToGo));
            }
        }

        public override void Start()
        {
            base.Start();
            if (UIManager.isTallLayout)
            {
                mainMenuHeader.gameObject.SetActive(false);
                tallHeader.SetActive(true);
                // On tall layouts the whole menu is shifted up by 100 units.
                allMenu.anchoredPosition = new Vector2(allMenu.anchoredPosition.x, allMenu.anchoredPosition.y + 100.0f);
            }

            cheatContainer.SetActive(Framework.Manager<Framework.Cheat.CheatManager>.Instance.cheatManagerEnabled);
        }

        public void Update()
        {
            blocker.SetActive(showBlocker);
        }

        public void ChallengeComplete(Chalenge Challenge)
        {
            ChallengeDisplayAnimator.gameObject.SetActive(true);
            ChallengeDisplayAnimator.Play("IN");
            ChallengeText.text = Challenge.ReplacedDescription;
            ChallengeIcon.texture = Challenge.Icon;
            // Challenge progress is saved right after a completion is displayed.
            Framework.Manager<ChallengeManager>.Instance.SaveChallenges(false);
        }

        public void ChallengeStarted(Chalenge Challenge)
        {
            // Unlike ChallengeComplete, this does not activate the display object first, so the
            // animation shows only if that object is already active.
            ChallengeDisplayAnimator.Play("IN");
            ChallengeText.text = Challenge.Name + "Started";
            ChallengeIcon.texture = Challenge.Icon;
        }

        #region Methods

        private void OpenScreen(MainMenuState state)
        {
            // A repeated request for the current section is ignored.
            if (state == this.state)
            {
                return;
            }

            this.state = state;

            // Subscribed before ForceCloseCurrentView runs, so a close reported during it can be
            // caught; the handler unsubscribes itself once the matching type closes.
            UIManager.OnClosedView += OnClosedView;

            ForceCloseCurrentView();
            if (activeLoadingCoroutine != null)
            {
                StopCoroutine(activeLoadingCoroutine);
            }

            switch (state)
            {
                case MainMenuState.BIOS:
                    activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(typeof(BiosScreen)));
                    break;
                case MainMenuState.COMIC:
                    activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(typeof(ComicsScreen)));
                    break;
                case MainMenuState.MISSIONS:
                    activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(typeof(ChapterSelectionScreen)));
                    break;
                case MainMenuState.NEWS:
                    activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(typeof(NewsScreen)));
                    break;
                case MainMenuState.VIDEOS:
                    activeLoadingCoroutine = StartCoroutine(OpenScreenAsync(typeof(VideoSelection)));
                    break;
            }

            // Resets the header to mode selection after a tab switch, which also hides the back
            // button.
            if (Header != null)
            {
                Header.SetMode(EChapterSelectionState.ModeSelection);
            }
        }

        IEnumerator OpenScreenAsync(System.Type screen)
        {
            // Polls each frame until MainBackground exists and its loader reports Ready; the
            // loader is active only while wasLoading is set, which IsLoading = true turns on.
            while (MainBackground.instance == null || !MainBackground.instance.HasLoadingStarted())
            {
                yield return null;
            }

            UIManager.ShowView(screen, ViewLayers.Main);
        }

        private void OnClosedView(IView screen, IViewInfo viewInfo)
        {
            // Closes of other view types are ignored, and the handler stays subscribed until the
            // recorded screen closes.
            if (screen.GetType() != previousScreen)
            {
                return;
            }

            UIManager.OnClosedView -= OnClosedView;
            MainBackground.IsLoading = true;
        }

        /// <summary>
        /// Checks all five content screen types in turn; if more than one is open, all are closed
        /// and previousScreen ends up as the last one checked.
        /// </summary>
        private void ForceCloseCurrentView()
        {
            if (UIManager.GetInstance<BiosScreen>() != null)
            {
                previousScreen = typeof(BiosScreen);
                UIManager.ForceClose(UIManager.GetInstance<BiosScreen>());
            }

            if (UIManager.GetInstance<ComicsScreen>() != null)
            {
                previousScreen = typeof(ComicsScreen);
                UIManager.ForceClose(UIManager.GetInstance<ComicsScreen>());
            }

            if (UIManager.GetInstance<ChapterSelectionScreen>() != null)
            {
                previousScreen = typeof(ChapterSelectionScreen);
                UIManager.ForceClose(UIManager.GetInstance<ChapterSelectionScreen>());
            }

            if (UIManager.GetInstance<NewsScreen>() != null)
            {
                previousScreen = typeof(NewsScreen);
                UIManager.ForceClose(UIManager.GetInstance<NewsScreen>());
            }

            if (UIManager.GetInstance<VideoSelection>() != null)
            {
                previousScreen = typeof(VideoSelection);
                UIManager.ForceClose(UIManager.GetInstance<VideoSelection>());
            }
        }

        /// <summary>
        /// Unsubscribes from both events so that neither the panel nor the static UIManager event
        /// keeps calling into a destroyed screen.
        /// </summary>
        public override void OnDestroy()
        {
            mainMenuPanel.SectionChanged -= OpenScreen; 
            UIManager.OnClosedView -= OnClosedView;
            instance = null;
            base.OnDestroy();
        }
        #endregion

        #region Buttons Action
        public void OnHeroesClicked()
        {
            // Opens the hero screen through the loading transition on the Prompt layer.
            LoadingScreen.TransitionTo(typeof(HeroCustomizationScreen), ViewLayers.Prompt);
        }

        public void OnCheat()
        {
            CheatPanel.ToggleCheatPanel();
        }
        #endregion
    }
}
