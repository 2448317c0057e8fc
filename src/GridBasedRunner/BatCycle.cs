using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// The bike a hero rides during the bat cycle power.
	/// </summary>
	public class BatCycle : MonoBehaviour
	{
		/// <summary>
		/// Mounts the bike under the rider, so it moves with it.
		/// </summary>
		public void SetToParent(Transform parent)
		{
			transform.SetParent(parent, false);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Leaves the rider where it stands.
		/// </summary>
		public void ExitTrack()
		{
			transform.SetParent(null, true);
		}
	}
}
