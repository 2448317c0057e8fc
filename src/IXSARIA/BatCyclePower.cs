/*
 * Spawns a bike object, jumps the runner onto it and fires missiles on a cooldown while the power
 * is active. Use starts a curved jump and waits for the runner's OnLanding event. Landing then
 * parents the bike to the runner's visual transform, and free mode is turned on only at that
 * point. Deactivate detaches and destroys the bike, jumps the runner again, calls Use on the
 * hero's ActivatePower and restores the running camera mode.
 */
namespace IXSARIA
{
	using UnityEngine;
	using GridBasedRunner;
	using Framework.Core;
	using Framework.Audio;


	[CreateAssetMenu(fileName = "PowerBatCycle",
	                     menuName = "Skill/Power/Batman/BatCycle",
	                     order = 0)]
	public class BatCyclePower : Power
	{
		[SerializeField]
		Framework.Core.GameObjectRef batCycleRef = new Framework.Core.GameObjectRef();

		public Framework.Camera.CameraOverrider CameraOverrider;

		GameObject batCycleObject;

		public Framework.Cooldown missileRate;
		public Framework.Core.GameObjectRef MissileRef;

		public override void Update ()
		{
			base.Update ();
			missileRate.Fill(Time.deltaTime * Time.timeScale);
		}

		public override void Use()
		{
			base.Use();

			// Removing the handler before adding it keeps LaunchMissile subscribed once, even if
			// Use runs again without a Deactivate in between.
			missileRate.OnReady -= LaunchMissile;
			if(MissileRef.Object != null)
				missileRate.OnReady += LaunchMissile;

			GameManager.Instance.CameraFollow.CamMode = CameraFollow.CamModeEnum.Free;
			batCycleObject = Object.Instantiate((GameObject)batCycleRef);
			batCycleObject.transform.position = Runner.Instance.transform.position;
			Runner.Instance.JumpWithCurve();
			Runner.Instance.OnLanding += Landing;
			Runner.Instance.IsInvincible = true;
			CameraOverrider.SetCameraOverride();
		}

		public override void Deactivate()
		{
			base.Deactivate();
			missileRate.OnReady -= LaunchMissile;

			GameManager.Instance.CameraFollow.CamMode = CameraFollow.CamModeEnum.Running;

			// With no bike, or one Unity has already destroyed, the runner's free mode,
			// invincibility and camera are left as they are.
			if (batCycleObject == null)
				return;

			batCycleObject.GetComponent<BatCycle>().ExitTrack();
			DeleteBatCycle ();

			if (Runner.Instance != null)
			{
				Runner.Instance.IsFreeModeOn = false;
				Runner.Instance.JumpWithCurve();
				Runner.Instance.CurrentHero.ActivatePower.Use();
			}

			Runner.Instance.IsInvincible = false;
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
		}

		void OnDestroy()
		{
			AudioManager.Play(AudioTag.SFX_BATMAN_BIKE_LEAVE, false);
			DeleteBatCycle ();
		}

		void DeleteBatCycle()
		{
			if (batCycleObject != null)
			{
				// Detaching first takes the bike out of the runner's hierarchy at once, because
				// Object.Destroy only removes the object at the end of the frame.
				batCycleObject.transform.parent = null;
				Object.Destroy(batCycleObject);
			}
		}

		void Landing()
		{
			// Unsubscribes itself so this setup runs once per Use, even if the runner lands again
			// later.
			Runner.Instance.OnLanding -= Landing;
			Runner.Instance.CurrentHero.CurrentCostume.PlayDriving("Special_BatCycle");
			batCycleObject.GetComponent<BatCycle>().SetToParent(Runner.Instance.VisualTransform);
			Runner.Instance.IsFreeModeOn = true;
		}



		void LaunchMissile()
		{

			GameObject missileTmp = Instantiate (MissileRef.Object);
			Missile missile = missileTmp.GetComponent<Missile> ();
			missile.CurrentModule = Runner.Instance.CurrentModule;
			missile.Coord = Runner.Instance.Coord;
			missile.Height += Runner.Instance.HeightOffset;
			missile.PositionInCell = Runner.Instance.PositionInCell;
			missile.FreeModePos = Runner.Instance.FreeFromLanesPosition;

			missileRate.Use ();
		}
	}
}
