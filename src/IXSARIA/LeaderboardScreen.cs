/*
 * Shows the leaderboard for the static mission type, with one row per entry, and scrolls so the
 * user's row sits at the scroller's origin. Start fills the info text and the rows, and opens the
 * nickname editor if the user has no name. Both nickname paths subscribe to view-closed before
 * showing the editor, and the handler unsubscribes itself and then puts the new name into the
 * user's row.
 */
using UnityEngine;
using Framework;
using Framework.UI;
using UnityEngine.UI;
using TMPro;
using Framework.Localization;
using System.Collections.Generic;

using GridBasedRunner;

namespace IXSARIA
{
    public class LeaderboardScreen : View
    {
        /// <summary>
        /// Static, so it must be set before this view starts; it picks both the leaderboard and the
        /// tier lookup.
        /// </summary>
        public static Mission.MissionType type;
        public GameObject leaderboardPlayerSectionRef;                          //item ref

        public TextID leaderboardInfotxt;                       //texts ref
        public TextMeshProUGUI leaderboardInfo;
        public TextMeshProUGUI currentTiers;

        public Transform leaderboardContainer;                  //transform container
        public ScrollRect scroller;                             //scroller component
        public RectTransform content;                           //content part in the scrollview


        List<LeaderboardSection> sections;

        private void Start()
        {
            // Fills the localized template's first placeholder with users per tier and the second
            // with score expiration.
            leaderboardInfo.text = string.Format(leaderboardInfotxt.ToString(), Manager<LeaderboardManager>.Instance.userPerTier.ToString(), Manager<LeaderboardManager>.Instance.scoreExpiration.ToString());
            FillLeaderboard();

            if (Manager<LeaderboardManager>.Instance.UserName == null)
            {
                UIManager.OnClosedView += OnClosedView;
                EditNickNameViewInfo info = new EditNickNameViewInfo(true);
                UIManager.ShowView<EditNickName>(ViewLayers.Modal, info);
            }
        }

        /// <summary>
        /// close screen on click
        /// </summary>
        public void OnClose()
        {
            UIManager.CloseView(this);
        }

        //called OnClick of the update name button
        public void OnUpdateUserNameClicked()
        {
            UIManager.OnClosedView += OnClosedView;
            EditNickNameViewInfo info = new EditNickNameViewInfo(false);
            UIManager.ShowView<EditNickName>(ViewLayers.Modal, info);
        }

        /// <summary>
        /// spawn the leaderboard informations
        /// </summary>
        void FillLeaderboard ()
        {
            sections = new List<LeaderboardSection>();
            List <LeaderboardEntry> entry = Manager<LeaderboardManager>.Instance.GetLeaderboard(type);
            // Rank is the user's zero-based index into the entries; that row gets the user
            // background, and the tier text is set from its score.
            int rank = Manager<LeaderboardManager>.Instance.GetUserRank();
            for (int i = 0; i < entry.Count; i++)
            {
                GameObject go = Instantiate(leaderboardPlayerSectionRef);
                LeaderboardSection section = go.GetComponent<LeaderboardSection>();
                section.transform.SetParent(leaderboardContainer);
                section.transform.localScale = Vector3.one;
                if (rank == i)
                {
                    currentTiers.text = LocalizationManager.GetText("Leaderboard", "Tiers" + (int)Manager<LeaderboardManager>.Instance.GetTier(type, entry[i].score.value));
                    section.userBackground.SetActive(true);
                }
                else
                {
                    // Other rows alternate by index: i = 0, 2, 4 (shown as ranks 1, 3, 5) get the
                    // odd background.
                    section.oddBackground.SetActive(i % 2 == 0);
                }

                section.rank.text = (i + 1).ToString();
                section.score.text = entry[i].score.value.ToString();
                // Rows without a name keep the template's text.
                if (entry[i].name != null)
                {
                    section.userName.text = entry[i].name.GetName();
                }
                sections.Add(section);
            }
            // The user's row has to be among the entries, because it is read by rank directly.
            CenterLeaderboard(sections[rank].GetComponent<RectTransform>());
        }

        /// <summary>
        /// scroll the content so that the given entry is centered in the view
        /// </summary>
        /// <param name="target"></param>
        void CenterLeaderboard (RectTransform target)
        {
            // Forces a layout pass so the new rows have their final positions before they are
            // measured.
            Canvas.ForceUpdateCanvases();
            // Converts both positions into the scroller's local space and sets content to the
            // difference, moving the target row to the scroller's local origin.
            content.anchoredPosition = (Vector2)scroller.transform.InverseTransformPoint(content.position) - (Vector2)scroller.transform.InverseTransformPoint(target.position);
        }

        void RefreshUserName()
        {
            int row = Manager<LeaderboardManager>.Instance.GetUserRank();
            // Only the user's row changes, found again by rank instead of rebuilding the list.
            sections[row].userName.text = Manager<LeaderboardManager>.Instance.UserName.GetName();
        }

        void OnClosedView(IView screen, IViewInfo viewInfo)
        {
            if (screen.GetType() == typeof(EditNickName))
            {
                UIManager.OnClosedView -= OnClosedView;
                RefreshUserName();
            }
        }
    }
}
