/*
 * Runs a timed speed power. Use fixes the runner's speed, makes it invincible, overrides the
 * camera, spawns a tornado object and speed-line effects, and hooks an effect onto each potential
 * hit. While active, Update copies the runner's whole speed state onto the current boss missile so
 * it keeps pace. Deactivate reverses the runner changes, restoring oriTargetSpeed and the main
 * camera override, and if MissileEndRef has a prefab it launches a closing missile from the
 * runner's current grid position.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "PowerFlashTornado", menuName = "Skill/Power/Flash/PowerFlashTornado", order = 0)]
    public class PowerFlashTornado : Power
    {
        public float Speed;
        public CameraOverrider CameraOverrider;
        public GameObjectRef FxPassObstacleRef;
        public GameObjectRef FxSpeedLinesRef;
        public bool isFreeMode;
        public GameObjectRef MissileEndRef;
        private Missile MissileEndInstance;
        private GameObject FxGoInstance;
        private GameObject FxSpeedLinesInstance;
        public GameObjectRef tornadoPrefabRef;
        FreeMissile missileInstance;

        public override void Use()
        {
            base.Use();

            // Free mode stuff
            if(isFreeMode)
                Runner.Instance.IsFreeModeOn = true;
            
            // Setting both Target and Value makes the change immediate instead of easing toward
            // the new speed.
            Runner.Instance.Speed.Target = Speed;
            Runner.Instance.Speed.Value = Speed;
            CameraOverrider.SetCameraOverride();
            Runner.Instance.IsInvincible = true;
            // Paired with the removal in Deactivate; FxObstacle runs each time the runner raises
            // OnCouldGetHit during the power.
            Runner.Instance.OnCouldGetHit += FxObstacle;
            GameObject missile = GameObject.Instantiate(tornadoPrefabRef.Object) as GameObject;
            missileInstance = missile.GetComponent<FreeMissile>();
            FxSpeedLinesInstance = FxUtility.SpawnOnTransform(FxSpeedLinesRef.Object, Runner.Instance.transform, true);
        }

        public override void Update()
        {
            base.Update();
            if(GameManager.Instance.CurrentBoss != null)
            {
                // Target, value, damping and velocity are all copied, so the boss missile follows
                // the same speed curve and not just the same goal.
                GameManager.Instance.CurrentBoss.Missile.speed.Target = Runner.Instance.Speed.Target;
                GameManager.Instance.CurrentBoss.Missile.speed.Value = Runner.Instance.Speed.Value;
                GameManager.Instance.CurrentBoss.Missile.speed.Damping = Runner.Instance.Speed.Damping;
                GameManager.Instance.CurrentBoss.Missile.speed.Velocity = Runner.Instance.Speed.Velocity;
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // Free mode stuff
            if(isFreeMode)
                Runner.Instance.IsFreeModeOn = false;
            
            // The runner's speed is likewise restored immediately, both goal and current value.
            Runner.Instance.Speed.Target = Runner.Instance.oriTargetSpeed;
            Runner.Instance.Speed.Value = Runner.Instance.oriTargetSpeed;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            Runner.Instance.IsInvincible = false;
            Runner.Instance.OnCouldGetHit -= FxObstacle;
            if(FxSpeedLinesInstance != null)
                GameObject.Destroy(FxSpeedLinesInstance);
            if(FxGoInstance != null)
                GameObject.Destroy(FxGoInstance);
            missileInstance = null;

            // Without an end prefab the power stops after cleanup and no closing missile is
            // spawned.
            if(MissileEndRef.Object == null)
                return;
            GameObject go = GameObject.Instantiate(MissileEndRef.Object);
            this.MissileEndInstance = go.GetComponent<Missile>();
            this.MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            this.MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
            // The offset is added to the height the prefab already defines.
            this.MissileEndInstance.Height += RunnerGameManager.Runner.HeightOffset;
            this.MissileEndInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;

            // Free mode stuff
            this.MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
        }

        /// <summary>
        /// Does nothing when no pass-obstacle effect is assigned; otherwise the effect is attached
        /// to the runner and kept in FxGoInstance for Deactivate to destroy.
        /// </summary>
        private void FxObstacle()
        {
            if(FxPassObstacleRef.Object == null)
                return;
            FxGoInstance = FxUtility.SpawnOnTransform(FxPassObstacleRef.Object, Runner.Instance.transform, true);
        }
    }
}
