using System;
using Framework;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    /// <summary>
    /// The HUD button of the league fury. It fills with the hero power uses the user has stored
    /// and is ready once they reach the fury's NbPowerNeeded; pressing it sets the current hero's
    /// fury off. OnLeagueFury is raised then, OnLeagueFuryOver when that fury has ended.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LeagueFuryButton : MonoBehaviour
    {
        public Action OnLeagueFury;
        public Action OnLeagueFuryOver;

        [SerializeField] private Image chargeFill;

        private Button button;
        private bool forceReady;
        private Power furyInUse;

        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(LeagueFuryPressed);
        }

        /// <summary>
        /// With forceReady the button is ready whatever the charge, until it is pressed.
        /// </summary>
        public void RefreshStatus(bool forceReady = false)
        {
            this.forceReady = forceReady;
            Refresh();
        }

        private void Update()
        {
            if (furyInUse != null && !furyInUse.IsInUse)
            {
                furyInUse = null;
                if (OnLeagueFuryOver != null)
                {
                    OnLeagueFuryOver();
                }
            }
            Refresh();
        }

        private void Refresh()
        {
            float charge = Charge();
            chargeFill.fillAmount = charge;
            button.interactable = furyInUse == null && (forceReady || charge >= 1f);
        }

        /// <summary>
        /// Share of the charge the current hero's fury needs, 0..1.
        /// </summary>
        private float Charge()
        {
            if (Runner.Instance == null || Runner.Instance.CurrentHero == null)
            {
                return 0f;
            }
            LeagueFuryPower fury = Runner.Instance.CurrentHero.leagueFuryPower as LeagueFuryPower;
            if (fury == null)
            {
                return 0f;
            }
            if (fury.NbPowerNeeded <= 0)
            {
                return 1f;
            }
            return Mathf.Clamp01((float)Manager<UserManager>.Instance.LeagueFuryCharge / fury.NbPowerNeeded);
        }

        private void LeagueFuryPressed()
        {
            Hero hero = Runner.Instance.CurrentHero;
            hero.UseLeagueFury();
            furyInUse = hero.leagueFuryPower;
            forceReady = false;
            if (OnLeagueFury != null)
            {
                OnLeagueFury();
            }
            Refresh();
        }
    }
}
