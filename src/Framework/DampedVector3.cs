using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// The Vector3 form of DampedFloat: Value moves toward Target by the share Damping on each
	/// ApplyDamping, pushed by a fading Velocity in units per second.
	/// </summary>
	[Serializable]
	public class DampedVector3
	{
		public Vector3 Value;
		public Vector3 Target;
		public float Damping;
		public Vector3 Velocity;

		public void ApplyDamping()
		{
			Value += Velocity * Time.deltaTime;
			Velocity = Vector3.Lerp(Velocity, Vector3.zero, Damping);
			Value = Vector3.Lerp(Value, Target, Damping);
		}
	}
}
