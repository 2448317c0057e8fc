/*
 * Shows up to two challenge panels, filled in order from the challenge manager's active list right
 * after it reloads challenges. Entry 0 fills the daily panel and entry 1 fills the weekly panel. A
 * panel with no challenge behind it is hidden. If the first entry is missing or null, both panels
 * are hidden, even when a second entry exists. The constructor stores the screen in a static
 * instance, and OnDestroy clears it.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Localization;
    using Framework.UI;
    using Framework.Web;


    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public class ChallengesScreen : View
    {
        private static ChallengesScreen instance;
        public static ChallengesScreen Instance
        {
            get
            {
                return instance;
            }
        }

        public ChallengeVisual daily;
        public ChallengeVisual weekly;

        public ChallengesScreen()
        {
            instance = this;
        }

        public void Awake()
        {
            // The challenges load before the list is read, so the panels show the freshly loaded
            // data.
            Manager<ChallengeManager>.Instance.LoadChallenges();
            

            if (Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count > 0 &&   Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] != null)
            {
                daily.InitPanel(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0]);

                // This check is nested, so the weekly panel is considered only when a daily
                // challenge exists.
                if(Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count>1 && Manager<ChallengeManager>.Instance.CurrentActiveChallenges[1] != null)
                {
                    weekly.InitPanel(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[1]);
                }
                else
                {
                    weekly.gameObject.SetActive(false);
                }
            }
            else
            {
                daily.gameObject.SetActive(false);
                weekly.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
            base.Start();
        }

        public override void OnDestroy()
        {
            instance = null;

            base.OnDestroy();
        }
    }

}
