/*
 * Coin pickup. Each collection adds Value times the game's token multiplier to the mission's
 * tokens and plays a big or default coin sound and runner effect.
 */
using GridBasedRunner;
using UnityEngine;
using Framework.FX;
using Framework.Audio;
using Framework;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class Token : Collectable
    {
        public bool IsBigToken;

        protected virtual void PlayFxOnRunner() { }

        protected override void PlayCollectFX()
        {
            base.PlayCollectFX();

            AudioManager.Play(IsBigToken ? AudioTag.SFX_PICK_UP_COIN_BIG : AudioTag.SFX_PICK_UP_COIN_DEFAULT);

            // A big token with no big-token effect assigned falls back to the default token
            // effect.
            if (IsBigToken && Manager<Framework.Core.FXManager>.Instance.playerBigTokenCollectFX != null)
                Manager<Framework.Core.FXManager>.Instance.playerBigTokenCollectFX.Spawn(Runner.Instance.gameObject);
            else if (Manager<Framework.Core.FXManager>.Instance.playerTokenCollectFX != null)
                Manager<Framework.Core.FXManager>.Instance.playerTokenCollectFX.Spawn(Runner.Instance.gameObject);
        }

        public override void Collect()
        {
            if (isCollected)
                return;

            base.Collect();
            PlayCollectFX();

            // Example: Value 5 with a multiplier of 2 adds 10 tokens.
            var valueToAdd = Value * GameManager.Instance.TokenMultiplierValue;

            GameManager.Instance.CurrentMission.Tokens += valueToAdd;
            Destroy();
        }

        protected override void OnTriggerEnter(Collider other)
        {
            var runner = other.gameObject.GetComponent<Runner>();

            // Only objects carrying a Runner component pass on to the base filtering.
            if (runner != null)
            {
                base.OnTriggerEnter(other);
            }
        }

    }
}
