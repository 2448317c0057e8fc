using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Box carried by a flying hero: it collects the pickups it meets (collect) and breaks the
	/// obstacles it meets (destroy).
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class FlyingCollector : MonoBehaviour
	{
		public bool collect;
		public bool destroy;

		private void OnTriggerEnter(Collider other)
		{
			if (collect)
			{
				Collectable collectable = other.GetComponent<Collectable>();
				if (collectable != null && collectable.CanBeCollectedByAbility)
				{
					collectable.Collect();
				}
			}
			if (destroy)
			{
				Obstacle obstacle = other.GetComponent<Obstacle>();
				if (obstacle != null)
				{
					obstacle.PlayHitAudio();
					obstacle.Destroy();
				}
			}
		}
	}
}
