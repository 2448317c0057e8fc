/*
 * Flight power that turns on fly mode, plays a flight animation, spawns a coin pattern at the
 * runner and, when a collector prefab is set, attaches a collector child to the runner. Each
 * Update fills the missile cooldown, and its OnReady event calls LaunchMissile, which spawns a
 * missile at the runner's grid position and spends the cooldown. Use also points the game camera
 * at the runner and applies this power's camera override. Deactivate undoes these, removes the
 * collector and uses the hero's ActivatePower again.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{    
    [CreateAssetMenu(fileName = "PowerSuperManFlight", menuName = "Skill/Power/Superman/SuperManFlight", order = 0)]
    public class Flight : GridBasedRunner.Power
    {
        public GameObjectRef CoinMissileRef;
        public CameraOverrider CameraOverrider;
        public GameObject flyingCollectorRef;
        public bool flyingCollectCoins;
        public bool flyingDestroyObject;
        public Cooldown           missileRate;
        public GameObjectRef      MissileRef;
        public bool MustCallState = false;
        public string StateName;
        [SerializeField]
        private
        AudioTag audioToPlayOnFlightStart;

        private FlyingCollector flyingCollector;
        public Vector3 flyingCollectorForceHeight = Vector3.zero;

        public override void Update()
        {
            base.Update();
            // The fill runs on every Update, but missiles fire only while the OnReady subscription
            // made in Use is in place.
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Use()
        {
            base.Use();
            // Removed again in Deactivate; if Use runs again without a Deactivate in between, a
            // second handler is added and each ready event fires twice.
            missileRate.OnReady += LaunchMissile;
           
            Runner.Instance.FlyModeOn();
            // When set, the named animator state replaces the costume's default flight animation.
            if (MustCallState)
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(StateName);
            else
                Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
            
            AddCoinsPattern();
            
            
            // The collector becomes a child at the runner's origin, and its box collider center
            // moves by flyingCollectorForceHeight, e.g. (0, 5, 0) lifts the box five units above
            // the runner.
            if (flyingCollectorRef != null)
            {
                this.flyingCollector = (UnityEngine.Object.Instantiate(this.flyingCollectorRef).GetComponent<FlyingCollector>());
                this.flyingCollector.transform.SetParent(Runner.Instance.transform);
                this.flyingCollector.transform.localPosition = Vector3.zero;
                this.flyingCollector.collect = this.flyingCollectCoins;
                this.flyingCollector.destroy = this.flyingDestroyObject;
                this.flyingCollector.GetComponent<BoxCollider>().center = this.flyingCollectorForceHeight;
            }
            // Clearing the total override lets the trackers take effect, and the camera's up node
            // sits 3000 units straight above the runner.
            GameManager.Instance.Cam.TotalOverrideCamera = null;
            GameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.TargetAimTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;
            GameManager.Instance.Cam.UpNodeTrackerOffset = Vector3.up * 3000;
            this.CameraOverrider.SetCameraOverride();
            
            AudioManager.Play(audioToPlayOnFlightStart);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;
            // The follow camera and collector cleanup run before the null checks, so they happen
            // even when the runner is already gone.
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
        }

        private void AddCoinsPattern()
        {
            GameObject clone;
            Vector3 position = Runner.Instance.transform.position;
            clone = Instantiate(CoinMissileRef.Object, position, Quaternion.identity) as GameObject;
        }
        
        /// <summary>
        /// With no missile prefab nothing spawns and missileRate.Use is skipped, so the cooldown is
        /// not spent.
        /// </summary>
        private void LaunchMissile()
        {
            if (MissileRef.Object == null)
                return;

            GameObject           Clone = (GameObject)Instantiate(MissileRef.Object);
          	Missile tmpMissile = Clone.GetComponent<Missile>();

			tmpMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			tmpMissile.Coord = RunnerGameManager.Runner.Coord;
			// Height is added to the prefab's own value, not replaced, so a prefab height of 1
			// with an offset of 2 gives 3.
			tmpMissile.Height += RunnerGameManager.Runner.HeightOffset;
			tmpMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell;

			tmpMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;
			
            missileRate.Use();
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
