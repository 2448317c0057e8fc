/*
 * Background view that also owns the loading indicator and keeps the global load state in static
 * fields. Setting IsLoading true arms a 30 s timeout, raises MainScreen's blocker and restarts a 1
 * s minimum display timer. Each frame, once the loader object is active and its animator has
 * reached a state tagged Ready, Update counts both timers down. After the minimum time has passed
 * and loading is reported finished, it clears the blocker and raises onLoaded. It also mirrors
 * MainScreen's menu state into the comic background animation.
 */
using Framework;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class MainBackground : View
    {
        private const float MINIMUM_LOAD_TIMER = 1.0f;

        public Image background;

        public static MainBackground instance;

        [SerializeField]
        private Animator loaderAnimator = null;
        [SerializeField]
        private GameObject loaderObject = null;

        private bool showComicBackground = false;

        /// <summary>
        /// Only a real change fires an animator trigger, and both triggers are reset first so one
        /// queued earlier cannot play after the new one.
        /// </summary>
        public bool ShowComicBackground
        {
            get
            {
                return showComicBackground;
            }
            set
            {
                if (showComicBackground != value)
                {
                    showComicBackground = value;
                    animator.ResetTrigger("ShowComic");
                    animator.ResetTrigger("HideComic");

                    animator.SetTrigger(value ? "ShowComic" : "HideComic");
                }
            }
        }

        [Inspect]
        static bool wasLoading = false;
        [Inspect]
        static bool isLoading = false;

        static float loadTimer = MINIMUM_LOAD_TIMER;
        [HideInInspector]
        public static UEventHandler onLoaded = new UEventHandler();

        [HideInInspector]
        public static UEventHandler onTimeOut = new UEventHandler();

        private const float TIMEOUT = 30.0f;
        static float timeForTimeOut = TIMEOUT;

        /// <summary>
        /// Setting false only records the flag; the blocker is lowered and onLoaded raised later in
        /// Update, once the minimum timer has run out.
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                if (value)
                {
                    timeForTimeOut = TIMEOUT;
                    MainScreen.showBlocker = true;
                    wasLoading = true;
                    loadTimer = MINIMUM_LOAD_TIMER;
                }
                isLoading = value;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            Debug.Log("Start : " + UIManager.isTallLayout);
            if (UIManager.isTallLayout)
            {
                background.GetComponent<RectTransform>().sizeDelta = new Vector2(2350, 2350);
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// True only when the loader is active and its base-layer animator state carries the Ready
        /// tag; MainScreen polls this before it shows a content screen.
        /// </summary>
        public bool HasLoadingStarted()
        {
            return loaderObject.activeSelf && loaderAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Ready");
        }

        public void Update()
        {
            if (HasLoadingStarted())
            {
                timeForTimeOut -= Time.deltaTime;

                // timeForTimeOut is not reset here, so once it reaches zero this branch is taken
                // on every Ready frame until IsLoading is set true again.
                if (timeForTimeOut <= 0 && onTimeOut != null)
                {
                    onTimeOut.Invoke();
                }

                // Example: if IsLoading is set true and then false at once, the loader still stays
                // up until loadTimer drops from 1.0 to 0, so at least one second of Ready frames
                // passes before onLoaded.
                if (loadTimer > 0)
                {
                    loadTimer -= Time.deltaTime;
                }
                else if (wasLoading && !isLoading)
                {
                    wasLoading = false;
                    MainScreen.showBlocker = false;
                    if (onLoaded != null)
                    {
                        onLoaded.Invoke();
                    }
                }
            }

            if (MainScreen.Instance != null)
            {
                // The loader is visible while wasLoading is set, which runs from IsLoading = true
                // until onLoaded fires; HasLoadingStarted therefore cannot be true outside that
                // span.
                loaderObject.SetActive(wasLoading);

                // Any state not listed leaves the comic background as it was.
                switch (MainScreen.Instance.State)
                {
                    case MainMenuState.BIOS:
                        ShowComicBackground = false;
                        break;
                    case MainMenuState.COMIC:
                        ShowComicBackground = true;
                        break;
                    case MainMenuState.MISSIONS:
                        ShowComicBackground = false;
                        break;
                    case MainMenuState.NEWS:
                        ShowComicBackground = true;
                        break;
                    case MainMenuState.VIDEOS:
                        ShowComicBackground = true;
                        break;
                }
            }
        }
    }
}
