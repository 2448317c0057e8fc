using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// A laser barrier. Once closed its beam is gone and nothing stops on it.
	/// </summary>
	public class LaserObstacle : Obstacle
	{
		[SerializeField]
		private GameObject beam;

		public void CloseLaser()
		{
			if (beam != null)
			{
				beam.SetActive(false);
			}
			Collider[] colliders = GetComponentsInChildren<Collider>();
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = false;
			}
		}
	}
}
