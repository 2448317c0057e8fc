/*
 * Switches the runner into fly mode, spawns a long-lived magnet missile plus a coin pattern at the
 * runner's position, and takes over the camera with trackers on the runner. Deactivate returns the
 * camera to CameraFollow, turns fly mode off, sets the costume back to running and calls Use on
 * the hero's ActivatePower. This class does not change IsFreeModeOn.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Core;
using Framework.Audio;

namespace IXSARIA
{

	[CreateAssetMenu(fileName = "StargirlFlight",
	                     menuName = "Skill/Power/Stargirl/StargirlFlight",
	                     order = 0)]
	public class BatmanJetpackFlight : Power
	{
        public Framework.Core.GameObjectRef CoinMissileRef;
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

        [SerializeField] Framework.Audio.AudioTag audioToPlayOnFlightStart;
        FlyingCollector flyingCollector;

		public override void Deactivate()
		{
			base.Deactivate();

			// Runs before the null checks, so the camera is restored even when the runner is gone.
			GameManager.Instance.Cam.TotalOverrideCamera = GameManager.Instance.CameraFollow;

			DestroyFlight();

			if (Runner.Instance == null)
				return;

			if (Runner.Instance.CurrentHero == null)
				return;

			Runner.Instance.FlyModeOff();
			Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
			Runner.Instance.CurrentHero.ActivatePower.Use();
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
			// Played after PlayRun, so the optional end state, when enabled, is what the animator
			// shows.
			if (MustCallStateOnDesactive)
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateNameDesactive);

		}

        public override void Use()
        {
            base.Use();

            GameObject magnetMissileInstance = Object.Instantiate(MagnetMissileRef.Object) as GameObject;
			Missile magnetMissile = magnetMissileInstance.GetComponent<Missile>();
			magnetMissile.IsFreeMode = true;
			magnetMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			// Keeps the magnet missile alive for the power's longest duration.
			magnetMissile.GetComponent<DestroyTimer>().Timer = Duration.maxValue;
			magnetMissile.Coord = RunnerGameManager.Runner.Coord;
			magnetMissile.Height += RunnerGameManager.Runner.HeightOffset;
			// One cell position beyond the runner's: with the runner at 2, the missile gets 3.
			magnetMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell + 1;
            magnetMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            Runner.Instance.FlyModeOn();

            if(MustCallState)
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            else
                Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();

            AddCoinsPattern();

			GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTrackerOffset = (Vector3.up * 3000);
            CameraOverrider.SetCameraOverride();
            AudioManager.Play(audioToPlayOnFlightStart);
        }

        public override void Update()
		{
			base.Update();
			missileRate.Fill(Time.deltaTime * Time.timeScale);
		}

		/// <summary>
		/// Spawns the coin prefab once at the runner's world position with no rotation and no
		/// parent, so it is not attached to the runner's transform.
		/// </summary>
		void AddCoinsPattern()
        {
            Vector3 position = Runner.Instance.transform.position;
            GameObject go = (GameObject)GameObject.Instantiate(CoinMissileRef.Object, position, Quaternion.identity);
        }

        /// <summary>
        /// Removes the collector if one is held and clears the field, so a second call does
        /// nothing.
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
