/*
 * Lifts the runner into free fly mode, spawns a long-lived magnet missile and, optionally, a
 * collector that rides with the runner. Use takes the camera off its total-override camera and
 * points trackers at the runner's transform. Deactivate hands the camera back to CameraFollow
 * before landing the runner. DestroyFlight removes the collector and clears the field, so repeated
 * calls do nothing.
 */
using Framework.Audio;
namespace IXSARIA
{
	using Framework.Core;
    using UnityEngine;
    using GridBasedRunner;

	[CreateAssetMenu(fileName = "BatmanHookshotFlight",
	                     menuName = "Skill/Power/Batman/BatmanHookshotFlight",
	                     order = 0)]
	public class BatmanHookshotFlight : Power
	{
        public Framework.Camera.CameraOverrider CameraOverrider;
        public GameObjectRef MagnetMissileRef;
        public Framework.Cooldown missileRate;
        public bool flyingCollectCoins = false;
        public bool flyingDestroyObject = false;
        public bool MustCallState;
        public string StateName;
        public bool MustCallStateOnDesactive;
        public string StateNameDesactive;
        public Vector3 flyingCollectorForceHeight = Vector3.zero;
        public Framework.Core.GameObjectRef flyingCollectorRef;
        FlyingCollector flyingCollector;
        [SerializeField] Framework.Audio.AudioTag audioToPlayOnFlightStart;
		public override void Deactivate()
		{
			base.Deactivate();
			
            // Camera handback and collector removal run before the null checks, so they happen
            // even if the runner or hero is already gone.
            GameManager.Instance.Cam.TotalOverrideCamera = GameManager.Instance.CameraFollow;

            DestroyFlight();

			if (Runner.Instance == null)
				return;

			if (Runner.Instance.CurrentHero == null)
				return;

			Runner.Instance.IsFreeModeOn = false;
			Runner.Instance.FlyModeOff();
			Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
			Runner.Instance.CurrentHero.ActivatePower.Use();
			Runner.Instance.MainCameraOverrider.SetCameraOverride();

			// The optional end state plays after PlayRun, so when it is enabled it replaces the
			// running animation.
			if (MustCallStateOnDesactive)
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateNameDesactive);
		}

		public override void Use()
		{
			base.Use();

			Runner.Instance.IsFreeModeOn = true;
			Runner.Instance.FlyModeOn();

			GameObject magnetMissileInstance = Object.Instantiate(MagnetMissileRef.Object) as GameObject;
			Missile magnetMissile = magnetMissileInstance.GetComponent<Missile>();
			magnetMissile.IsFreeMode = true;
			magnetMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			// The missile's DestroyTimer is set to the power's longest duration so the missile is
			// not removed before the flight can end.
			magnetMissile.GetComponent<DestroyTimer>().Timer = Duration.maxValue;
			magnetMissile.Coord = RunnerGameManager.Runner.Coord;
			magnetMissile.Height += RunnerGameManager.Runner.HeightOffset;
			// Placed one cell position past the runner's own: a runner PositionInCell of 3 gives
			// the missile 4.
			magnetMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell+1;
            magnetMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            if (MustCallState)
			    Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
			else
			    Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();


            // Clears the total-override camera and points the position, aim and up-node trackers
            // at the runner, with the up node offset 3000 units straight up. Deactivate sets
            // TotalOverrideCamera back to CameraFollow.
            GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTrackerOffset = (Vector3.up * 3000);
			CameraOverrider.SetCameraOverride();
            AudioManager.Play(audioToPlayOnFlightStart);

            // The collector is parented to the runner at its local origin and takes its collect
            // and destroy flags from this asset.
            if (flyingCollectorRef != null) {
                flyingCollector = (Instantiate(flyingCollectorRef.Object) as GameObject).GetComponent<FlyingCollector>();
                flyingCollector.transform.SetParent(Runner.Instance.transform);
                flyingCollector.transform.localPosition = Vector3.zero;
                flyingCollector.collect = flyingCollectCoins;
                flyingCollector.destroy = flyingDestroyObject;
                // Moving the BoxCollider center to flyingCollectorForceHeight shifts the
                // collector's box relative to the runner.
                flyingCollector.GetComponent<BoxCollider>().center = flyingCollectorForceHeight;
            }

        }

        public override void Update()
        {
            base.Update();
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }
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
