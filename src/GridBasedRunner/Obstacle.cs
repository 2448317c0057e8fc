using Framework.Audio;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// A pattern item that stops the runner when its collider meets the runner's. Jumping over a
	/// low one or sliding under a high one is a matter of the two colliders not meeting.
	/// </summary>
	public class Obstacle : RunnerGPI
	{
		[SerializeField]
		private BlockingType blockingType;

		[SerializeField]
		private AudioTag hitAudio;

		/// <summary>
		/// Rows, from its own, over which the runner can stand on top of this obstacle; 0 for
		/// an obstacle that is no platform.
		/// </summary>
		public int VolumeLength;

		public void PlayHitAudio()
		{
			AudioManager.Play(hitAudio);
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (other.GetComponent<Runner>() == null)
			{
				return;
			}
			Runner.Instance.Hit(this, blockingType);
		}
	}
}
