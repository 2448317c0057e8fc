/*
 * Shrinks the runner while a power is active and hides it while it passes through obstacles.
 * ShrinkMissile is a trigger volume that keeps a list of overlapping obstacle objects. It raises
 * one event when the first obstacle enters and another when the last one leaves. PowerShrink.Use
 * sets runner flags, starts a scale-down, spawns the detector and listens to both events.
 * Deactivate unhooks and destroys the detector, restores the flags and scale, spawns an end
 * missile and removes the power's FX objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using GridBasedRunner;
using System.Collections;
using Framework.FX;

public class ShrinkMissile : MonoBehaviour 
{
	
	/// <summary>
	/// Holds the obstacles that currently overlap, so enter and exit events fire only at the edges.
	/// For example, A enters (event), B enters (none), A leaves (none), B leaves (event).
	/// </summary>
	private List<GameObject> obstacleList;
	
	public event GenericEventHandler OnEnterObstacle;
	public event GenericEventHandler OnExitObstacle;
	
	void Start () 
	{
		obstacleList = new List<GameObject>();
	}
	
	private void OnTriggerEnter(Collider other) 
	{
		// Colliders without an Obstacle component are ignored, so they never reach the list.
		Obstacle obstacle = other.gameObject.GetComponent<Obstacle>();
		if (obstacle)
		{
			// The count is checked before the add, so only an entry into an empty list raises the
			// event.
			if(obstacleList.Count < 1 && OnEnterObstacle != null)
				OnEnterObstacle(); 

			obstacleList.Add(other.gameObject);
		}
	}
	
	private void OnTriggerExit(Collider other) 
	{
		// Only tracked objects are removed, so leaving a collider that is not an obstacle does
		// nothing.
		if(obstacleList.Contains(other.gameObject))
		{
			obstacleList.Remove(other.gameObject);

			if(obstacleList.Count < 1 && OnExitObstacle != null)
				OnExitObstacle();
		}
	}
}
namespace IXSARIA
{
	[CreateAssetMenu(fileName = "PowerShrink", menuName = "Skill/Power/Atom/PowerShrink", order = 0)]
	public class PowerShrink : GridBasedRunner.Power
	{	
		/// <summary>
		/// The uniform scale used while shrunk; OnExitObstacle also restores to this value.
		/// </summary>
		private const float TARGET_SCALE = 0.2f;
		
		public CameraOverrider CameraOverrider;
		
		public GameObjectRef ObstacleDetectorRef;
		private ShrinkMissile ObstacleDetector;
		
		public FXDefinition fxOnDisappear;
		public FXDefinition fxOnReappear;
		
		public GameObjectRef MissileEndRef;
		private Missile MissileEndInstance;
		
		public override void Deactivate ()
		{ 
			base.Deactivate();
			
			// The detector is cleaned up before the runner checks, so it is destroyed even when no
			// runner or hero remains.
			if (ObstacleDetector != null)
			{
				ObstacleDetector.OnEnterObstacle -= OnEnterObstacle;
				ObstacleDetector.OnExitObstacle -= OnExitObstacle;

				GameObject.Destroy(ObstacleDetector.gameObject);
				ObstacleDetector = null;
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
			
			// Scale back up
			Runner.Instance.StartCoroutine(ScaleCharacter(1f, 0.3f));
			
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
		
			if (MissileEndRef.Object == null)
			{
				return;
			}
			
			GameObject obj = GameObject.Instantiate(MissileEndRef.Object);
			
			MissileEndInstance = obj.GetComponent<Missile>();
			MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
			MissileEndInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
			MissileEndInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
			MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
			
			// The visual's grandparent holds the FX; each child whose name starts with
			// "FX_Atom_Power_" is destroyed, walking from the last child to the first.
			Transform fxParent = Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.transform.parent.parent;

			for (int i = fxParent.childCount-1; i >= 0; i--) 
			{
				if(fxParent.GetChild(i).name.StartsWith("FX_Atom_Power_")) 
				{
					GameObject.Destroy(fxParent.GetChild(i).gameObject);
				}
			}
		}
		
		public override void Use ()
		{ 
			base.Use();

			AudioManager.Play(AudioTag.SFX_PLASTICMAN_POWER_1_IN);
			
			Runner.Instance.IsFreeModeOn = true;
			Runner.Instance.isMagnet = true;
			Runner.Instance.IsInvincible = true;
			Runner.Instance.ShowShadow(false);

			// Scale down
			Runner.Instance.StartCoroutine(ScaleCharacter(TARGET_SCALE, 0.3f));
			
			// Animations
			if (Runner.Instance.IsOnGround)
			{
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play("RunCycle");
			}
			else
			{
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Jump_Landing");	
			}

			// Obstacle hiding is skipped when no detector prefab is set.
			if (ObstacleDetectorRef.Object != null)
			{
				GameObject detectorObj = GameObject.Instantiate(ObstacleDetectorRef.Object);
				ObstacleDetector = detectorObj.GetComponent<ShrinkMissile>();
				ObstacleDetector.OnEnterObstacle 	+= OnEnterObstacle;
				ObstacleDetector.OnExitObstacle 	+= OnExitObstacle;
			}	
			
			CameraOverrider.SetCameraOverride();
		}
		
		/// <summary>
		/// Interpolates linearly from the current x scale, applied to all three axes. From 1 to 0.2
		/// over 0.3 s the delta is -0.8, so at 0.15 s the fraction is 0.5 and the scale is 0.6.
		/// </summary>
		private IEnumerator ScaleCharacter(float target, float duration)
		{
			Vector3 scale = new Vector3();
			float start = Runner.Instance.VisualTransform.localScale.x;

			float delta =  target - start;
			
			float elapsedTime = 0;
			
			
			while (elapsedTime < duration)
			{
				elapsedTime += Time.deltaTime;
				// Clamping keeps the fraction from going past 1 on the last frame, and the exact
				// target is set again after the loop.
				elapsedTime = elapsedTime > duration ? duration : elapsedTime;
				
				float perc =  elapsedTime / duration;

				float val = start + (delta * perc);

				scale.Set(val,val,val);
				Runner.Instance.VisualTransform.localScale = scale;
				yield return null;
			}

			scale.Set(target,target,target);
			Runner.Instance.VisualTransform.localScale = scale;
		}
		
		private void OnEnterObstacle()
		{
			// A zero scale hides the runner while it overlaps an obstacle.
			Runner.Instance.VisualTransform.localScale = Vector3.zero;
			
			fxOnDisappear.Spawn(Runner.Instance.gameObject);
			
			AudioManager.Play(AudioTag.SFX_ATOM_ABILITY_1);
		}
		
		private void OnExitObstacle()
		{
			Runner.Instance.VisualTransform.localScale = new Vector3(TARGET_SCALE,TARGET_SCALE,TARGET_SCALE);
			
			fxOnReappear.Spawn(Runner.Instance.gameObject);
		}
		
	}
}
