/*
 * Timed speed power. On use, it sets the runner to a fixed speed, applies its camera override,
 * makes the runner invincible, and spawns a companion missile and speed lines; it also spawns an
 * effect each time the runner could be hit. While the power is active, Update copies the runner's
 * speed onto that missile and onto any boss missile. Deactivate reverses the speed, free mode,
 * camera, invincibility and hit handler, destroys the effects, drops the missile reference and may
 * spawn a closing missile.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Camera;
    using Framework.Core;
    using GridBasedRunner;
    using System;
    using System.Resources;
    using UnityEngine;

    [CreateAssetMenu(menuName="Skill/Power/Flash/FlashSpeed", fileName="PowerFlashSpeed", order=0)]
    public class PowerFlashSpeed : Power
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

        public GameObjectRef PrefabMissileRef;
        private Missile missileInstance;

        public override void Use()
        {
            base.Use();

            if (isFreeMode)
            {   
                Runner.Instance.IsFreeModeOn = true;
            }

            // Setting Value as well as Target makes the new speed apply at once instead of only
            // setting the goal.
            Runner.Instance.Speed.Target = this.Speed;
            Runner.Instance.Speed.Value = this.Speed;
            CameraOverrider.SetCameraOverride();
            Runner.Instance.IsInvincible = true;
            // Deactivate removes this same handler, so Use and Deactivate must be paired.
            Runner.Instance.OnCouldGetHit += FxObstacle;

            GameObject missileObject = Instantiate<GameObject>((GameObject)this.PrefabMissileRef.Object);
            missileInstance = missileObject.GetComponent<Missile>();
            missileInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            missileInstance.Coord = RunnerGameManager.Runner.Coord;
            missileInstance.Height += RunnerGameManager.Runner.HeightOffset;
            missileInstance.speed.Target = Runner.Instance.Speed.Target;
            missileInstance.speed.Value = Runner.Instance.Speed.Value;
            missileInstance.speed.Damping = Runner.Instance.Speed.Damping;
            missileInstance.speed.Velocity = Runner.Instance.Speed.Velocity;
            // The missile's timer is set to the power's maximum duration so it can last as long as
            // the power.
            missileInstance.GetComponent<DestroyTimer>().Timer = Duration.maxValue;
            missileInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            this.FxSpeedLinesInstance = FxUtility.SpawnOnTransform(this.FxSpeedLinesRef.Object, Runner.Instance.transform, true);
        }

        public override void Update()
        {
            base.Update();

            if (missileInstance != null)
            {
                // All four speed fields are copied each frame so the missile matches the runner
                // exactly, including any damping in progress.
                missileInstance.speed.Target = Runner.Instance.Speed.Target;
                missileInstance.speed.Value = Runner.Instance.Speed.Value;
                missileInstance.speed.Damping = Runner.Instance.Speed.Damping;
                missileInstance.speed.Velocity = Runner.Instance.Speed.Velocity;
            }
            // The current boss's missile is kept in step with the sped-up runner as well.
            if (GameManager.Instance.CurrentBoss != null)
            {
                GameManager.Instance.CurrentBoss.Missile.speed.Target = Runner.Instance.Speed.Target;
                GameManager.Instance.CurrentBoss.Missile.speed.Value = Runner.Instance.Speed.Value;
                GameManager.Instance.CurrentBoss.Missile.speed.Damping = Runner.Instance.Speed.Damping;
                GameManager.Instance.CurrentBoss.Missile.speed.Velocity = Runner.Instance.Speed.Velocity;
            }
            
        }

        public override void Deactivate()
        {
            base.Deactivate();

            if (isFreeMode)
            {
                Runner.Instance.IsFreeModeOn = false;
            }

            // Both Target and Value return to oriTargetSpeed at once.
            Runner.Instance.Speed.Target = Runner.Instance.oriTargetSpeed;
            Runner.Instance.Speed.Value = Runner.Instance.oriTargetSpeed;
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            Runner.Instance.IsInvincible = false;
            Runner.Instance.OnCouldGetHit -= FxObstacle;

            if (this.FxSpeedLinesInstance != null)
            {
                Destroy(this.FxSpeedLinesInstance);
            }

            if (this.FxGoInstance != null)
            {
                Destroy(this.FxGoInstance);
            }

            // The missile is only dereferenced here, which also stops Update from driving its
            // speed.
            missileInstance = null;

            // With no closing missile prefab set, deactivation ends here.
            if (this.MissileEndRef.Object == null)
            {
                return;
            }

            GameObject MissileEndInstanceObj = Instantiate<GameObject>((GameObject)this.MissileEndRef.Object);
            MissileEndInstance = MissileEndInstanceObj.GetComponent<Missile>();
            MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
            MissileEndInstance.Height += RunnerGameManager.Runner.HeightOffset;
            MissileEndInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
            // The closing missile starts at the runner's cell and also receives the runner's
            // free-mode position.
            MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
        }
        

        private void FxObstacle()
        {
            if (this.FxPassObstacleRef == null)
            {
                return;
            }
            // Each possible hit spawns a new effect on the runner; the field holds the most recent
            // spawn, the one Deactivate destroys.
            this.FxGoInstance = FxUtility.SpawnOnTransform(this.FxPassObstacleRef.Object, Runner.Instance.transform, true);
        }
    }
}
