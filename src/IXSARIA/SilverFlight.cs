/*
 * Flight power without a missile cooldown. Use instantiates one missile prefab if one is set,
 * turns fly mode on, plays a flight animation, spawns a coin pattern at the runner, attaches an
 * optional collector child, points the game camera at the runner and applies its camera override.
 * Deactivate restores the follow camera and removes the collector first. Then, while the runner
 * and hero exist, it turns fly mode off, plays run, uses ActivatePower again and restores the main
 * camera.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;


namespace IXSARIA
{
    [CreateAssetMenu(fileName = "SilverFlight", menuName = "Skill/Power/Superman/SilverFlight", order = 0)]
    public class SilverFlight : GridBasedRunner.Power
    {
        public Framework.Core.GameObjectRef CoinMissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public Framework.Core.GameObjectRef flyingCollectorRef;
        public bool flyingCollectCoins;
        public bool flyingDestroyObject;
        public Framework.Core.GameObjectRef      MissileRef;
        public bool MustCallState = false;
        public string StateName;

        [SerializeField]
        private AudioTag
         audioToPlayOnFlightStart;

        private FlyingCollector flyingCollector;
        public Vector3 flyingCollectorForceHeight = Vector3.zero;

        public override void Use()
        {
            base.Use();

            // Both the reference and its Object are checked, so an unassigned slot spawns nothing
            // and the flight still starts.
            if (MissileRef != null && MissileRef.Object != null)
            {
                GameObject Clone = (GameObject)Instantiate(MissileRef.Object);
                Missile tmpMissile = Clone.GetComponent<Missile>();

            }
			Runner.Instance.FlyModeOn();
            if (MustCallState)
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            else
                Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();

            AddCoinsPattern();


            // The collector becomes a child at the runner's origin, and its box collider center
            // moves by flyingCollectorForceHeight, e.g. (0, 2, 0) lifts the box two units.
            if (flyingCollectorRef.Object != null)
            {
                flyingCollector = (Instantiate(flyingCollectorRef.Object).GetComponent<FlyingCollector>());
                flyingCollector.transform.SetParent(Runner.Instance.transform);
                flyingCollector.transform.localPosition = Vector3.zero;
                flyingCollector.collect = flyingCollectCoins;
                flyingCollector.destroy = flyingDestroyObject;
                flyingCollector.GetComponent<BoxCollider>().center = flyingCollectorForceHeight;
            }
            // Clearing the total override lets the trackers take effect, and the up node sits 3000
            // units above the runner.
            GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up*3000;
      
            CameraOverrider.SetCameraOverride();

            AudioManager.Play(audioToPlayOnFlightStart);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            
            GameManager.Instance.Cam.TotalOverrideCamera = GameManager.Instance.CameraFollow;
            // Runs before the null checks, so the collector is removed even if the runner is gone.
            DestroyFlight();
            if (Runner.Instance == null)
                return;

            if (Runner.Instance.CurrentHero == null)
                return;
			
			Runner.Instance.FlyModeOff();
			
			Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
			Runner.Instance.CurrentHero.ActivatePower.Use();

            Runner.Instance.MainCameraOverrider.SetCameraOverride();
        }

        private void AddCoinsPattern()
        {
            GameObject clone;
            Vector3 position = Runner.Instance.transform.position;
            // Spawned once and not tracked, so the coins stay after Deactivate.
            clone = Instantiate(CoinMissileRef.Object, position, Quaternion.identity) as GameObject;
        }
        
         /// <summary>
         /// Clearing the field after destroying makes a second call do nothing.
         /// </summary>
         public void DestroyFlight()
        {
			if (flyingCollector != null)
			{
				Destroy(flyingCollector.gameObject);
				flyingCollector = null;
			}
        }
    }
}
