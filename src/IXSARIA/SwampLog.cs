/*
 * Power asset that makes the runner free-moving, invincible and magnetic, plays the configured
 * CallState animation and spawns an effect object. Update moves the effect with the runner along y
 * and z but keeps its x fixed. Deactivate restores the runner and camera only when the whole
 * runner-hero-costume-animator chain exists. It always destroys the effect, spawns an optional end
 * missile at the runner's grid position and stops the log sound. FxGo is state shared between the
 * three calls.
 */
using UnityEngine;
using Framework.Camera;
using Framework.Core;
using Framework.Audio;

namespace IXSARIA
{
	[CreateAssetMenu(fileName = "Power1", menuName = "Skill/Power/SwampThing/SwampLog", order = 0)]
	public class SwampLog : GridBasedRunner.Power
	{
		public string CallState;
		public CameraOverrider CameraOverrider;
		public GameObjectRef fxRef;
		GameObject FxGo;
		public GameObjectRef MissileEndRef;
		GridBasedRunner.Missile MissileEndInstance;
		[SerializeField]
		AudioTag logsound;

		public override void Use() 
		{
			base.Use();
			if(CameraOverrider != null)
				CameraOverrider.SetCameraOverride();
			GridBasedRunner.Runner.Instance.IsFreeModeOn = true;
			GridBasedRunner.Runner.Instance.IsInvincible = true;
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
			FxGo = Instantiate(fxRef.Object) as GameObject;
			var pos = GridBasedRunner.Runner.Instance.transform.position;
			// The effect starts on the runner's position and rotation, with x forced to 0.
			pos.x = 0;
			FxGo.transform.position = pos;
			FxGo.transform.rotation = GridBasedRunner.Runner.Instance.transform.rotation;
			AudioManager.Play(logsound,false);
			GridBasedRunner.Runner.Instance.isMagnet = true;
		}

		public override void Update ()
		{
			base.Update();
			// The in-use check comes after base.Update, so the effect moves only while the power
			// is still in use after that call.
			if(IsInUse == false) 
			{
				return;
			}
			if(GridBasedRunner.Runner.Instance != null)
			{
				var pos = GridBasedRunner.Runner.Instance.transform.position;
				// With the runner at (2, 1, 300) and the effect at x 0, the effect moves to (0, 1,
				// 300).
				pos.x = FxGo.transform.position.x;
				FxGo.transform.position = pos;
			}
		}

		public override void Deactivate ()
		{
			base.Deactivate();
			if(GridBasedRunner.Runner.Instance != null && GridBasedRunner.Runner.Instance.CurrentHero != null 
				&& GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume != null
				&& GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator != null)
			{
				GridBasedRunner.Runner.Instance.IsFreeModeOn = false;
				GridBasedRunner.Runner.Instance.IsInvincible = false;
				GridBasedRunner.Runner.Instance.MainCameraOverrider.SetCameraOverride();
				GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("RunCycle");
				GridBasedRunner.Runner.Instance.isMagnet = false;
			}
			// Effect cleanup, the end missile and stopping the sound run whether or not the runner
			// chain exists.
			if(FxGo != null)
			{
				Destroy(FxGo);
				FxGo = null;
			}
			if(MissileEndRef.Object != null)
			{
				GameObject g =  Instantiate(MissileEndRef.Object);
				MissileEndInstance = g.GetComponent<GridBasedRunner.Missile>();
				MissileEndInstance.CurrentModule = GridBasedRunner.RunnerGameManager.Runner.CurrentModule;
				MissileEndInstance.Coord = GridBasedRunner.RunnerGameManager.Runner.Coord;
				MissileEndInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
				MissileEndInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
				MissileEndInstance.FreeModePos = GridBasedRunner.Runner.Instance.FreeFromLanesPosition;
			}
			AudioManager.Stop(logsound, false);
		}
	}
}
