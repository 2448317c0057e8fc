/*
 * A power that puts the runner into lane-free, magnet and invincible mode with a tsunami missile
 * and its own camera. Ending it destroys the missile, restores the runner's flags and main camera,
 * and spawns an end missile at the runner's position.
 */
using UnityEngine;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
	[CreateAssetMenu(fileName = "PowerTsunami", menuName = "Skill/Power/Aquaman/PowerTsunami", order = 0)]
	public class PowerTsunami : GridBasedRunner.Power
	{	
		
		public CameraOverrider CameraOverrider;
		
		public GameObjectRef tsunamiMissileRef;
		private FreeMissile tsunamiMissile;
		
		public GameObjectRef MissileEndRef;
		private Missile MissileEndInstance;
		
		public override void Deactivate ()
		{ 
			base.Deactivate();	
			
			// The tsunami missile is destroyed before the runner checks, so it is removed even
			// when no runner or hero remains.
			if (tsunamiMissile != null)
			{
				GameObject.Destroy(tsunamiMissile.gameObject);
				tsunamiMissile = null;
			}
			
			if (Runner.Instance == null)
			{
				return;
			}
			if (Runner.Instance.CurrentHero == null)
			{
				return;
			}
			if (Runner.Instance.CurrentHero.CurrentCostume == null)
			{
				return;
			}
			
			Runner.Instance.IsFreeModeOn = false;
			Runner.Instance.isMagnet = false;
			Runner.Instance.IsInvincible = false;
			Runner.Instance.ShowShadow(true);
			
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
		
			// With no end missile prefab set, the landing animation and end missile are both
			// skipped.
			if (MissileEndRef.Object == null)
			{
				return;
			}
			
			Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Jump_Landing");
			
			GameObject obj = GameObject.Instantiate(MissileEndRef.Object);
			
			MissileEndInstance = obj.GetComponent<Missile>();
			MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
			MissileEndInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
			MissileEndInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
			// The end missile also takes the runner's lane-free position, since the runner was in
			// free mode during the power.
			MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
		}
		
		public override void Use ()
		{ 
			base.Use();

			AudioManager.Play(AudioTag.SFX_PLASTICMAN_POWER_1_IN);
			Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Tsunami_in");
			
			Runner.Instance.IsFreeModeOn = true;
			Runner.Instance.isMagnet = true;
			Runner.Instance.IsInvincible = true;
			Runner.Instance.ShowShadow(false);

			// The missile is spawned only when its prefab is set; Deactivate handles a null
			// reference.
			if (tsunamiMissileRef.Object != null)
			{
				GameObject tsunamiObj = GameObject.Instantiate(tsunamiMissileRef.Object);
				tsunamiMissile = tsunamiObj.GetComponent<FreeMissile>();
			}	
			
			CameraOverrider.SetCameraOverride();
		}
	}
}
