/*
 * Init reads the mission from a MissionResultInfo for its description and wires each button to
 * Choose, which calls the matching listener and then closes the view.
 */
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The pause menu of a run, showing the mission it is about. Each choice raises its event, with
    /// this screen as sender, and closes the screen.
    /// </summary>
    public class PauseScreen : View
    {
        public event SenderEventHandler OnResume;
        public event SenderEventHandler OnRetry;
        public event SenderEventHandler OnQuit;

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI missionDescription;
        [SerializeField] private UButton resumeButton;
        [SerializeField] private UButton retryButton;
        [SerializeField] private UButton quitButton;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            title.text = LocalizationManager.GetText("Pause", "Title");

            // Any other view info, or one without a mission, leaves the description empty.
            MissionResultInfo info = viewInfo as MissionResultInfo;
            missionDescription.text = info != null && info.Mission != null ? info.Mission.Description : string.Empty;

            // Each lambda reads its event when clicked, not at Init, so handlers added after Init
            // still get the choice.
            resumeButton.onClick.AddListener(() => Choose(OnResume));
            retryButton.onClick.AddListener(() => Choose(OnRetry));
            quitButton.onClick.AddListener(() => Choose(OnQuit));
        }

        /// <summary>
        /// The listener runs before CloseView is called; with no subscriber, the view only closes.
        /// </summary>
        private void Choose(SenderEventHandler choice)
        {
            if (choice != null)
            {
                choice(this);
            }
            UIManager.CloseView(this);
        }
    }
}
