/*
 * Power that on Use, if the runner, hero and costume all exist, spawns a coin pattern at the
 * runner, plays the rocket animator state, turns free and fly mode on and applies this power's
 * camera override. Deactivate makes the same checks, then plays the run cycle, turns both modes
 * off and restores the main camera. If an end missile prefab is set, it also spawns that missile
 * at the runner's grid position.
 */
using Framework;
using Framework.Core;
using UnityEngine;
using GridBasedRunner;
using Framework.Camera;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "RocketJump", menuName = "Skill/Power/GreenArrow/RocketJump", order = 0)]
    public class RocketJump : GridBasedRunner.Power
    {
        public Framework.Core.GameObjectRef CoinMissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public GameObjectRef MissileEndRef;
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

            Runner.Instance.CurrentHero.CurrentCostume.animator.Play("RunCycle");

            Runner.Instance.IsFreeModeOn = false;
            Runner.Instance.FlyModeOff();
            Runner.Instance.MainCameraOverrider.SetCameraOverride();

            // Without an end prefab only the missile is skipped; the modes and camera are already
            // restored.
            if (MissileEndRef.Object == null)
                return;

            GameObject Clone = (GameObject)Instantiate(MissileEndRef.Object);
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
            // If any of the three is missing, only base.Use runs and none of the rocket effects
            // are applied.
            if (Runner.Instance != null && Runner.Instance.CurrentHero != null && Runner.Instance.CurrentHero.CurrentCostume != null)
            {
                AddCoinsPattern();
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Rocket_GreenArrow");
                Runner.Instance.IsFreeModeOn = true;
                Runner.Instance.FlyModeOn();
                CameraOverrider.SetCameraOverride();
            }
        }

        private void AddCoinsPattern()
        {
            GameObject clone;
            Vector3 position = Runner.Instance.transform.position;
            // The coin pattern is spawned once at the runner and not kept, so Deactivate does not
            // remove it.
            clone = Instantiate(CoinMissileRef.Object, position, Quaternion.identity) as GameObject;
        }

        public override void Update()
        {
            base.Update();
        }

    }
}
