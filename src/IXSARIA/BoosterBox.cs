/*
 * Runner pickup that grants a random booster. The trigger accepts only the runner's own object and
 * spawns the collect effect on it. Collect then draws one booster type uniformly from every
 * BoostersType value and applies it.
 */
using System;
using Framework;
using Framework.Audio;
using Framework.FX;
using GridBasedRunner;
using UnityEngine;
using Random = UnityEngine.Random;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class BoosterBox : RunnerGPI
    {
        [SerializeField] private FXDefinition collectFX = null;
        [SerializeField] private Animator boxAnimator;

        /// <summary>
        /// Set on the first collection so later trigger events grant nothing more.
        /// </summary>
        private bool isCollected;

        void Start()
        {
            Destroy(gameObject);
        }

        protected void Collect()
        {
            if (isCollected)
                return;

            isCollected = true;

            //Randomize booster
            var boosterList = Enum.GetValues(typeof(BoostersType));
            // Integer Random.Range excludes its max, so every enum value has an equal chance.
            var index = Random.Range(0, boosterList.Length);
            var boosterType = (BoostersType)boosterList.GetValue(index);
            switch (boosterType)
            {
                case BoostersType.SHIELD:
                    // A shield is granted, and the HUD shield shown, only when the runner has
                    // none; a second shield is dropped.
                    if (!Runner.Instance.HaveShield)
                    {
                        Runner.Instance.HaveShield = true;
                        var hudScreen = Framework.UI.UIManager.GetInstance<IngameHudScreen>();
                        hudScreen.ActivateShield(true);
                    }
                    break;

                case BoostersType.DOUBLE_JUMP:
                    Runner.Instance.CanDblJump = true;
                    break;

                // Revives and league fury are not applied now but are stored through
                // GameManager.AddBooster.
                case BoostersType.REVIVES:
                    GameManager.Instance.AddBooster(boosterType);
                    break;

                case BoostersType.LEAGUE_FURY:
                    GameManager.Instance.AddBooster(boosterType);
                    break;
            }

            Destroy();
        }

        protected void OnTriggerEnter(Collider other)
        {
            if (Runner.Instance == null)
                return;

            if (isCollected)
                return;

            if (other.gameObject != Runner.Instance.gameObject)
                return;

            if (collectFX != null)
            {
                collectFX.Spawn(Runner.Instance.gameObject);
            }

            Collect();
        }
    }

}
