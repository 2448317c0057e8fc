/*
 * Specializes the in-game HUD for the tutorial run: it enables the power button and league fury
 * HUD only once the common run tutorial is completed, and shows instruction and confirmation
 * panels for tutorial actions. ShowActionInfo stops the mission timer, blocks the back button,
 * prepares the control the player must use and subscribes a handler. Those handlers, UsePower and
 * HeroChanged raise OnActionCompleted, and HideActionInfo restarts the timer and unblocks the back
 * button.
 */
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudScreen : IngameHudScreen
    {
        public static bool ftueShown;

        [SerializeField] private UButton heroPowerButton;
        [SerializeField] private GameObject changeHeroHud;
        [SerializeField] private HeroButton ftueLeftHeroButton;
        [SerializeField] private HeroButton ftueRightHeroButton;
        [SerializeField] private GameObject leagueFuryHud;
        [SerializeField] private GameObject pauseHud;
        [SerializeField] private LeagueFuryButton ftueLeagueFuryBtn;
        [SerializeField] private Texture bossFightIcon;
        [SerializeField] private Texture swapIcon;
        [SerializeField] private Texture flyIcon;

        [SerializeField] private FtueHudActionInfo infoPanel;
        [SerializeField] private FtueHudActionDone actionDonePanel;

        public override void Start()
        {
            base.Start();

            powerProgressBar.gameObject.SetActive(true);
            // Power stays disabled until the common run tutorial is completed; ShowActionInfo
            // enables it for the power and fly steps.
            heroPowerButton.interactable = Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common);
            changeHeroHud.SetActive(true);
            leagueFuryHud.SetActive(Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common));
            pauseHud.SetActive(true);

            tapToContinueWrapper.ToggleTapToContinue(false);
        }

        /// <summary>
        /// Does not call the base method: it only sets full HUD opacity and the active flag, and it
        /// refreshes the fury button when the common tutorial is done but the equip-fury tutorial
        /// hasn't been shown.
        /// </summary>
        public override void SetForNormalGamePlay()
        {
            hudAlphaToReach = 1f;
            isActive = true;
            if(!Manager<FtueManager>.Instance.IsEquipFuryTutoShowed
               && Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common))
            {
                leagueFuryButton.RefreshStatus(true);
            }
        }

        protected override void OnIntroCompleted()
        {
            Manager<FtueManager>.Instance.blockBackButton = false;
            base.OnIntroCompleted();
        }

        public void ShowBossFightInfo()
        {
            string title = LocalizationManager.GetText("FTUE", "Boss_Title");
            string desc = LocalizationManager.GetText("FTUE", "Boss_Target");
            ShowActionInfo(EFtueActionType.BOSS, title, desc, bossFightIcon);
        }

        /// <summary>
        /// True while at least one of the two displayed heroes is alive, so a swap target exists.
        /// </summary>
        public bool CanSwapHero => leftHeroButton.DisplayedHero.IsAlive || rightHeroButton.DisplayedHero.IsAlive;

        /// <summary>
        /// Pairs with HideActionInfo: the timer stays stopped and the back button stays blocked
        /// until that call.
        /// </summary>
        public void ShowActionInfo(EFtueActionType actionType, string title, string desc, Texture icon)
        {
            missionTimer.StopTimer();
            Manager<FtueManager>.Instance.blockBackButton = true;

            switch (actionType)
            {
                case EFtueActionType.POWER:
                case EFtueActionType.FLY:
                    // Raises the power only when it is below the maximum, so the player can use it
                    // right away.
                    if (GameManager.Instance.CurrentPower < GameManager.Instance.MaxPower)
                    {
                        GameManager.Instance.CurrentPower = GameManager.Instance.MaxPower;
                    }
                    heroPowerButton.interactable = true;
					break;
                // Uses the left tutorial button when its hero is alive, otherwise the right one;
                // the right case switches to the FLY_SWAP_RIGHT hand animation.
                case EFtueActionType.SWAP:
                    if (leftHeroButton.DisplayedHero.IsAlive)
                    {
                        ftueLeftHeroButton.IsFtueButton = true;
                        ftueLeftHeroButton.DisplayedHero = leftHeroButton.DisplayedHero;
                        ftueLeftHeroButton.OnHeroSwitch += HeroChanged;
                    }
                    else
                    {
                        ftueRightHeroButton.IsFtueButton = true;
                        ftueRightHeroButton.DisplayedHero = rightHeroButton.DisplayedHero;
                        ftueRightHeroButton.OnHeroSwitch += HeroChanged;
                        actionType = EFtueActionType.FLY_SWAP_RIGHT;
                    }
                    break;
                case EFtueActionType.FURY:
                    ftueLeagueFuryBtn.OnLeagueFury += OnLeagueFury;
                    break;
                // The fly-swap steps subscribe FlyHeroChanged, which goes straight on to the FLY
                // instruction after the swap.
                case EFtueActionType.FLY_SWAP_LEFT:
                    ftueLeftHeroButton.IsFtueButton = true;
                    ftueLeftHeroButton.DisplayedHero = leftHeroButton.DisplayedHero;
                    ftueLeftHeroButton.OnHeroSwitch += FlyHeroChanged;
                    break;
                case EFtueActionType.FLY_SWAP_RIGHT:
                    ftueRightHeroButton.IsFtueButton = true;
                    ftueRightHeroButton.DisplayedHero = rightHeroButton.DisplayedHero;
                    ftueRightHeroButton.OnHeroSwitch += FlyHeroChanged;
                    break;
            }
            // Passes the possibly rewritten actionType, so a SWAP step with a dead left hero shows
            // the right-side hand animation.
            infoPanel.Show(actionType, title, desc, icon);
        }

        public void HideActionInfo()
        {
            missionTimer.StartTimer();
            Manager<FtueManager>.Instance.blockBackButton = false;
            infoPanel.Hide();
        }

        /// <summary>
        /// Raises both the POWER and the FLY completion on every power use, before the base
        /// handling runs.
        /// </summary>
        public override void UsePower()
        {
            OnActionCompleted?.Invoke(EFtueActionType.POWER);
            OnActionCompleted?.Invoke(EFtueActionType.FLY);
            base.UsePower();
        }

        /// <summary>
        /// Completes a fly-swap step by calling the base hero change directly, skipping this
        /// class's override so that no SWAP completion is raised, and then replaces the panel with
        /// the FLY instruction.
        /// </summary>
        void FlyHeroChanged(ESide side, bool isFromButton)
        {
            base.HeroChanged(side, isFromButton);
            HideActionInfo();

            string title = LocalizationManager.GetText("FTUE", "Hoops_Title");
            string desc = LocalizationManager.GetText("FTUE", "Hoops_Fly");
            ShowActionInfo(EFtueActionType.FLY, title, desc, flyIcon);
        }

        /// <summary>
        /// Only swaps coming from a button mark the swap as used in the mission, but the SWAP
        /// completion is raised for every hero change.
        /// </summary>
        protected override void HeroChanged(ESide side, bool isFromButton)
        {
            if (isFromButton)
                Manager<FtueManager>.Instance.IsSwapUsedInMission = true;
            OnActionCompleted?.Invoke(EFtueActionType.SWAP);
            base.HeroChanged(side, isFromButton);
        }

        public void ShowActionDone(string desc, Texture icon)
        {
            actionDonePanel.Show(desc, icon);
        }
		
		private void OnLeagueFury()
        {
            // Unsubscribes first, so a later fury does not run this handler again.
            ftueLeagueFuryBtn.OnLeagueFury -= OnLeagueFury;
            Manager<FtueManager>.Instance.IsFuryUsedInMission = true;
            OnActionCompleted?.Invoke(EFtueActionType.FURY);
            leagueFuryHud.SetActive(false);
        }

        /// <summary>
        /// Runs when the boss target is clicked: it closes the boss instruction, which restarts the
        /// timer, and then shows the done panel.
        /// </summary>
        public void OnBossFightTargetClicked()
        {
            HideActionInfo();
            string desc = LocalizationManager.GetText("FTUE", "Boss_Done");
            ShowActionDone(desc, bossFightIcon);
        }

        #region Events
        /// <summary>
        /// Raised with the action type the player has just completed; each raise is null-checked,
        /// so the event may have no subscribers.
        /// </summary>
        public event FtueActionEventHandler OnActionCompleted;
        public delegate void FtueActionEventHandler(EFtueActionType actionType);

        #endregion
    }
}
