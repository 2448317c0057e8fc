/*
 * Unlockable skill asset: it plays its configured sound when used and reports its lock state from
 * the user manager.
 */
namespace GridBasedRunner
{
    using Framework;
    using Framework.Audio;
    using IXSARIA;
    using System;
    using UnityEngine;

    [CreateAssetMenu]
    public class Ability : Skill, GridBasedRunner.iUnlockable
    {
        public AudioTag audioToPlayOnUse;

        public bool isTemporarlyUnlocked { get { return Manager<UserManager>.Instance.isTemporarlyUnlocked(this); } }

        public bool IsLocked
        {
            // A temporary unlock wins; otherwise the ability is locked unless its Id is in the
            // user's unlocked list.
            get
            {
                if (isTemporarlyUnlocked)
                    return false;

                return !Manager<UserManager>.Instance.UnlockedAbilities.Contains(this.Id);
            }
        }

        public Texture2D GetIcon
        {
            get { return this.Icon.Object; }
        }

        public override void Use()
        {
            // The sound plays before the base use runs.
            AudioManager.Play(audioToPlayOnUse, false);
            base.Use();
        }
    }
}
