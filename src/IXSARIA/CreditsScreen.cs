/*
 * Shows a scrolling credits list. For its first ten frames, Update pins the content to the top and
 * stops any scroll inertia, and after that scrolling is left to the player. Intro clears the
 * settings screen's back-button lock and hooks the Android back button to Close, which unhooks it
 * and closes the view.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.UI;
    using System.Collections;

    using UnityEngine;
    using UnityEngine.UI;
    using IXSARIA;

    public class CreditsScreen : View
    {

        public ScrollRect creditRect;

        

        private bool hasSetAnchor = false;

        /// <summary>
        /// This counts the frames the pinning repeats on, ten in a row rather than just once.
        /// </summary>
        private int stepToSetAnchor = 10;

        public override IEnumerator Intro()
        {
            yield return base.Intro();
            GameManager.Instance.AndroidBackButtonPressed += Close;
            SettingScreen.Instance.lockBackButton = false;
        }

        void Start()
        {
        }
        void Update()
        {
            if(!hasSetAnchor)
            {
                stepToSetAnchor--;

                // Only the vertical position is reset, to 0, and the horizontal position is kept.
                creditRect.content.anchoredPosition = new Vector2( creditRect.content.anchoredPosition.x, 0);
                creditRect.StopMovement();

                if (stepToSetAnchor <= 0)
                {
                    hasSetAnchor = true;
                }
            }
        }

        private void Close()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            UIManager.CloseView(this);
        }
    }
}
