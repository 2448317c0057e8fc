/*
 * Base for runner pickups. A trigger contact decides whether the object counts as collected, and
 * Collect marks it once and reports it to Runner.Instance. Subclasses extend Collect with their
 * own rewards, and they read Value and the collect effect that are set in the inspector.
 */
using Framework;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
    public abstract class Collectable : RunnerGPI
    {
        [SerializeField] private int value;
        [SerializeField] private Framework.FX.FXDefinition collectFX;
        [SerializeField] private bool canBeCollectedByAbility = true;


        public bool CanOnlyUseAbilityToCollect;

        protected bool isCollected = false;

        #region Properties
        public bool CanBeCollectedByAbility { get { return canBeCollectedByAbility; } }
        protected int Value { get { return value; } }
        #endregion

        #region Methods
        public virtual void Collect()
        {
            if (isCollected) return;

            isCollected = true;

            Runner.Instance.Collect(this);
        }
        
        protected virtual void OnTriggerEnter(Collider other)
        {
            if(other.GetComponent<Boss>() != null)
            {
                return;
            }

            // Boss bodies and boss missiles never collect. Any other missile collects unless
            // CanOnlyUseAbilityToCollect is true and canBeCollectedByAbility is false.
            Missile m = other.gameObject.GetComponent<Missile>();
            bool isMissile = m != null;

            if (isMissile)
            {
                if (m is BossMissile)
                {
                    return;
                }

                if(!CanOnlyUseAbilityToCollect || canBeCollectedByAbility)
                {
                    Collect();
                }
            }

            // The runner itself collects only when CanOnlyUseAbilityToCollect is false, so with
            // that flag set only missiles can take the pickup.
            bool isRunner = other.gameObject == Runner.Instance.gameObject;
            if (isRunner && !CanOnlyUseAbilityToCollect)
            {
                Collect();
            }
        }

        protected virtual void PlayCollectFX()
        {
            if (collectFX == null)
                return;

            // The effect is spawned on the runner, not on the pickup.
            if (Runner.Instance != null)
                collectFX.Spawn(Runner.Instance.gameObject);
        }        
        #endregion
    }


}
