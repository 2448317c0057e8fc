/*
 * Builds the news list: any free tryout panels first, then one panel per article fetched from the
 * news feed, alternating between two templates. Init raises the shared loading flag on
 * MainBackground. The flag is lowered when the feed's panels are built, when there is no network,
 * or when the background times out. Awake hooks MainBackground's loaded and timeout events, and
 * whichever fires first unhooks both. Each article panel opens NewsDetailScreen with that article.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class NewsScreen : View
    {
        /// <summary>
        /// PlayerPrefs key under which the raw JSON of the last received feed is stored.
        /// GetSavedData reads it back.
        /// </summary>
        private const string SAVED_NEWS = "SavedNews";
        public const string NEWS_FEED = "/api/getcontent?contentType=NewsArticle";

        [SerializeField]
        GameObject newsPanel;

        [SerializeField]
        GameObject newsItemTryout;

        [SerializeField]
        GameObject newsItemTemplate1;

        [SerializeField]
        GameObject newsItemTemplate2;

        [SerializeField]
        GameObject loadWrapper;

        public static System.Action onNewsSelectionScreen;

        static NewsScreen instance;
        public static NewsScreen Instance{get{return instance;}}

        public RectTransform newsContainer;
        bool isReady = false;

        /// <summary>
        /// Last parsed feed. CreateItems builds one panel for each entry in its items list.
        /// </summary>
        NewsData sampleNewsData;
        List<GameObject> newsList = new List<GameObject>();

        public NewsScreen()
        {
            instance = this;
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init (viewInfo);
            MainBackground.IsLoading = true;
            if(viewInfo == null) return;
        }

        public void Awake()
        {
            // Clear removes every handler on onLoaded, not only this view's, before OnLoaded is
            // added.
            IXSARIA.MainBackground.onLoaded.Clear();
            IXSARIA.MainBackground.onLoaded += OnLoaded;
            IXSARIA.MainBackground.onTimeOut += OnTimeout;
        }

        public void OnTimeout()
        {
            IXSARIA.MainBackground.IsLoading = false;
            GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
            IXSARIA.MainBackground.onLoaded -= OnLoaded;
            IXSARIA.MainBackground.onTimeOut -= OnTimeout;
        }

        public void OnLoaded()
        {
            // Loaded path: reveal the content wrapper and unhook both handlers, so a later timeout
            // cannot raise the network alert.
            loadWrapper.SetActive(true);
            IXSARIA.MainBackground.onLoaded -= OnLoaded;
            IXSARIA.MainBackground.onTimeOut -= OnTimeout;
        }

        public override void Start()
        {
            base.Start();

            // On tall layouts the list is moved to y = -20 and its height is reduced by 150; for
            // example, a height of 1000 becomes 850.
            if(UIManager.isTallLayout)
            {
                newsContainer.anchoredPosition = new Vector2(newsContainer.anchoredPosition.x, -20);
                newsContainer.sizeDelta = new Vector2(newsContainer.sizeDelta.x,newsContainer.sizeDelta.y-150);
            }

            if (onNewsSelectionScreen != null) 
            {
                onNewsSelectionScreen();
            }

            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

            // Tryout panels are added before the feed request is sent, so they sit before the
            // article panels under newsPanel.
            if(Manager<FtueManager>.Instance.IsTryoutReady == true)
                CreateTryoutItem();

            // Offline, the feed is never requested, so the loading flag is lowered here instead of
            // in CreateItems.
            if (Application.internetReachability != NetworkReachability.NotReachable) 
            {
                GetNewsFeed();
            }
            else 
            {
                IXSARIA.MainBackground.IsLoading = false;
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
            }
                
            // MainScreen and MainBackground are shown only if no instance exists yet, so returning
            // to this view does not stack duplicates.
            if(UIManager.GetInstance<MainScreen>() == null) 
                UIManager.ShowView<IXSARIA.MainScreen>(ViewLayers.Prompt);

            if(UIManager.GetInstance<IXSARIA.MainBackground>() == null) 
                UIManager.ShowView<IXSARIA.MainBackground>(ViewLayers.Back);
        }

        void OnAndroidBackButtonPressed()
        {
            // Acts only when at most one back-button listener is registered; the user is asked to
            // confirm, and the app quits on confirmation.
            if (GameManager.Instance.AndroidBackButtonListeners <= 1) 
            {
                GenericAlertScreen.onSelection += delegate(object sender, bool hasConfirmed) {
                    if (hasConfirmed)
                    {
                        Application.Quit();
                    }
                };

                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
            }
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
            IXSARIA.MainBackground.onLoaded -= OnLoaded;
            IXSARIA.MainBackground.onTimeOut -= OnTimeout;
            instance = null;
            base.OnDestroy();
        }

        void CreateTryoutItem()
        {
            // Two independent checks: the daily free tryout and, only while the super hero event
            // is active, its own free tryout. Each needs both the tryout and its Unlockable to be
            // set, and each adds one panel from the same prefab.
            if (Manager<UserManager>.Instance.FreeTryoutUnlockable != null && Manager<UserManager>.Instance.FreeTryoutUnlockable.Unlockable != null) 
            {
                GameObject newsItemTryoutPanelObj = Instantiate(newsItemTryout) as GameObject;
                newsItemTryoutPanelObj.transform.SetParent(newsPanel.transform);
                newsItemTryoutPanelObj.transform.ResetLocalPosition();	
                newsItemTryoutPanelObj.transform.ResetLocalScale();

                TryoutViewInfo viewInfo = new TryoutViewInfo();
                viewInfo.tryout = Manager<UserManager>.Instance.FreeTryoutUnlockable;
                newsItemTryoutPanelObj.GetComponent<DailyTryoutPanel>().SetData(viewInfo);
            }

            if (Manager<DataManager>.Instance.superHeroEvent.isEventActive && Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable != null && Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.Unlockable != null) 
            {
                GameObject newsItemTryoutPanelObj = Instantiate(newsItemTryout) as GameObject;
                newsItemTryoutPanelObj.transform.SetParent(newsPanel.transform);
                newsItemTryoutPanelObj.transform.ResetLocalPosition();	
                newsItemTryoutPanelObj.transform.ResetLocalScale();

                TryoutViewInfo viewInfo = new TryoutViewInfo();
                viewInfo.tryout = Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable;
                newsItemTryoutPanelObj.GetComponent<DailyTryoutPanel>().SetData(viewInfo);
            }
        }

        private void GetNewsFeed()
        {
            Framework.Web.WebService.Call(NEWS_FEED, OnNewsReceived);
        }

        /// <summary>
        /// Replaces sampleNewsData with the copy OnNewsReceived last saved, without building any
        /// panels.
        /// </summary>
        private void GetSavedData()
        {
            string jsonString = PlayerPrefs.GetString(SAVED_NEWS);
            sampleNewsData = Framework.Serialization.JSon.JSonManager.ToObject<NewsData>(jsonString);
        }

        private void OnNewsReceived(Framework.Web.WebCall webcall)
        {
            // The response is parsed, then saved unchanged as raw text, then turned into panels.
            string jsonString = webcall.WWW.text;
            sampleNewsData = Framework.Serialization.JSon.JSonManager.ToObject<NewsData>(jsonString);

            PlayerPrefs.SetString(SAVED_NEWS, jsonString);

            CreateItems();
        }

        private void CreateItems()
        {
            // If the panel reference is missing, no items are built and the loading flag stays
            // raised.
            if (newsPanel == null) return;

            for(int i = 0; i < sampleNewsData.items.Count; i++)
            {
                GameObject newsItemTemplate;
                // Even indices use the first template and odd ones the second: items 0, 2 and 4
                // get template 1, and items 1 and 3 get template 2.
                if (i % 2 == 0) 
                {
                    newsItemTemplate = newsItemTemplate1;
                }
                else
                {
                    newsItemTemplate = newsItemTemplate2;
                }
               
                GameObject newsItemPanelObj = Instantiate(newsItemTemplate) as GameObject;
                newsItemPanelObj.transform.SetParent(newsPanel.transform);
                newsItemPanelObj.transform.ResetLocalPosition();	
                newsItemPanelObj.transform.ResetLocalScale();

                // item is declared inside the loop body, so each button's lambda captures its own
                // article rather than the last one.
                NewsItemData item = sampleNewsData.items[i];  
                newsItemPanelObj.GetComponent<NewsItem>().Init(item);

                UButton button = newsItemPanelObj.GetComponent<UButton>();
                button.onClick.AddListener(()=>{OpenNewsDetails(item);});
            }

            IXSARIA.MainBackground.IsLoading = false;
        }

        private void OpenNewsDetails(NewsItemData newsItemDetails)
        {
            NewsDetailsViewInfo viewInfo = new NewsDetailsViewInfo(newsItemDetails);
            UIManager.ShowView<NewsDetailScreen>(ViewLayers.Prompt, viewInfo);
        }

        public override IEnumerator Outro()
        {
            if(animator == null)
                yield break;

            // BIOS and MISSIONS lead to the sky background trigger, and every other MainScreen
            // state leads to white. Outro is then set, and the coroutine yields until the animator
            // reaches the Done state.
            if(MainScreen.Instance.State == MainMenuState.BIOS || MainScreen.Instance.State == MainMenuState.MISSIONS)
                animator.SetTrigger("OutroToSkyBG");
            else
                animator.SetTrigger("OutroToWhiteBG");
            animator.SetTrigger("Outro");
            
            foreach (var waitForAnimatorState in new WaitForAnimatorState(animator, "Done"))
            {
                yield return waitForAnimatorState;
            }
        }

    }
}
