/*
 * Fires missiles on a cooldown while the power is active. When a sphere effect is set, it also
 * attaches that effect to the runner, overrides the camera, and turns on free mode and
 * invincibility. Use subscribes LaunchMissile to the cooldown; Deactivate removes it, resets free
 * mode and invincibility, and destroys the sphere.
 */
namespace IXSARIA
{
	using Framework.Core;
	using UnityEngine;
	using GridBasedRunner;

	[CreateAssetMenu(fileName = "PowerMagneticPulse",
	                     menuName = "Skill/Power/Cyborg/MagneticPulse",
	                     order = 0)]
	public class MagneticPulsePower : Power
	{

		public Framework.Camera.CameraOverrider CameraOverrider;
		public Framework.Cooldown missileRate;
		public GameObjectRef MissileRef;
		public GameObjectRef SphereFxRef;
		GameObject ShereFxInstance;
		public bool MustCallState;
		public string CallState;

        public override void Deactivate()
		{
			base.Deactivate();

			missileRate.OnReady -= LaunchMissile;
			Runner.Instance.IsFreeModeOn = false;
			Runner.Instance.IsInvincible = false;
			Runner.Instance.MainCameraOverrider.SetCameraOverride();

            GameObject.Destroy (ShereFxInstance);
		}

		public override void Update()
		{
			base.Update();
			missileRate.Fill(Time.deltaTime * Time.timeScale);
		}

		public override void Use()
		{
			base.Use();

			// Subscribed before the effect check, so missiles fire even when no sphere effect is
			// set.
			missileRate.OnReady += LaunchMissile;

            // Without a sphere prefab, the camera override, free mode, invincibility and animator
            // state below are all skipped.
            if (SphereFxRef.Object == null)
                return;
            
			if (CameraOverrider != null)
				CameraOverrider.SetCameraOverride();
			
			ShereFxInstance = Instantiate(SphereFxRef.Object);
			ShereFxInstance.transform.SetParent(Runner.Instance.transform);
			ShereFxInstance.transform.localPosition = Vector3.zero;
			Runner.Instance.IsFreeModeOn = true;
			Runner.Instance.IsInvincible = true;
			if (MustCallState)
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
		}

		void LaunchMissile()
		{
            
            GameObject missileTmp = Instantiate (MissileRef.Object);
			Missile missile = missileTmp.GetComponent<Missile> ();
			missile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			missile.Coord = RunnerGameManager.Runner.Coord;
			// The prefab's Height is kept and the runner's HeightOffset is added: 1 plus 0.5 gives
			// 1.5.
			missile.Height += RunnerGameManager.Runner.HeightOffset;
			missile.PositionInCell = RunnerGameManager.Runner.PositionInCell;
			missile.FreeModePos = Runner.Instance.FreeFromLanesPosition;
    		missileRate.Use ();
		}
	}
}
