/*
 * Base behaviour for objects placed on a Pattern's grid, indexed by binormal, height and distance.
 * Start adds each instance to a static list and, when it has a parent Pattern and a
 * SplineCoordinate, writes itself into pattern.GPIs. MoveToSplineCoordinates places it along the
 * module spline and registers it at the new cell. OnDestroy removes the grid entry, reports to
 * RunnerGameManager and may spawn a generic effect. It is guarded so its body runs once and is
 * skipped during application quit. Use reports to the game manager only on its first call per
 * instance.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using IXSARIA;
using System.Collections.Generic;
using Framework.FX;

namespace GridBasedRunner
{
	public abstract class RunnerGPI : MonoBehaviour
	{
		[SerializeField]
		FXDefinition destroyFX;

		[HideInInspector]
		public Pattern pattern;

		bool markedForDestroy = false;

		protected bool alreadyUsed = false;
		protected SplineCoordinate splineCoordinate;
		
		bool isQuitting = false;

		/// <summary>
		/// Shared by every instance. In DestroyAllGpis, entries whose objects are already destroyed
		/// compare equal to null in Unity and are skipped before the list is cleared.
		/// </summary>
		private static List<RunnerGPI> AllGpis = new List<RunnerGPI>();

		protected RunnerGPI ()
		{
		}
		
		public static void DestroyAllGpis ()
		{
			for (int i = 0; i < AllGpis.Count; i++)
			{
				RunnerGPI runnerGpi = AllGpis[i];
				if (runnerGpi != null)
					Destroy(runnerGpi.gameObject);
			}
			
			AllGpis.Clear();
		}
		
		protected virtual void Start ()
		{
			AllGpis.Add(this);

			// Unity's Destroy takes effect at the end of the frame, so an object removed here for
			// being closer than z = 150 still runs the registration below.
			if (transform.position.z < 150)
			{
				Destroy(gameObject);
			}

			if (transform.parent != null)
			{
				pattern = transform.parent.GetComponent<Pattern>();

				splineCoordinate = GetComponent<SplineCoordinate>();
				if (splineCoordinate != null)
				{
					pattern.GPIs[this.splineCoordinate.Binormal, this.splineCoordinate.Height, this.splineCoordinate.Distance] = this;
				}
			}
		}

		public virtual void Destroy ()
		{
			if (destroyFX)
			{
				destroyFX.Spawn(gameObject);
			}
			Destroy(gameObject);
		}

		public virtual void EffectAtPercent (float percent)
		{
		}

		public virtual void Enter ()
		{
		}

		public virtual void Exit ()
		{
		}

		public virtual void Use ()
		{
			if (alreadyUsed)
				return;

			alreadyUsed = true;
			RunnerGameManager.Instance.GpiUsed(this);
		}

		public void MoveToSplineCoordinates (SplineCoordinate splCoord)
		{
			Vector3 position = pattern.transform.position + Vector3.forward * splCoord.Distance * pattern.GridSizeDepth;
			Quaternion orientation = Quaternion.identity;
			Vector3 tangeant = Vector3.forward;

			if (pattern.Module.Spline != null)
			{
				position = pattern.Module.Spline.GetPosition(splCoord.Distance * pattern.GridSizeDepth);
				orientation = pattern.Module.Spline.GetOrientation(splCoord.Distance * pattern.GridSizeDepth);
				tangeant = pattern.Module.Spline.GetTangeant(splCoord.Distance * pattern.GridSizeDepth);
			}

			Matrix4x4 newObjectMatrix = Matrix4x4.TRS(position, orientation, Vector3.one);
			
			// The first column of the TRS matrix, the rotated x axis, seeds an up vector. The
			// cross products then rebuild a frame around the tangent: Forward is used for height
			// and Up for lateral offset.
			Vector3 Up = new Vector3(newObjectMatrix.m00, newObjectMatrix.m10, newObjectMatrix.m20);
			Up = Up.normalized;
			Vector3 Forward = Vector3.Cross(tangeant, Up ).normalized;
			Vector3 Normal = tangeant.normalized;
			
			Up = Vector3.Cross( Forward, Normal ).normalized;
			Normal = Vector3.Cross(Up, Forward).normalized;
			
			// Lanes are centred on the pattern. For example, Width 4 and Binormal 3 place the
			// object one GridSizeWidth from the centre along Up.
			transform.position = position
				+ splCoord.Height * Forward * pattern.GridSizeHeight
					+ (splCoord.Binormal - pattern.Width / 2) * Up * pattern.GridSizeWidth;

			transform.rotation = Quaternion.LookRotation(Normal, Forward);

			pattern.GPIs[splCoord.Binormal, splCoord.Height, splCoord.Distance] = this;
		}

		void OnApplicationQuit ()
		{
			isQuitting = true;
		}

		void OnDestroy ()
		{
			// Skipped while quitting so teardown does not reach into patterns or managers.
			// markedForDestroy keeps the rest of the body to a single run.
			if (isQuitting)
				return;

			if (markedForDestroy)
				return;

			markedForDestroy = true;

			if (splineCoordinate != null)
				pattern.RemoveGpi(splineCoordinate.IntVector3);

			if (GameManager.gameIsReady)
				RunnerGameManager.Instance.GpiDestroyed(this);

			// When a destroyFX is set, the effect belongs to Destroy(). The generic DestroyGPI
			// effect from FXManager is spawned only for objects that have no destroyFX.
			if (destroyFX != null)
				return;

			if (Manager<FXManager>.Instance.DestroyGPI != null)
				Manager<FXManager>.Instance.DestroyGPI.Spawn(gameObject, 4.0f);
		}
	}
}
