/*
 * Modal loading view whose work is set through static fields before it is shown. ManualTransition
 * and the two TransitionTo overloads set the mode and the targets, then show the view. Awake
 * subscribes StartLoading to UIManager.OnShowedView, and StartLoading starts the coroutine for the
 * current mode once a LoadingScreen is shown. Scene mode loads the scene asynchronously, waits for
 * the bar to fill and then shows the target screen; screen mode shows the target directly; manual
 * mode runs a caller's coroutine. In each case the view closes itself when its coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Framework.UI;
using IXSARIA;

public class LoadingScreen : View
{
    private enum LoadingMode
    {
        NONE,
        MANUAL,
        SCREEN_ONLY,
        SCENE
    }

    /// <summary>
    /// Speed in lerp-parameter units per second: currentLoadingfill goes from 0.025 to 1 in 0.975 /
    /// 0.75 = 1.3 s of frames in which the bar is allowed to move.
    /// </summary>
    private const float LOADING_SPEED = 0.75f;
    private const float LOADING_COMPLETE = 1f;

    private const float LOADING_START_POSITION = 0.025f;

    /// <summary>
    /// Static state shared by the transition methods and the instance; each transition call
    /// overwrites it.
    /// </summary>
    private static IViewInfo viewInfo = null;

    private static ViewLayers layer = ViewLayers.Main;

    private static float percentage = 0;

    [SerializeField]
    private GameObject loadingBarWrapper = null;
    [SerializeField]
    private Image progression = null;

    public RectTransform background;

    private float currentLoadingfill = LOADING_START_POSITION;

    private static bool displayLoadingBar = false;

    private static string sceneToLoad = null;
    private static Type screenToGo = null;

    private static IEnumerator coroutineToExecute = null;
    private static LoadingMode mode = LoadingMode.NONE;

    /// <summary>
    /// Logs an error and returns null when no target screen has been set.
    /// </summary>
    public static Type ScreenToGo
    {
        get
        {
            if(screenToGo == null)
            {
                Debug.LogError("There was an issue with the screen you are trying to load!");
            }
            else
            {
                return screenToGo;
            }

            return null;
        }
        set
        {
            screenToGo = value;
        }
    }

    public static IViewInfo ViewInfo
    {
        get
        {
            return viewInfo;
        }
        set
        {
            viewInfo = value;
        }
    }

    public static ViewLayers Layer
    {
        get
        {
            return layer;
        }
        set
        {
            layer = value;
        }
    }

    public static float Percentage
    {
        get
        {
            return percentage;
        }
        set
        {
            percentage = value;
        }
    }

    private static LoadingScreen instance;
    public static LoadingScreen Instance
    {
        get
        {
            return instance;
        }
    }

    public float CurrentLoadingFill
    {
        get
        {
            return currentLoadingfill;
        }
    }


    private void Awake()
    {
        instance = this;
        // StartLoading unsubscribes itself after the first LoadingScreen show it sees, so each
        // instance handles exactly one show.
        UIManager.OnShowedView += StartLoading;
    }

    private void Start()
    {
        if (UIManager.isTallLayout)
        {
            background.sizeDelta = new Vector2(2350, 2350);
        }

        // Resets the bar and the shared Percentage at startup so a previous load's value is not
        // carried over.
        if (HasLoadingBar())
        {
            instance.progression.fillAmount = LOADING_START_POSITION;
            Percentage = 0f;
        }
    }

    private void Update()
    {
        // The bar moves at a fixed speed only while it is below the target Percentage instead of
        // jumping to it, and it can overshoot by one frame's step. Mathf.Lerp clamps its
        // parameter, so the fill never goes past 1.
        if (HasLoadingBar() && instance.progression.fillAmount < percentage)
        {
            currentLoadingfill += LOADING_SPEED * Time.deltaTime;

            instance.progression.fillAmount = Mathf.Lerp(LOADING_START_POSITION, LOADING_COMPLETE, currentLoadingfill);
        }
    }

    private bool HasLoadingBar()
    {
        return displayLoadingBar && (loadingBarWrapper != null) && (progression != null);
    }

    private IEnumerator LoadCoroutine()
    {
        // The view closes only after the caller's coroutine has finished.
        yield return StartCoroutine(coroutineToExecute);
        UIManager.CloseView(this);
    }

    private IEnumerator LoadSceneAndScreen()
    {
        if(!String.IsNullOrEmpty(sceneToLoad))
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad);

            while (!async.isDone)
            {
                // Scene progress is halved, so the bar target stays at or below 0.5 during the
                // scene load; for example, async.progress 0.9 gives 0.45.
                Percentage = async.progress / 2;
                yield return null;
            }
        }

        if (HasLoadingBar())
        {
            // Waits for an exact fill of 1, which the Lerp clamp gives once currentLoadingfill
            // passes 1; Update moves the bar only while it is below Percentage, so this wait ends
            // only after Percentage reaches 1.
            while(instance.progression.fillAmount != LOADING_COMPLETE)
            {
                yield return null;
            }
        }

        // Returning to the main screen on the Prompt layer first clears every view on the Main and
        // Prompt layers.
        if (Layer == ViewLayers.Prompt && ScreenToGo.Equals(typeof(MainScreen)))
        {
            UIManager.ForceCloseAllViewOfLayer(ViewLayers.Main);
            UIManager.ForceCloseAllViewOfLayer(ViewLayers.Prompt);
        }

        yield return
            StartCoroutine(LoadScreen());
    }

    private IEnumerator LoadScreen()
    {        
        UIManager.ShowView(ScreenToGo, Layer, ViewInfo);

        // Polls each frame until an instance of the target type exists.
        while(UIManager.GetInstance(ScreenToGo) == null)
        {
            yield return null;
        }

        // Mission selection and endless team selection also wait for their chapter data before the
        // loading view closes.
        if (screenToGo == typeof(MissionSelectionScreen))
        {
            yield return StartCoroutine(LoadMissionSelectScreen());
        }

        if (screenToGo == typeof(TeamSelectionScreen) && GameManager.Instance.currentChapter.isEndless)
        {
            yield return StartCoroutine(LoadTeamSelectScreen());
        }

        UIManager.CloseView(this);
    }

    private IEnumerator LoadMissionSelectScreen()
    {
        MissionSelectionScreen screen = UIManager.GetInstance<MissionSelectionScreen>();
        // Chapter loading runs as a separate coroutine, and its completion is detected by polling
        // IsReady.
        StartCoroutine(screen.selectedChapterInfo.LoadChapterAsync());
        
        while (!screen.selectedChapterInfo.IsReady)
        {
            yield return null;
        }

        screen.OnLoadingCompleted();
    }

    private IEnumerator LoadTeamSelectScreen()
    {
        TeamSelectionScreen screen = UIManager.GetInstance<TeamSelectionScreen>();
        var endlessChapter = Framework.Manager<UserManager>.Instance.GetEndlessChapter();
        StartCoroutine(endlessChapter.LoadChapterAsync());

        while (!endlessChapter.IsReady)
        {
            yield return null;
        }

        screen.OnLoadingCompleted();
    }

    /// <summary>
    /// Shows the loading view on the Modal layer, and StartLoading then runs the coroutine and
    /// closes the view when it ends; with a null coroutine nothing is started and the view stays
    /// open.
    /// </summary>
    public static void ManualTransition(IEnumerator coroutine, bool hasLoading = true, float delay = 0)
    {
        displayLoadingBar = hasLoading;
        mode = LoadingMode.MANUAL;
        coroutineToExecute = coroutine;

        UIManager.ShowView<LoadingScreen>(ViewLayers.Modal);
    }

    public void StartLoading(IView view, IViewInfo viewInfo)
    {
        // Other views being shown are ignored; only the first LoadingScreen show unsubscribes and
        // starts the work.
        if(view.GetType() != typeof(LoadingScreen))
        {
            return;
        }

        UIManager.OnShowedView -= StartLoading;

        // HasLoadingBar already requires displayLoadingBar, so this branch always activates the
        // wrapper.
        if (HasLoadingBar())
        {
            loadingBarWrapper.SetActive(displayLoadingBar);
        }

        // NONE starts no coroutine, so the view stays open.
        switch (mode)
        {
            case LoadingMode.MANUAL:
                if(coroutineToExecute != null)
                {
                    StartCoroutine(LoadCoroutine());
                }
                break;
            case LoadingMode.SCREEN_ONLY:
                StartCoroutine(LoadScreen());
                break;
            case LoadingMode.SCENE:
                StartCoroutine(LoadSceneAndScreen());
                break;
        }
    }

    public static void TransitionTo(Type screen, ViewLayers layer = ViewLayers.Main,
        IViewInfo viewInfo = null, bool displayLoadingBar = false)
    {
        // Screen-only mode leaves sceneToLoad as an earlier call set it, but this mode never reads
        // it.
        mode = LoadingMode.SCREEN_ONLY;
        ScreenToGo = screen;
        Layer = layer;
        ViewInfo = viewInfo;
        LoadingScreen.displayLoadingBar = displayLoadingBar;

        UIManager.ShowView<LoadingScreen>(ViewLayers.Modal);
    }

    public static void TransitionTo(string scene, Type screen, ViewLayers layer = ViewLayers.Main,
        IViewInfo viewInfo = null, bool displayLoadingBar = false)
    {
        // A null or empty scene name skips the scene load and goes straight to waiting on the bar
        // and showing the screen.
        mode = LoadingMode.SCENE;
        sceneToLoad = scene;
        ScreenToGo = screen;
        Layer = layer;
        ViewInfo = viewInfo;
        LoadingScreen.displayLoadingBar = displayLoadingBar;

        UIManager.ShowView<LoadingScreen>(ViewLayers.Modal);
    }
}
