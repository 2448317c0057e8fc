/*
 * Collectable that applies a random booster to the runner when picked up, unless the hero's power
 * is active. It then destroys itself and spawns that booster's own effect from the vfx map,
 * parented to the runner.
 */
using System;
using Framework;
using Framework.Audio;
using Framework.Core;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using Random = UnityEngine.Random;

namespace IXSARIA
{
    public class BoosterCollectible : Collectable
    {
        [Serializable]
        public class SkinnedDictionary : UDictionary<BoostersType, GameObject>
        {
        }

        [SerializeField]
        private SkinnedDictionary vfx = new SkinnedDictionary();

        public override void Collect()
        {
            if (isCollected)
                return;

            // While the hero's power is active the pickup is ignored and stays in the scene.
            if (Runner.Instance.CurrentHero.HasPowerActive)
                return;

            AudioManager.Play(AudioTag.SFX_PICK_BOOSTER_BOX);

            //Randomize booster
            var boosterList = Enum.GetValues(typeof(BoostersType));
            int index = Random.Range(0, boosterList.Length);
            var boosterType = (BoostersType)boosterList.GetValue(index);

            switch (boosterType)
            {
                case BoostersType.SHIELD:
                    Runner.Instance.HaveShield = true;
                    break;

                case BoostersType.DOUBLE_JUMP:
                    Runner.Instance.CanDblJump = true;
                    break;

                // REVIVES is not granted: Collect runs again and draws a new type, and the return
                // keeps this call from playing effects or destroying the object a second time.
                case BoostersType.REVIVES:
                    Collect();
                    return;

                case BoostersType.LEAGUE_FURY:
                    if (!Runner.Instance.CurrentHero.HasPowerActive)
                    {
                        Runner.Instance.CurrentHero.UseLeagueFury();
                    }
                    break;
            }

            PlayCollectFX();
            Destroy(gameObject);

            // Runs after Destroy is requested; Unity destroys objects at the end of the frame, so
            // transform.position is still readable here.
            SpawnFX(boosterType);
        }

        private void SpawnFX(BoostersType booster)
        {
            GameObject ob;
            vfx.TryGetValue(booster, out ob);

            // Booster types with no entry in vfx spawn nothing.
            if (ob == null)
                return;

            var boosFX = Instantiate(ob, transform.position, Quaternion.identity) as GameObject;

            if (Runner.Instance != null)
            {
                boosFX.transform.parent = Runner.Instance.transform;
            }
        }
    }

}
