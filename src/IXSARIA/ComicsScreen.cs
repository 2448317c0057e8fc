/*
 * Lists comic books fetched from a web feed. Start requests the feed when the device has a
 * network; otherwise it hides the slots and shows a network alert. OnComicsDataReceived parses and
 * sorts the items. CreateOnlineBookList then puts the first book in the featured slot, the next
 * ones in the fixed top slots, and the rest in buttons cloned from a template. Each thumbnail is
 * downloaded and matched back to its image through a dictionary keyed by the last URL segment.
 * Picking a book sends an analytics event and opens ComicReader, while MainBackground's IsLoading
 * flag and its load and timeout events tie the screen to the shared background.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Core;
    using Framework.Localization;
    using Framework.UI;
    using Framework.Web;
    using System.Collections;
    using System.Collections.Generic;


    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ComicsScreen : View
    {
        private static ComicsScreen instance;

        /// <summary>
        /// This is a relative feed path handed to WebService.Call in Start.
        /// </summary>
        public const string COMICS_FEED = "/api/getcontent?contentType=IXSARIAComicBook&product=JusticeLeagueApp";

        /// <summary>
        /// This static hook is invoked in Start whenever it is set, so its handlers run every time
        /// this screen starts.
        /// </summary>
        public static System.Action onComicsSelectionScreen;
        public RectTransform videoContainer;

        [SerializeField]
        private GameObject featuredComic;

        [SerializeField]
        private List<GameObject> topComics;

        [SerializeField]
        private GameObject comicsPanel;

        [SerializeField]
        private GameObject comicTemplate;
        private List<GameObject> comicButtonInstances = new List<GameObject>();
        private List<ComicItemData> comicItemDataList;

        /// <summary>
        /// Maps a thumbnail's file name to the image waiting for it, and each entry is removed once
        /// its texture arrives. Two books whose thumbnails share a file name share one key, so the
        /// later image replaces the earlier one.
        /// </summary>
        private Dictionary<string, RawImage> thumbnails;

        [SerializeField]
        private GameObject loadWrapper;

        private bool isReady;

        public static ComicsScreen Instance
        {
            get
            {
                return instance;
            }
        }

        public ComicsScreen() { instance = this; }

        public void Awake()
        {
            // Initialise main background manager
            MainBackground.onLoaded.Clear();
            MainBackground.onLoaded += OnLoaded;
            MainBackground.onTimeOut += OnTimeout;
        }

        /// <summary>
        /// A background timeout gets the same handling as having no network: the slots are hidden,
        /// loading ends and an alert appears. Both handlers are then removed, so only the first of
        /// load or timeout acts.
        /// </summary>
        public void OnTimeout()
        {
            featuredComic.SetActive(false);
            for (int i = 0; i < topComics.Count; i++)
            {
                topComics[i].SetActive(false);
            }

            MainBackground.IsLoading = false;
            GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);

            MainBackground.onLoaded -= OnLoaded;
            MainBackground.onTimeOut -= OnTimeout;
        }

        public void OnLoaded()
        {
            // Once the background has loaded, the wrapper holding the comic list becomes visible.
            loadWrapper.SetActive(true);

            MainBackground.onLoaded -= OnLoaded;
            MainBackground.onTimeOut -= OnTimeout;
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);

            // IsLoading stays true until the list is built, the feed comes back empty, the network
            // is missing, or the background times out.
            MainBackground.IsLoading = true;
            thumbnails = new Dictionary<string, RawImage>();

            if (viewInfo == null)
            {
                return;
            }
        }

        public override void Start()
        {
            base.Start();

            if (UIManager.isTallLayout)
            {
                // On tall layouts the video container is pinned 20 units down and made 150 units
                // shorter.
                videoContainer.anchoredPosition = new Vector2(videoContainer.anchoredPosition.x, -20f);
                videoContainer.sizeDelta = new Vector2(videoContainer.sizeDelta.x, videoContainer.sizeDelta.y - 150f);
            }

            if (onComicsSelectionScreen != null)
            {
                onComicsSelectionScreen();
            }

            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

            // The top slots start hidden and are enabled only as books are assigned, so slots left
            // without a book stay hidden.
            for (int i = 0; i < topComics.Count; i++)
            {
                topComics[i].SetActive(false);
            }

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                WebService.Call(COMICS_FEED, OnComicsDataReceived);
            }
            else
            {
                featuredComic.SetActive(false);
                for (int i = 0; i < topComics.Count; i++)
                {
                    topComics[i].SetActive(false);
                }

                MainBackground.IsLoading = false;
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
            }

            // The main screen and the background views are opened on their layers only if no
            // instance of them exists yet.
            if (UIManager.GetInstance<MainScreen>() == null)
            {
                UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
            }
            if (UIManager.GetInstance<MainBackground>() == null)
            {
                UIManager.ShowView<MainBackground>(ViewLayers.Back);
            }
        }

        private void OnAndroidBackButtonPressed()
        {
            // The exit prompt appears only when this screen is the only back-button listener.
            // Confirming it quits the application.
            if (GameManager.Instance.AndroidBackButtonListeners <= 1)
            {
                GenericAlertScreen.onSelection += delegate (object sender, bool hasConfirmed)
                {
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
            MainBackground.onLoaded -= OnLoaded;
            MainBackground.onTimeOut -= OnTimeout;

            base.OnDestroy();
        }

        private void CreateOfflineBookList()
        {
            MainBackground.IsLoading = false;
        }

        private void OnComicsDataReceived(WebCall webcall)
        {
            // A new list is built for each response. If the feed holds no items, the offline path
            // runs, which only ends the loading state.
            comicItemDataList = new List<ComicItemData>();
            Debug.Log(webcall.WWW.text);
            string data = webcall.WWW.text;
            ComicData comicFeedData = Framework.Serialization.JSon.JSonManager.ToObject<ComicData>(data);
            for (int i = 0; i < comicFeedData.items.Count; i++)
            {
                comicItemDataList.Add(comicFeedData.items[i]);
            }

            if (comicItemDataList.Count < 1)
            {
                CreateOfflineBookList();
            }
            else
            {
                comicItemDataList.Sort(SortBook);
                CreateOnlineBookList();
            }
        }

        /// <summary>
        /// Sorts higher priority first: priorities 3 and 1 give -1, so the priority-3 book leads.
        /// When priorities are equal, the startDate strings are parsed with DateTime.Parse and the
        /// book with the later start date comes first.
        /// </summary>
        private int SortBook(ComicItemData book1, ComicItemData book2)
        {
            if (book1 == book2)
            {
                return 0;
            }
            if (book1.priority != book2.priority)
            {
                return book1.priority > book2.priority ? -1 : 1;
            }
            System.DateTime time1 = System.DateTime.Parse(book1.startDate);
            System.DateTime time2 = System.DateTime.Parse(book2.startDate);
            return time1 < time2 ? 1 : -1;
        }

        /// <summary>
        /// Needs a non-empty list, which the caller ensures. Example with 10 books and 3 top slots:
        /// book 0 is featured, books 1 to 3 fill slots 0 to 2, and books 4 to 9 become cloned
        /// buttons. With 2 books, book 1 fills slot 0, slots 1 and 2 stay hidden, and the clone
        /// loop starts at 4 and adds nothing.
        /// </summary>
        private void CreateOnlineBookList()
        {
            int bookCount = 0;

            CreateFeaturedOnlineBook(comicItemDataList[0]);
            bookCount++;

            for (int i = 0; i < topComics.Count; i++)
            {
                if (i < comicItemDataList.Count - bookCount)
                {
                    CreateTopOnlineBook(i, comicItemDataList[i + bookCount]);
                }
            }

            // The count advances by the full slot count even when some slots stayed empty. Cloned
            // buttons therefore appear only after every top slot is filled.
            bookCount += topComics.Count;

            for (int i = bookCount; i < comicItemDataList.Count; i++)
            {
                CreateOnlineBook(comicItemDataList[i]);
            }
            MainBackground.IsLoading = false;
        }

        private void CreateFeaturedOnlineBook(ComicItemData book)
        {
            // Without a featured slot, the first book gets no button at all.
            if (featuredComic == null)
            {
                return;
            }

            TextMeshProUGUI bookTitle = featuredComic.GetComponentInChildren<TextMeshProUGUI>();
            bookTitle.text = book.title;
            UButton comicButton = featuredComic.GetComponent<UButton>();
            // The delegate captures this book, so each button opens its own comic. Listeners are
            // added rather than replaced.
            comicButton.onClick.AddListener(delegate
            {
                OnReadComicBook(book);
            });
            comicButtonInstances.Add(featuredComic);

            if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4"))
            {
                // Passing true to GetComponentInChildren includes inactive children, because the
                // image may stay hidden until its download turns it on.
                RawImage previewImage = featuredComic.GetComponentInChildren<RawImage>(true);
                DownloadThumbnail(book.thumbnails["5x4"], previewImage);
            }
        }

        private void CreateTopOnlineBook(int buttonId, ComicItemData book)
        {
            topComics[buttonId].SetActive(true);
            TextMeshProUGUI bookTitle = topComics[buttonId].GetComponentInChildren<TextMeshProUGUI>();
            bookTitle.text = book.title;
            UButton comicButton = topComics[buttonId].GetComponent<UButton>();
            comicButton.onClick.AddListener(delegate
            {
                OnReadComicBook(book);
            });
            comicButtonInstances.Add(topComics[buttonId]);

            if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4"))
            {
                RawImage previewImage = topComics[buttonId].GetComponentInChildren<RawImage>(true);
                DownloadThumbnail(book.thumbnails["5x4"], previewImage);
            }
        }

        private void CreateOnlineBook(ComicItemData book)
        {
            GameObject comicButton = Instantiate(comicTemplate);
            comicButton.transform.SetParent(comicsPanel.transform);
            // The clone is parented under the panel and then gets its local position and scale
            // reset, so it sits in the panel's layout whatever the template's transform was.
            comicButton.transform.ResetLocalPosition();
            comicButton.transform.ResetLocalScale();


            TextMeshProUGUI bookTitle = comicButton.GetComponentInChildren<TextMeshProUGUI>();
            bookTitle.text = book.title;
            UButton button = comicButton.GetComponent<UButton>();
            button.onClick.AddListener(delegate
            {
                OnReadComicBook(book);
            });
            comicButtonInstances.Add(comicButton);
            if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4"))
            {
                RawImage previewImage = comicButton.GetComponentInChildren<RawImage>(true);
                DownloadThumbnail(book.thumbnails["5x4"], previewImage);
            }
        }

        private void OnReadComicBook(ComicItemData book)
        {

            // Before opening the reader, an "article.start" event is sent with the book's id as
            // text and its title.
            SendSwrveEventReadBook(book.id.ToString(), book.title);

            ComicReaderInfo info = new ComicReaderInfo(book.comicURL);
            UIManager.ShowView<ComicReader>(ViewLayers.Prompt, info);
        }

        private void SendSwrveEventReadBook(string id, string title)
        {
            Dictionary<string, string> attr = new Dictionary<string, string>();
            attr["article_id"] = id;
            attr["article_name"] = title;

            Swrve.Instance.SendEvent("article.start", attr);
        }

        public void ChangeFilter(int filterValue)
        {
        }

        /// <summary>
        /// Ends at once when there is no animator. Otherwise it triggers a sky or white background
        /// outro, depending on whether the main screen is in BIOS or MISSIONS. It then triggers
        /// Outro and yields each step of the wait for the "Done" state on layer 0.
        /// </summary>
        public override IEnumerator Outro()
        {
            if (animator == null)
            {
                yield break;
            }

            if (MainScreen.Instance.State == MainMenuState.BIOS || MainScreen.Instance.State == MainMenuState.MISSIONS)
            {
                animator.SetTrigger("OutroToSkyBG");
            }
            else
            {
                animator.SetTrigger("OutroToWhiteBG");
            }

            animator.SetTrigger("Outro");
            foreach (object n in new WaitForAnimatorState(animator, "Done", 0))
            {
                yield return n;
            }

        }

        private void DownloadThumbnail(string url, RawImage imageContainer)
        {
            string url2 = url.Replace(" ", "%20");
            // The key is the text after the last slash of the encoded URL; for example, "img/a
            // b.png" gives "a%20b.png". OnThumbnailReceived must derive the same key from the
            // response URL.
            string key = url2.Substring(url2.LastIndexOf("/") + 1);
            thumbnails[key] = imageContainer;
            WebService.Call(url2, OnThumbnailReceived);
        }

        private void OnThumbnailReceived(WebCall webcall)
        {
            // The 6 by 4 texture is only an initial size, because loading the downloaded image
            // replaces its size and contents.
            Texture2D texture = new Texture2D(6, 4);
            webcall.WWW.LoadImageIntoTexture(texture);
            string key = webcall.WWW.url.Substring(webcall.WWW.url.LastIndexOf("/") + 1);
            thumbnails[key].gameObject.SetActive(true);
            thumbnails[key].texture = texture;
            // The entry is removed once it has been used, so a second response for the same key
            // finds no image.
            thumbnails.Remove(key);
        }
    }

}
