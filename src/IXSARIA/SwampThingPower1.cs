/*
 * Power asset that drops a coin prefab at the runner and makes the runner free-moving and
 * invincible. While in use, it fires a missile each time the missileRate cooldown fills. It also
 * grows the runner's visual through a damped scale and attaches a trail effect to the runner.
 * Deactivate unhooks the missile timer, restores flags and camera, snaps the scale back to 1 and
 * destroys the trail. missileRate, ScaleMod and the trail are state shared between Use, Update and
 * Deactivate.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using Framework.Camera;

namespace IXSARIA
{
	[CreateAssetMenu(fileName = "Power1", menuName = "Skill/Power/SwampThing/Power1", order = 0)]
	public class SwampThingPower1 : GridBasedRunner.Power
	{
		public string CallState;
		public CameraOverrider CameraOverrider;

		public GameObjectRef MissileRef;
		public Cooldown missileRate;

		public bool MustCallState;
		public DampedFloat ScaleMod;

		public GameObjectRef CoinMissileRef;

		public GameObjectRef trailEffectRef;
		private GameObject trailEffect;

		/// <summary>
		/// Spawns the coin prefab once at the runner's current position with no rotation.
		/// </summary>
		void AddCoinsPattern()
		{
			Vector3 rPos = GridBasedRunner.Runner.Instance.transform.position;
			GameObject GoLoadedPattern = Instantiate(CoinMissileRef.Object, rPos, Quaternion.identity) as GameObject;
		}

		public override void Use()
		{
			base.Use();

			AddCoinsPattern();

			// LaunchMissile calls missileRate.Use itself, so each fill of the cooldown fires one
			// missile and starts the next wait.
			missileRate.OnReady += LaunchMissile;
			// Update damps the scale toward this target of 3 and applies it to the runner's visual
			// every frame.
			ScaleMod.Target = 3.0f;
			if(CameraOverrider != null)
				CameraOverrider.SetCameraOverride();
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("RunCycle");
			GridBasedRunner.Runner.Instance.IsFreeModeOn = true;
			GridBasedRunner.Runner.Instance.IsInvincible = true;
			
			trailEffect = GameObject.Instantiate(trailEffectRef.Object) as GameObject;
			trailEffect.name = "LEAF TRAIL";
			// The trail is parented at local zero, so it follows the runner until Deactivate
			// destroys it.
			trailEffect.transform.SetParent(GridBasedRunner.Runner.Instance.transform);
			trailEffect.transform.localPosition = Vector3.zero;
			// When MustCallState is set, CallState replaces the "RunCycle" animation started
			// above.
			if(MustCallState)
			{
				GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
			}
		}

		private void LaunchMissile()
		{
			GameObject g =  Instantiate(MissileRef.Object);
			GridBasedRunner.Missile m = g.GetComponent<GridBasedRunner.Missile>();
			m.CurrentModule = GridBasedRunner.RunnerGameManager.Runner.CurrentModule;
			m.Coord = GridBasedRunner.RunnerGameManager.Runner.Coord;
			// Height is added to the prefab's own height; the other fields copy the runner's grid
			// position.
			m.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
			m.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
			m.FreeModePos = GridBasedRunner.Runner.Instance.FreeFromLanesPosition;
			missileRate.Use();
		}

		public override void Update ()
		{
			base.Update();
			if(IsInUse == false) 
			{
				return;
			}
		 	// The scale set here uses the value from before this frame's damping step.
		 	GridBasedRunner.Runner.Instance.VisualTransform.transform.localScale = Vector3.one * ScaleMod.Value;
			ScaleMod.ApplyDamping();
			missileRate.Fill(Time.deltaTime * Time.timeScale);
		}

		public override void Deactivate ()
		{
			base.Deactivate();
			// Unhooking first stops any further missile from firing on a later fill.
			missileRate.OnReady -= LaunchMissile;
			GridBasedRunner.Runner.Instance.IsFreeModeOn = false;
			GridBasedRunner.Runner.Instance.IsInvincible = false;
			GridBasedRunner.Runner.Instance.MainCameraOverrider.SetCameraOverride();
			// Forcing 1 at once keeps the next use from damping up from a leftover scale.
			ScaleMod.ForceImediateValue(1.0f);
			GridBasedRunner.Runner.Instance.VisualTransform.transform.localScale = Vector3.one;
			Destroy(trailEffect);
		}
	}
}
