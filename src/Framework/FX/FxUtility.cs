using UnityEngine;

namespace Framework
{
	public static class FxUtility
	{
		/// <summary>
		/// A copy of the effect placed on the transform; when attach is set it is parented there
		/// and follows it.
		/// </summary>
		public static GameObject SpawnOnTransform(GameObject fx, Transform transform, bool attach)
		{
			GameObject instance = Object.Instantiate(fx, transform.position, transform.rotation);
			if (attach)
			{
				instance.transform.SetParent(transform, true);
			}
			return instance;
		}
	}
}
