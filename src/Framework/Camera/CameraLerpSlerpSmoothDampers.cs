/*
 * Three interchangeable dampers that move a camera position or rotation one step per call from its
 * current value toward a target, scaled by the elapsed delta. The lerp and slerp variants keep no
 * state; the smooth damper carries velocities from one call to the next.
 */
using UnityEngine;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Lerp Damper")]
	public class CameraLerpDamper : CameraDamper
	{
		[Inspect]
		public float strength = 5f;

		#region implemented abstract members of CameraDamper

		/// <summary>
		/// Lerp clamps strength * delta to [0,1]. With strength 5 and delta 0.02, each call closes
		/// 10% of the remaining gap, and a delta of 0.2 or more snaps to the target.
		/// </summary>
		public override Vector3 Process(Vector3 from, Vector3 to, float delta)
		{
			return Vector3.Lerp(from, to, strength * delta);
		}

		public override Quaternion Process(Quaternion from, Quaternion to, float delta)
		{
			return Quaternion.Lerp(from, to, strength * delta);
		}
		#endregion
	}

	[AddComponentMenu("")]
	[Descriptor(Name = "Slerp Damper")]
	public class CameraSlerpDamper : CameraDamper
	{
		[Inspect]
		public float strength = 5f;

		#region implemented abstract members of CameraDamper

		/// <summary>
		/// Vector3.Slerp treats the vectors as directions, swinging around the origin while
		/// blending their lengths, so the path bends unlike the lerp variant's straight one.
		/// </summary>
		public override Vector3 Process(Vector3 from, Vector3 to, float delta)
		{
			return Vector3.Slerp(from, to, strength * delta);
		}

		public override Quaternion Process(Quaternion from, Quaternion to, float delta)
		{
			return Quaternion.Slerp(from, to, strength * delta);
		}
		#endregion
	}

	[AddComponentMenu("")]
	[Descriptor(Name = "Smooth Damper")]
	public class CameraSmoothDamper : CameraDamper
	{
		[Inspect]
		public float reachTime = 5f;

		/// <summary>
		/// These velocities persist across calls, so feeding one instance two unrelated streams
		/// mixes their momentum.
		/// </summary>
		private Vector3 velocity;
		private Vector3 angularVelocity;

		#region implemented abstract members of CameraDamper

		public override Vector3 Process(Vector3 from, Vector3 to, float delta)
		{
			return Vector3.SmoothDamp(from, to, ref velocity, reachTime, float.MaxValue, delta);
		}

		public override Quaternion Process(Quaternion from, Quaternion to, float delta)
		{
			// Each Euler axis is damped on its own and wraps at 360 degrees; float.MaxValue leaves
			// the speed unlimited.
			var x = Mathf.SmoothDampAngle(from.eulerAngles.x, to.eulerAngles.x, ref angularVelocity.x, reachTime, float.MaxValue, delta);
			var y = Mathf.SmoothDampAngle(from.eulerAngles.y, to.eulerAngles.y, ref angularVelocity.y, reachTime, float.MaxValue, delta);
			var z = Mathf.SmoothDampAngle(from.eulerAngles.z, to.eulerAngles.z, ref angularVelocity.z, reachTime, float.MaxValue, delta);

			return Quaternion.Euler(x, y, z);
		}

		#endregion
	}
}
