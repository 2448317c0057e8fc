/*
 * Power that makes the runner free-moving, magnetic and invincible while a detector object spawned
 * in Use reports obstacles it touches. Each reported obstacle is destroyed, with a slash animation
 * and a sound. Deactivate unhooks and destroys the detector, restores the runner flags and camera,
 * and plays "Power_Out". When an end missile prefab is set, it spawns that missile at the runner's
 * grid position and deletes the sword objects under the costume's "CTRL_Sword" node. The obstacle
 * counter and detector reference are shared state between these calls.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using Framework.Camera;
using Framework.Audio;

/// <summary>
/// Relays trigger entries to listeners, but only for colliders whose GameObject carries an Obstacle
/// component.
/// </summary>
public class GodKillerMissile : MonoBehaviour
{
	public event ColliderEventHandler OnEnterObstacle;

	void OnTriggerEnter(Collider other)
	{
		GridBasedRunner.Obstacle obs = other.gameObject.GetComponent<GridBasedRunner.Obstacle>();
		if(obs && OnEnterObstacle != null)
			OnEnterObstacle(this,other);
	}
}

namespace IXSARIA
{
	public class PowerGodKiller : GridBasedRunner.Power
	{
		public CameraOverrider CameraOverrider;

		public GameObjectRef ObstacleDetectorRef;
		GodKillerMissile ObstacleDetector;

		public GameObjectRef MissileEndRef;
		GridBasedRunner.Missile MissileEndInstance;

		public override void Use()
		{
			base.Use();
			GridBasedRunner.Runner.Instance.IsFreeModeOn = true;
			GridBasedRunner.Runner.Instance.isMagnet = true;
			GridBasedRunner.Runner.Instance.IsInvincible = true;
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Power_In");
			// The counter is reset on each use, so every activation starts with a left slash.
			obstacleCount = 0;

			if(ObstacleDetectorRef.Object!=null)
			{
				ObstacleDetector = Instantiate(ObstacleDetectorRef.Object).GetComponent<GodKillerMissile>();
				ObstacleDetector.OnEnterObstacle += OnEnterObstacle;
			}
			// Unlike the detector, the camera overrider is used without a null check, so it must
			// be assigned.
			CameraOverrider.SetCameraOverride();
			AudioManager.Play(audioToPlayOnPowerStart,false);


		}

		int obstacleCount;
		void OnEnterObstacle(object sender, Collider other)
		{
			// Slashes alternate by count parity: obstacle counts 0, 1, 2 play left, right, left.
			if(obstacleCount%2 == 0)
				GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Power_Slash_Left");
			else 
				GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Power_Slash_Right");
			obstacleCount++;
			AudioManager.Play(AudioTag.SFX_SFX_OBSTACLE_DESTROYED,false);

			// The collider's own GameObject is destroyed, which may be a child of the obstacle.
			Destroy(other.gameObject);
		}

		[SerializeField]
		AudioTag audioToPlayOnPowerStart;

		public override void Deactivate ()
		{
			base.Deactivate();

			if(ObstacleDetector != null)
			{
				// The handler is removed before the detector is destroyed, so the asset keeps no
				// subscription to a destroyed object.
				ObstacleDetector.OnEnterObstacle -= OnEnterObstacle;				
				Destroy(ObstacleDetector.gameObject);
				ObstacleDetector = null;
			}
			if(GridBasedRunner.Runner.Instance == null)
				return;
			if(GridBasedRunner.Runner.Instance.CurrentHero == null)
				return;
			if(GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume == null)
				return;
			GridBasedRunner.Runner.Instance.IsFreeModeOn = false;
			GridBasedRunner.Runner.Instance.isMagnet = false;
			GridBasedRunner.Runner.Instance.IsInvincible = false;
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Power_Out");
			GridBasedRunner.Runner.Instance.MainCameraOverrider.SetCameraOverride();
			if(MissileEndRef.Object != null)
			{
				GameObject g =  Instantiate(MissileEndRef.Object);
				MissileEndInstance = g.GetComponent<GridBasedRunner.Missile>();
				MissileEndInstance.CurrentModule = GridBasedRunner.RunnerGameManager.Runner.CurrentModule;
				MissileEndInstance.Coord = GridBasedRunner.RunnerGameManager.Runner.Coord;
				MissileEndInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
				MissileEndInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
				MissileEndInstance.FreeModePos = GridBasedRunner.Runner.Instance.FreeFromLanesPosition;
				// This expects the costume visual to have a first child containing "CTRL_Sword";
				// iterating that transform visits its direct children.
				var bsCont = GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.transform.GetChild(0).FindChild("CTRL_Sword");
				foreach(Transform sword in bsCont)
				{
					Destroy(sword.gameObject);
				}
			}
		}
	}

}
