/*
 * Screen for the daily free tryout and, while the superhero event is active, a second superhero
 * tryout. Init builds a TryoutViewInfo for each from UserManager and hands it to its panel; Start
 * writes the event title and description, shows the second panel only during the event and
 * subscribes the back button to CloseView. The static Instance points at the last screen to run
 * Awake.
 */
using Framework;
using Framework.Localization;
using Framework.UI;
using Framework.Core;
using TMPro;
using UnityEngine;


namespace IXSARIA
{
    public class DailyTryoutScreen : View
    {
        [SerializeField] DailyTryoutPanel tryoutPanel;
        [SerializeField] DailyTryoutPanel superHeroTryoutPanel;
        [SerializeField] TextID superHeroEventTitleId;
        [SerializeField] TextID superHeroEventDescId;
        [SerializeField] TextMeshProUGUI description;

        static DailyTryoutScreen instance;
        public static DailyTryoutScreen Instance { get { return instance; } }
        public void Awake()
        {
            instance = this;
        }

        public override void Start()
        {
            base.Start();

            description.text = string.Empty;
            if (Framework.Manager<DataManager>.Instance.superHeroEvent.isEventActive)
            {
                // Title and description are joined on two lines; outside the event the text stays
                // empty.
                description.text = superHeroEventTitleId + "\n" + superHeroEventDescId;
            }

            superHeroTryoutPanel.gameObject.SetActive(Framework.Manager<DataManager>.Instance.superHeroEvent.isEventActive);
            IXSARIA.GameManager.Instance.AndroidBackButtonPressed += CloseView;
        }

        public override void Destroy()
        {
            IXSARIA.GameManager.Instance.AndroidBackButtonPressed -= CloseView;
            base.Destroy();
        }

        public override void Init(IViewInfo vInfo)
        {
            base.Init(vInfo);

            var dailyTryout = new TryoutViewInfo();
            dailyTryout.tryout = Framework.Manager<UserManager>.Instance.FreeTryoutUnlockable;
            tryoutPanel.SetData(dailyTryout);

            if (Framework.Manager<DataManager>.Instance.superHeroEvent.isEventActive)
            {
                var superHeroTryout = new TryoutViewInfo();
                superHeroTryout.tryout = Framework.Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable;
                superHeroTryoutPanel.SetData(superHeroTryout);
            }
        }

        public void CloseView()
        {
            // Unsubscribing before the close keeps further back presses from closing it again;
            // Destroy removes the handler too.
            IXSARIA.GameManager.Instance.AndroidBackButtonPressed -= CloseView;
            UIManager.CloseView(this);
        }
    }
}
