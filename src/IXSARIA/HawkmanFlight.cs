/*
 * Flight power without a collector. Use subscribes LaunchMissile to the missile cooldown, turns on
 * fly mode, plays a flight animation, spawns a coin pattern at the runner, points the game camera
 * at the runner and applies its own camera override. Deactivate removes the subscription and
 * restores the follow camera. Then, while the runner and hero still exist, it turns fly mode off,
 * plays run, uses ActivatePower again, restores the main camera and, if flagged, plays a named
 * exit state.
 */
using Framework;
using Framework.Audio;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "HawkmanFlight", menuName = "Skill/Power/Hawkman/HawkmanFlight", order = 0)]
    public class HawkmanFlight : GridBasedRunner.Power

    {
        public Framework.Core.GameObjectRef CoinMissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public Framework.Core.GameObjectRef MissileRef;
        public Framework.Cooldown missileRate;
        public bool MustCallState = false;
        public string StateName;
        public bool MustCallStateOnDesactive;
        public string StateNameDesactive;


        [SerializeField]
        private AudioTag
        audioToPlayOnFlightStart;

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;
            
            // Restored before the null checks, so the follow camera comes back even if the runner
            // is gone.
            GameManager.Instance.Cam.TotalOverrideCamera = GameManager.Instance.CameraFollow;
            if (Runner.Instance == null)
                return;

            if (Runner.Instance.CurrentHero == null)
                return;
            
            Runner.Instance.FlyModeOff();
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
            Runner.Instance.CurrentHero.ActivatePower.Use();

            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            // Comes after PlayRun, so when flagged this named state is the last animation request.
            if (MustCallStateOnDesactive)
            Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateNameDesactive);
        }


        public override void Use()
        {
            base.Use();
            // Paired with the removal in Deactivate; a second Use without a Deactivate adds a
            // second handler.
            missileRate.OnReady += LaunchMissile;
           
            Runner.Instance.FlyModeOn();
            if (MustCallState)
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            else
            Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
            
            AddCoinsPattern();

            GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            // The camera's up node sits 3000 units straight above the runner.
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up*3000;
      
            CameraOverrider.SetCameraOverride();
            
            AudioManager.Play(audioToPlayOnFlightStart);
        }

        private void AddCoinsPattern()
        {
            GameObject clone;
            Vector3 position = Runner.Instance.transform.position;
            // Spawned once at the runner's current position and not kept, so Deactivate leaves the
            // pattern in the scene.
            clone = Instantiate(CoinMissileRef.Object, position, Quaternion.identity) as GameObject;
        }
        
        private void LaunchMissile()
        {
            // Without a missile prefab nothing spawns and the cooldown is not spent.
            if (MissileRef.Object == null)
                return;

            GameObject Clone = (GameObject)Instantiate(MissileRef.Object);
            Missile tmpMissile = Clone.GetComponent<Missile>();

            tmpMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            tmpMissile.Coord = RunnerGameManager.Runner.Coord;
            // Adds to the prefab's own height, so a prefab height of 1 with an offset of 2 gives
            // 3.
            tmpMissile.Height += RunnerGameManager.Runner.HeightOffset;
            tmpMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell;

            tmpMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;
			
            missileRate.Use();

        }
    }
}
