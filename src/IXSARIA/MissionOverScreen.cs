/*
 * Shows the result of a run: the caller passes a MissionOverInfo to Init, which picks the
 * localized completed or failed title from it, and the skip button raises OnSkip before closing
 * the view.
 */
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    public class MissionOverInfo : IViewInfo
    {
        public bool isComplete;

        public MissionOverInfo(bool isComplete)
        {
            this.isComplete = isComplete;
        }
    }

    /// <summary>
    /// Says whether the run's mission was completed or failed; skipping raises OnSkip and closes
    /// the screen.
    /// </summary>
    public class MissionOverScreen : View
    {
        public event GenericEventHandler OnSkip;

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private UButton skipButton;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            MissionOverInfo info = viewInfo as MissionOverInfo;
            // A null viewInfo, or one that is not a MissionOverInfo, shows the failed title.
            bool isComplete = info != null && info.isComplete;
            title.text = LocalizationManager.GetText("MissionResult", isComplete ? "MissionCompleted" : "MissionFailed");

            skipButton.onClick.AddListener(Skip);
        }

        private void Skip()
        {
            if (OnSkip != null)
            {
                OnSkip();
            }
            // OnSkip handlers run while the view is still open; it closes only after they return.
            UIManager.CloseView(this);
        }
    }
}
