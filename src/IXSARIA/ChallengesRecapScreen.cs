/*
 * Shows a recap of the current challenges when the view is opened with an optional
 * ChallengesRecapScreenInfo. Init picks the title from that info, then fills two fixed rows from
 * the first two entries of ChallengeManager's active list, hiding any row with no challenge to
 * show.
 */
using System.Collections.Generic;
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Passed to Init as the view's IViewInfo to choose between the recap and the active-challenges
    /// title.
    /// </summary>
    public class ChallengesRecapScreenInfo : IViewInfo
    {
        public bool isEndOfRun;

        public ChallengesRecapScreenInfo(bool isEndOfRun)
        {
            this.isEndOfRun = isEndOfRun;
        }
    }

    /// <summary>
    /// Lists the active challenges (daily first, then weekly) with their progress, before a run or
    /// at its end (shown without info, it is the end of the run). Skipping raises OnSkip and
    /// closes the screen.
    /// </summary>
    public class ChallengesRecapScreen : View
    {
        public event GenericEventHandler OnSkip;

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private ChallengeVisual daily;
        [SerializeField] private ChallengeVisual weekly;
        [SerializeField] private UButton skipButton;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            ChallengesRecapScreenInfo info = viewInfo as ChallengesRecapScreenInfo;
            // Info of any other type counts as the end of a run, just as a missing one does.
            bool isEndOfRun = info == null || info.isEndOfRun;
            title.text = LocalizationManager.GetText("Challenges", isEndOfRun ? "RecapTitle" : "ActiveTitle");

            List<Chalenge> challenges = Manager<ChallengeManager>.Instance.CurrentActiveChallenges;
            // Rows go by position: entry 0 fills the daily row and entry 1 the weekly row,
            // whatever each challenge is.
            ShowChallenge(daily, challenges, 0);
            ShowChallenge(weekly, challenges, 1);

            skipButton.onClick.AddListener(Skip);
        }

        private void ShowChallenge(ChallengeVisual row, List<Chalenge> challenges, int index)
        {
            // With a single active challenge the weekly row is hidden, and a null entry hides its
            // row too.
            bool shown = index < challenges.Count && challenges[index] != null;
            row.gameObject.SetActive(shown);
            if (shown)
            {
                row.InitPanel(challenges[index]);
            }
        }

        private void Skip()
        {
            // Subscribers run while the view is still open, before it closes.
            if (OnSkip != null)
            {
                OnSkip();
            }
            UIManager.CloseView(this);
        }
    }
}
