/*
 * Flight power. On Use it spawns a magnet missile in free mode at the runner's grid position, with
 * PositionInCell one higher and its destroy timer set to Duration.maxValue. It then turns fly mode
 * on, plays a flight animation, spawns a coin pattern, attaches an optional collector, points the
 * game camera at the runner and starts the start and shoot sounds. Deactivate restores the follow
 * camera and removes the collector first. While the runner and hero exist, it then returns to
 * running, uses ActivatePower again, restores the main camera, optionally plays an exit state and
 * stops the shoot sound.
 */
using UnityEngine;
using GridBasedRunner;
using Framework;
using Framework.Camera;
using Framework.Audio;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "StargirlFlight", menuName = "Skill/Power/Stargirl/StargirlFlight", order = 0)]
	public class StargirlFlight : GridBasedRunner.Power
	{
	    public Framework.Core.GameObjectRef CoinMissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public Framework.Core.GameObjectRef flyingCollectorRef;
        public bool flyingCollectCoins;
        public bool flyingDestroyObject;
        public Framework.Core.GameObjectRef MagnetMissileRef;
        public Framework.Cooldown missileRate;
        public bool MustCallState = false;
        public string StateName;
        public bool MustCallStateOnDesactive;
        public string StateNameDesactive;
        private FlyingCollector flyingCollector;

        [SerializeField]
        private AudioTag
        audioToPlayOnFlightStart;
        [SerializeField]
        private AudioTag
        starshootSFX;

        public Vector3 flyingCollectorForceHeight = Vector3.zero;

		public override void Deactivate ()
		{
            base.Deactivate();
            GameManager.Instance.Cam.TotalOverrideCamera = GameManager.Instance.CameraFollow;
            DestroyFlight();
			// Either return skips everything below, including the exit state and stopping
			// starshootSFX.
			if (Runner.Instance == null)
				return;

			if (Runner.Instance.CurrentHero == null)
				return;
			
            Runner.Instance.FlyModeOff();
			Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
			Runner.Instance.CurrentHero.ActivatePower.Use();

            Runner.Instance.MainCameraOverrider.SetCameraOverride();
            if (MustCallStateOnDesactive)
            Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateNameDesactive);

            AudioManager.Stop(starshootSFX);
        }

        public override void Use()
        {
            base.Use();

            // There is no null check, so MagnetMissileRef must be set and its prefab must carry
            // Missile and DestroyTimer components.
            GameObject Clone = (GameObject)Instantiate(MagnetMissileRef.Object);
          	Missile tmpMissile = Clone.GetComponent<Missile>();
            tmpMissile.IsFreeMode = true;
			tmpMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            // The missile's lifetime is set from Duration.maxValue rather than left at the
            // prefab's timer.
            Clone.GetComponent<DestroyTimer>().Timer = Duration.maxValue;
            tmpMissile.Coord = RunnerGameManager.Runner.Coord;
			// Adds to the prefab's own height, so a prefab height of 1 with an offset of 2 gives
			// 3.
			tmpMissile.Height += RunnerGameManager.Runner.HeightOffset;
			// One more than the runner's value, e.g. a runner at 3 puts the missile at 4.
			tmpMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell + 1;
			
			tmpMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;
			
			Runner.Instance.FlyModeOn();
            if (MustCallState)
            Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            else
			Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
			
			AddCoinsPattern();


			// The collector becomes a child at the runner's origin, and its box collider center
			// moves by flyingCollectorForceHeight.
			if (flyingCollectorRef.Object != null)
			{
				flyingCollector = (Instantiate(flyingCollectorRef.Object).GetComponent<FlyingCollector>());
				flyingCollector.transform.SetParent(Runner.Instance.transform);
				flyingCollector.transform.localPosition = Vector3.zero;
				flyingCollector.collect = flyingCollectCoins;
				flyingCollector.destroy = flyingDestroyObject;
				flyingCollector.GetComponent<BoxCollider>().center = flyingCollectorForceHeight;
			}
            GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            // The up node sits 3000 units straight above the runner.
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up*3000;
      
            CameraOverrider.SetCameraOverride();

            AudioManager.Play(audioToPlayOnFlightStart);
            // starshootSFX is stopped only in Deactivate, after its null checks.
            AudioManager.Play(starshootSFX);
        }

        public override void Update()
        {
            base.Update();
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        private void AddCoinsPattern()
        {
            GameObject clone;
            Vector3 position = Runner.Instance.transform.position;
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
