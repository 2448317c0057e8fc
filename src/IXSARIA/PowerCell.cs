/*
 * Pickup that charges the current hero's power unless a power is already active; the cell is
 * consumed even when it gives no charge.
 */
using GridBasedRunner;
using UnityEngine;
using Framework.FX;
using Framework.Audio;
using Framework;
using IXSARIA;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class PowerCell : Collectable
    {
        [SerializeField, Range(0, 1)]
        float inPowerValueRatio = 0.5f;

        public override void Collect()
        {
            if (isCollected)
                return;

            base.Collect();

            AudioManager.Play(AudioTag.SFX_PICK_POWER_CELL);

            PlayCollectFX();

            var power = Runner.Instance.CurrentHero.CurrentPower;
            if (power != null && !Runner.Instance.CurrentHero.HasPowerActive)
            {
                // While the power is in use, the charge is scaled by inPowerValueRatio and
                // truncated: Value 10 at 0.5 gives 5, and Value 3 at 0.25 gives 0.
                int powerValue = (int)(power.IsInUse ? Value * inPowerValueRatio : Value);

                // GameManager.CurrentPower grows only when the power is idle; the cooldown fills
                // in both cases.
                if (!power.IsInUse)
                {
                    GameManager.Instance.CurrentPower += powerValue;
                }

                power.FillCooldown(powerValue);

                if (Manager<Framework.Core.FXManager>.Instance.playerPowerCellCollectFX != null)
                    Manager<Framework.Core.FXManager>.Instance.playerPowerCellCollectFX.Spawn(Runner.Instance.gameObject);
            }

            Destroy();
        }

    }


}
