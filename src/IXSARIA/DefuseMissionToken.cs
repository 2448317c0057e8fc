/*
 * Mission token that counts only when the runner is sliding or in free mode. Touching it otherwise
 * makes it explode, trips the runner and removes the token without counting it. Nothing happens
 * once the HUD reports a time out.
 */
using GridBasedRunner;
using UnityEngine;
using Framework;
using Framework.FX;
using Framework.Audio;
using Framework.UI;

namespace IXSARIA
{
    public class DefuseMissionToken : MissionToken
    {
        public FXDefinition ExploseFx;
        public AudioTag audioToPlayOnHit;
        public override void Collect()
        {
            var hudScreen = UIManager.GetInstance<IngameHudScreen>();

            if (hudScreen.IsTimeOut == false)
            {
                if (Runner.Instance.IsSlidding || Runner.Instance.IsFreeModeOn == true)
                {
                    AudioManager.Play(audioToPlayOnCollect);
                    // Goes through MissionToken.Collect, which adds Value to the mission's
                    // collected amount.
                    base.Collect();
                }
                else
                {
                    if (ExploseFx != null)
                    {
                        ExploseFx.Spawn(gameObject);
                    }

                    Runner.Instance.Hit(this, BlockingType.Trip, true);
                    AudioManager.Play(audioToPlayOnHit);
                    Manager<Framework.Core.FXManager>.Instance.DestroyGPI.Spawn(gameObject, 4);
                    Destroy(gameObject);
                }
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            var hudScreen = UIManager.GetInstance<IngameHudScreen>();

            if (hudScreen.IsTimeOut == false)
            {
                // Only objects carrying a Runner component reach the base checks.
                if(other.gameObject.GetComponent<Runner>() == null) //Will not collide with boss or any runner entity
                {
                    return;
                }

                base.OnTriggerEnter(other);
            }
        }
    }
}
