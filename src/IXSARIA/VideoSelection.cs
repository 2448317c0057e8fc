/*
 * Shows the list of videos and lets the player pick one to play. Start makes sure the main screen
 * and the background are up, subscribes to the background's timeout and to the search's parsed
 * event, then asks VideoManager to load the group. Whichever fires first unsubscribes both
 * handlers, so the other is ignored: a parse builds the buttons, and a timeout pops the network
 * alert. Either way the loading flag set in Init is cleared.
 */
using Framework;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The VIDEOS section: asks VideoManager for its videos and lists those found, one button each
    /// ("Video0", "Video1", ... showing the title); a button plays its video. The main background's
    /// loader shows until the list is built, or until it times out.
    /// </summary>
    public class VideoSelection : View
    {
        public static System.Action onVideoSelectionScreen;

        [SerializeField]
        private GameObject videoList;

        private VideoGroupSearch search;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            MainBackground.IsLoading = true;
        }

        public override void Start()
        {
            base.Start();

            if (onVideoSelectionScreen != null)
            {
                onVideoSelectionScreen();
            }

            if (UIManager.GetInstance<MainScreen>() == null)
            {
                UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
            }
            if (UIManager.GetInstance<MainBackground>() == null)
            {
                UIManager.ShowView<MainBackground>(ViewLayers.Back);
            }

            // The handlers are attached before LoadVideoGroup is called, so an event raised during
            // that call is not missed.
            MainBackground.onTimeOut += OnTimeout;
            search = Manager<VideoManager>.Instance.GetVideoGroupSearch();
            search.OnVideoGroupParsed += OnVideoGroupParsed;
            Manager<VideoManager>.Instance.LoadVideoGroup();
        }

        private void OnVideoGroupParsed()
        {
            search.OnVideoGroupParsed -= OnVideoGroupParsed;
            MainBackground.onTimeOut -= OnTimeout;

            for (int i = 0; i < search.videoList.Count; i++)
            {
                vData video = search.videoList[i];
                GameObject item = new GameObject("Video" + i);
                item.transform.SetParent(videoList.transform, false);
                item.AddComponent<TextMeshProUGUI>().text = video.title;

                // Each button's listener captures its own copy of the id, so every button plays
                // its own video.
                string id = video.id;
                item.AddComponent<UButton>().onClick.AddListener(() => Manager<VideoManager>.Instance.PlayVideoById(id));
            }

            MainBackground.IsLoading = false;
        }

        private void OnTimeout()
        {
            search.OnVideoGroupParsed -= OnVideoGroupParsed;
            MainBackground.onTimeOut -= OnTimeout;
            MainBackground.IsLoading = false;
            GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
        }

        public override void OnDestroy()
        {
            // search is still null when the view is destroyed before Start has run.
            if (search != null)
            {
                search.OnVideoGroupParsed -= OnVideoGroupParsed;
            }
            MainBackground.onTimeOut -= OnTimeout;
            base.OnDestroy();
        }
    }
}
