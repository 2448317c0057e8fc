using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A value that moves toward its Target each time ApplyDamping is called (once a frame).
	/// Damping is the share of the gap closed per call: 0 holds the value, 1 reaches the target at
	/// once. Velocity is a push, in units per second, added to the value and fading with the same
	/// Damping.
	/// </summary>
	[Serializable]
	public class DampedFloat
	{
		public float Value;
		public float Target;
		public float Damping;
		public float Velocity;

		public void ApplyDamping()
		{
			Value += Velocity * Time.deltaTime;
			Velocity = Mathf.Lerp(Velocity, 0f, Damping);
			Value = Mathf.Lerp(Value, Target, Damping);
		}

		/// <summary>
		/// Value and Target both become value, with no push left.
		/// </summary>
		public void ForceImediateValue(float value)
		{
			Value = value;
			Target = value;
			Velocity = 0f;
		}
	}
}
