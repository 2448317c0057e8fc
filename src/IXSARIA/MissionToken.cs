/*
 * Mission pickup that, while the HUD exists and has not timed out, adds Value to the current
 * mission's collected amount once and plays its effect and sound.
 */
using GridBasedRunner;
using UnityEngine;
using Framework.FX;
using Framework.Audio;
using Framework;
using Framework.Core;
using Framework.UI;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class MissionToken : Collectable
    {
        public AudioTag audioToPlayOnCollect;

        public override void Collect()
        {
            var hudScreen = UIManager.GetInstance<IngameHudScreen>();

            if (hudScreen != null)
            {
                if (!hudScreen.IsTimeOut)
                {

                    // The amount is added before base.Collect sets isCollected, so this check is
                    // what keeps the token from counting twice.
                    if (isCollected == false)
                    {
                        PlayCollectFX();
                        AudioManager.Play(audioToPlayOnCollect);

                        GameManager.Instance.CurrentMission.AmountCollected += Value;
                        Destroy();
                    }

                    base.Collect();
                }
            }
        }

    }

}
