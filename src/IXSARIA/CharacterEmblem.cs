/*
 * Emblem pickup that records either a hero emblem or a super hero emblem in the user profile,
 * raises the static OnEmblemCollected event and saves the profile. Listeners receive null for a
 * super hero emblem.
 */
using Framework;
using Framework.Audio;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class CharacterEmblem : Collectable
    {
        /// <summary>
        /// Static, so one subscriber list is shared by every emblem.
        /// </summary>
        public static event EmblemCollectedHandler OnEmblemCollected;

        [SerializeField] public Hero emblemHero;
        public bool isSuperHeroEmblem = false;


        public override void Collect()
        {
            if (isCollected) return;
            PlayCollectFX();

            if (isSuperHeroEmblem)
                CollectSuperHeroEmblem();
            else
                CollectHeroEmblem();

            Destroy();
        }

        private void CollectHeroEmblem()
        {
            // With no emblemHero assigned, a normal emblem grants nothing, though the collect
            // effect has already played and Destroy() is still called.
            if (emblemHero != null)
            {
                BlindBagCostumeScreen.heroCollected = emblemHero;

                AudioManager.Play(AudioTag.SFX_PICK_EMBLEM);

                GameManager.Instance.isEmblemCollected = true;
                Manager<UserManager>.Instance.AddEmblem(emblemHero, 1);

                if (OnEmblemCollected != null)
                    OnEmblemCollected(emblemHero);

                Manager<UserManager>.Instance.SaveProfile();
            }
        }

        private void CollectSuperHeroEmblem()
        {
            SuperHeroEventRewardScreen.isEmblemCollected = true;
            AudioManager.Play(AudioTag.SFX_PICK_EMBLEM);

            Manager<UserManager>.Instance.AddSuperHeroEmblem(1);

            // The null hero tells listeners this was a super hero emblem.
            if (OnEmblemCollected != null)
                OnEmblemCollected(null);

            Manager<UserManager>.Instance.SaveProfile();

        }


        public delegate void EmblemCollectedHandler(Hero emblemHeroType);


    }
}
