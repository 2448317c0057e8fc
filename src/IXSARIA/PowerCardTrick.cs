/*
 * Power asset that puts the runner into free, magnetic and invincible mode, hides its shadow and
 * plays the "CardTrick_in" animation. Use also plays start and loop sounds, spawns up to two
 * optional free missiles and applies an optional camera override. Deactivate stops the loop sound
 * and destroys those missiles. It then restores the runner flags and the main camera, and when an
 * end missile prefab is set, plays a landing animation, spawns that missile at the runner's grid
 * position and plays the stop sound. The missile fields are per-asset state shared between the two
 * calls.
 */
using UnityEngine;
using Framework.Core;
using Framework.Camera;
using Framework.Audio;

namespace IXSARIA
{
	[CreateAssetMenu(fileName = "PowerCardTrick", menuName = "Skill/Power/Zatanna/PowerCardTrick", order = 0)]
	public class PowerCardTrick : GridBasedRunner.Power
	{
		public CameraOverrider CameraOverrider;

		public AudioTag audioToPlayOnStart;
		public AudioTag audioToPlayOnLoop;
		public AudioTag audioToPlayOnStop;

		public GameObjectRef cardTrickMissileRef;
		GridBasedRunner.FreeMissile cardTrickMissile;

		public GameObjectRef hoopsCollectorMissileRef;
		GridBasedRunner.FreeMissile hoopsCollectorMissile;

		public GameObjectRef MissileEndRef;
		GridBasedRunner.Missile MissileEndInstance;

		public override void Deactivate()
		{
			base.Deactivate();

			// The loop sound is stopped and the missiles are destroyed before the runner checks, so
			// they end even when the runner or hero is already gone.
			AudioManager.Stop(audioToPlayOnLoop,false);
			if(cardTrickMissile != null)
			{
				Destroy(cardTrickMissile.gameObject);
				cardTrickMissile = null;
			}

			if(hoopsCollectorMissile != null)
			{
				Destroy(hoopsCollectorMissile.gameObject);
				hoopsCollectorMissile = null;
			}

			if(GridBasedRunner.Runner.Instance == null)
				return;
			if(GridBasedRunner.Runner.Instance.CurrentHero == null)
				return;
			if(GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume == null)
				return;
			// These resets undo exactly the flags that Use set, and run only when runner, hero and
			// costume all exist.
			GridBasedRunner.Runner.Instance.IsFreeModeOn = false;
			GridBasedRunner.Runner.Instance.isMagnet = false;
			GridBasedRunner.Runner.Instance.IsInvincible = false;
			GridBasedRunner.Runner.Instance.ShowShadow(true);
			// The runner's main camera overrider is applied to replace the override that Use may
			// have set.
			GridBasedRunner.Runner.Instance.MainCameraOverrider.SetCameraOverride();
			// The landing animation, the end missile and the stop sound all happen only when an end
			// missile prefab is set.
			if(MissileEndRef.Object != null)
			{
				GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Jump_Landing");
				GameObject g =  Instantiate(MissileEndRef.Object);
				MissileEndInstance = g.GetComponent<GridBasedRunner.Missile>();
				MissileEndInstance.CurrentModule = GridBasedRunner.RunnerGameManager.Runner.CurrentModule;
				MissileEndInstance.Coord = GridBasedRunner.RunnerGameManager.Runner.Coord;
				// Height is added to, not replaced, so a prefab height of 1 with a runner offset
				// of 2 gives 3.
				MissileEndInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
				MissileEndInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
				MissileEndInstance.FreeModePos = GridBasedRunner.Runner.Instance.FreeFromLanesPosition;
				AudioManager.Play(audioToPlayOnStop,false);
			}
		}

		public override void Use()
		{
			base.Use();
			AudioManager.Play(audioToPlayOnStart,false);
			AudioManager.Play(audioToPlayOnLoop,false);

			// Use reads the runner, hero and costume with no null checks, so it needs all three to
			// exist.
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("CardTrick_in");
			GridBasedRunner.Runner.Instance.IsFreeModeOn = true;
			GridBasedRunner.Runner.Instance.isMagnet = true;
			GridBasedRunner.Runner.Instance.IsInvincible = true;
			GridBasedRunner.Runner.Instance.ShowShadow(false);

			// Each missile is optional; with no prefab set, its field keeps its previous value,
			// which is null after a Deactivate.
			if(cardTrickMissileRef.Object!=null)
			{
				cardTrickMissile = Instantiate(cardTrickMissileRef.Object).GetComponent<GridBasedRunner.FreeMissile>();
			}

			if(hoopsCollectorMissileRef.Object!=null)
			{
				hoopsCollectorMissile = Instantiate(hoopsCollectorMissileRef.Object).GetComponent<GridBasedRunner.FreeMissile>();
			}

			if(CameraOverrider != null)
				CameraOverrider.SetCameraOverride();

		}

	}
}
