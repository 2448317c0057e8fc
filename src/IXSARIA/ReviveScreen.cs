using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Offered when the team is wiped: reviving uses one of the player's revive boosters, so it is
    /// open only while the player owns one. Either choice raises its event and closes the screen.
    /// </summary>
    public class ReviveScreen : View
    {
        public event GenericEventHandler OnRevive;
        public event GenericEventHandler OnSkip;

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI revivesOwned;
        [SerializeField] private UButton reviveButton;
        [SerializeField] private UButton skipButton;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            title.text = LocalizationManager.GetText("Revive", "Title");

            int owned = Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.REVIVES);
            revivesOwned.text = owned.ToString();
            reviveButton.interactable = owned > 0;

            reviveButton.onClick.AddListener(Revive);
            skipButton.onClick.AddListener(Skip);
        }

        private void Revive()
        {
            Manager<BoosterInventoryManager>.Instance.RemoveBooster(BoostersType.REVIVES, 1);
            if (OnRevive != null)
            {
                OnRevive();
            }
            UIManager.CloseView(this);
        }

        private void Skip()
        {
            if (OnSkip != null)
            {
                OnSkip();
            }
            UIManager.CloseView(this);
        }
    }
}
