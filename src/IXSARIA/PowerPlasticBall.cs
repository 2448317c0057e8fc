/*
 * Power that on Use plays the roll-in state, puts the runner in free mode with magnet and
 * indestructible set, and applies this power's camera override. Deactivate plays the roll-out
 * state, clears those three flags and restores the main camera. If an end missile prefab is set,
 * it then spawns that missile at the runner's grid position. Nothing is undone if the runner, hero
 * or costume is gone.
 */
using UnityEngine;
using GridBasedRunner;
using Framework;
using Framework.Camera;
using Framework.Audio;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "PowerPlasticBall", menuName = "Skill/Power/Stargirl/StargirlFlight", order = 0)]
    public class PowerPlasticball : GridBasedRunner.Power
    {
        
        public Framework.Camera.CameraOverrider CameraOverrider;

        public Framework.Core.GameObjectRef MissileEndRef;
        private Missile MissileEndInstance;

        public override void Deactivate()
        {
            base.Deactivate();
            
            if (Runner.Instance == null)
                return;

            if (Runner.Instance.CurrentHero == null)
                return;

            if (Runner.Instance.CurrentHero.CurrentCostume == null)
                return;

            Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Roll_out");

            Runner.Instance.IsFreeModeOn = false;
            Runner.Instance.isMagnet = false;
            Runner.Instance.isIndestructable = false;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();

            // Returning here skips only the end missile, because the flags and camera are already
            // restored.
            if (MissileEndRef.Object == null)
                return;


            GameObject Clone = (GameObject)Instantiate(MissileEndRef.Object);
            // The field holds only the latest end missile; each Deactivate overwrites it.
            MissileEndInstance = Clone.GetComponent<Missile>();

            MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
            // Adds to the prefab's own height, so a prefab height of 1 with an offset of 2 gives
            // 3.
            MissileEndInstance.Height += RunnerGameManager.Runner.HeightOffset;
            MissileEndInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;

            MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
        }


        public override void Use()
        {
            base.Use();
            AudioManager.Play(AudioTag.SFX_PLASTICMAN_POWER_1_IN);
            Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Roll_in");

            Runner.Instance.IsFreeModeOn = true;
            Runner.Instance.isMagnet = true;
            Runner.Instance.isIndestructable = true;
            CameraOverrider.SetCameraOverride();
        }
    }
}
