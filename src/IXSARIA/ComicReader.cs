/*
 * Opens a comic URL in a native web view that sits over the screen. Init creates the view from a
 * ComicReaderInfo and gives it fixed margins. The JavaScript, error and load callbacks only log
 * their messages. CloseWebView, which the Android back button also calls, hides and destroys the
 * web view object and then the reader. OnDestroy removes the back-button handler that Start added.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class ComicReader : View
    {
        private WebViewObject webViewObject;
        public RectTransform closeButton;

        public ComicReader()
        {
        }

        public override void Init(IViewInfo viewInfo)
        {
            // The as cast gives null for any other info type, and info.url is then read when the
            // page loads.
            ComicReaderInfo info = viewInfo as ComicReaderInfo;

            webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();

            webViewObject.Init(
                    cb: (msg) =>
                    {
                        Debug.Log(string.Format("CallFromJS[{0}]", msg));
                    },
                    err: (msg) =>
                    {
                        Debug.Log(string.Format("CallOnError[{0}]", msg));
                    },
                    ld: (msg) =>
                    {
                        Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                    },
                    ua: "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53"
                    , enableWKWebView: true);
            // The web view's margins are left, top, right and bottom, so the page leaves a
            // 100-unit band at the top and 5 units on the other sides.
            webViewObject.SetMargins(5, 100, 5, 5);
            webViewObject.SetVisibility(true);
            // Only spaces are percent-encoded. Every other character is passed through unchanged.
            webViewObject.LoadURL(info.url.Replace(" ", "%20"));
        }

        public override void Start()
        {
            base.Start();

            if (UIManager.isTallLayout)
            {
                // On tall layouts the close button moves 70 units to the left.
                closeButton.anchoredPosition = new Vector2(closeButton.anchoredPosition.x - 70f, closeButton.anchoredPosition.y);
            }

            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
        }

        private void OnAndroidBackButtonPressed()
        {
            CloseWebView();
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;

            base.OnDestroy();
        }

        public void CloseWebView()
        {
            webViewObject.SetVisibility(false);
            // The web view lives on its own GameObject, which Init creates and does not parent to
            // the reader. It must therefore be destroyed separately from the reader.
            Destroy(webViewObject.gameObject);
            Destroy(gameObject);
        }
    }

}
