/*
 * Drives one side's hero portrait button in the run HUD. RefreshStatus shows the alive or dead
 * portrait, rim and animation, and a press raises OnHeroSwitch with this button's side when play
 * allows it. Assigning a different hero to DisplayedHero refreshes the visuals.
 */
using Framework.Core;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class HeroButton : MonoBehaviour
    {
        #region Inspector Attributes

        [SerializeField] private GameObject aliveRim;
        [SerializeField] private Animator buttonAnimator;
        [SerializeField] private GameObject deadRim;
        [SerializeField] private Hero displayedHero;
        [SerializeField] private RawImage heroPortrait;
        [SerializeField] private bool isFtueButton;
        [SerializeField] private GameObject shieldObject;
        [SerializeField] private ESide side;

        #endregion

        /// <summary>
        /// A switch is allowed only while a runner instance exists and is running.
        /// </summary>
        private bool canSwitchHero => GridBasedRunner.Runner.Instance != null && GridBasedRunner.Runner.Instance.IsRunning;
        

        #region published methods

        public void OnButtonPressed()
        {
            if (!displayedHero.IsAlive || GameManager.Instance.IsPaused) return;

            IngameHudScreen hud = Framework.UI.UIManager.GetInstance<IngameHudScreen>();
            if (hud.IsActive && hud.CanPause)
            {
                // Tutorial buttons skip the running check, but they still need a live hero, an
                // unpaused game and an active HUD that can pause.
                if (canSwitchHero || isFtueButton)
                    OnHeroSwitch?.Invoke(side, isFromButton: true);
            }
        }

        public void RefreshStatus()
        {
            bool isAlive = displayedHero.IsAlive;
            heroPortrait.texture = (Texture2D)(isAlive ? displayedHero.HudIconAlive : displayedHero.HudIconDead);
            buttonAnimator.SetTrigger(isAlive ? "Alive" : "Dead");
            aliveRim.SetActive(isAlive);
            deadRim.SetActive(!isAlive);
        }

        #endregion

        #region Events / Delegates

        public delegate void PressedButtonHandler(ESide value, bool isFromButton);

        public event PressedButtonHandler OnHeroSwitch;

        #endregion

        #region Properties

        public Hero DisplayedHero
        {
            get => displayedHero;

            set
            {
                // Skips the refresh when the same hero is assigned again, so the animator trigger
                // is not fired a second time.
                if (displayedHero != value)
                {
                    displayedHero = value;
                    RefreshStatus();
                }
            }
        }

        /// <summary>
        /// Write-only; the tutorial HUD sets it so that presses go through without a running
        /// runner.
        /// </summary>
        public bool IsFtueButton
        {
            set => isFtueButton = value;
        }

        #endregion
    }
}
