/*
 * A power that throws the runner into a curved jump with a free camera and invincibility, and
 * turns on lane-free surfing after landing. Ending it restores the running camera, jumps again and
 * replays the hero's activate power.
 */
using UnityEngine;
using GridBasedRunner;
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;

namespace IXSARIA
{
	[CreateAssetMenu(fileName = "BatArticBoardPower", menuName = "Skill/Power/Batman/BatArticBoardPower", order = 0)]
	public class BatArticBoardPower : GridBasedRunner.Power
	{	
		public CameraOverrider CameraOverrider;
		
		public GameObjectRef MissileRef;
		
		public override void Update ()
		{ 
			base.Update();
		}
		
		public override void Use ()
		{ 
			base.Use();
			
			GameManager.Instance.CameraFollow.CamMode = GridBasedRunner.CameraFollow.CamModeEnum.Free;
			
			Runner.Instance.JumpWithCurve();
			// Landing unsubscribes itself, so it runs once per use.
			Runner.Instance.OnLanding += Landing;
			
			// The spawned missile is not stored, so Deactivate does not remove it.
			GameObject Missile = GameObject.Instantiate(MissileRef.Object);
			
			Runner.Instance.IsInvincible = true;
			
			CameraOverrider.SetCameraOverride();
		}
		
		public override void Deactivate ()
		{
			base.Deactivate();	
			
			GameManager.Instance.CameraFollow.CamMode = GridBasedRunner.CameraFollow.CamModeEnum.Running;
			
			// Free mode, the exit jump and the activate power run only while a runner with a
			// current hero exists.
			if (Runner.Instance != null && Runner.Instance.CurrentHero != null)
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
			// Plays the bike-leave sound when this asset is destroyed.
			AudioManager.Play(AudioTag.SFX_BATMAN_BIKE_LEAVE);
		}

		private void Landing()
		{
			Runner.Instance.OnLanding -= Landing;

			Runner.Instance.CurrentHero.CurrentCostume.PlayDriving("(BAA)_Surf");
			
			Runner.Instance.IsFreeModeOn = true;
		}
	}
}
