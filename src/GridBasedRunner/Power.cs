/*
 * Base class for runner powers that unlock by level or by a temporary unlock held in the user
 * manager. Use registers the power with the runner, subscribes Deactivate to the runner's
 * force-stop event, raises the static hero-power event when flagged, and starts the use sound.
 * Deactivate stops that sound, plays the power-done sound and removes the handler, so each Use
 * should be paired with one Deactivate.
 */
using UnityEngine;
using Framework;
using IXSARIA;
using Framework.Audio;

namespace GridBasedRunner
{
    public abstract class Power : Skill, iUnlockable
    {
        [SerializeField]
        private bool isHeroPower;

        [SerializeField]
        private AudioTag
        audioToPlayOnUse;


        public bool isTemporarlyUnlocked { get { return Manager<UserManager>.Instance.isTemporarlyUnlocked(this); } }

        public static event GenericEventHandler OnHeroPowerUsed;

        /// <summary>
        /// isLocked accessor override with temporarly unlocked concept
        /// </summary>
        public bool IsLocked { get {
                // A temporary unlock wins over the level check; otherwise a power needing level 5
                // is locked at level 4 and unlocked at level 5.
                if (isTemporarlyUnlocked) return false;
                else return RequiredLevel > Manager<UserManager>.Instance.CurrentLevel;
            }
        }
        
        public override void Use()
        {
            base.Use();
            Runner.Instance.UsePower(this);
            Runner.Instance.OnForceStopPowers += Deactivate;

            if (isHeroPower && OnHeroPowerUsed != null)
            {
                OnHeroPowerUsed();
            }

            AudioManager.Play(
                audioToPlayOnUse);
        }


        public override void Deactivate()
        {
            base.Deactivate();
            AudioManager.Stop(
               audioToPlayOnUse);

            AudioManager.Play(
                AudioTag.SFX_HERO_POWER_DONE);

            Runner.Instance.OnForceStopPowers -= Deactivate;
        }
    }

}
