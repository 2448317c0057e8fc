using System.Collections.Generic;
using UnityEngine;

namespace Framework.Pooling
{
	/// <summary>
	/// Copies of prefabs that are reused instead of made anew: Destroy puts a copy that came from
	/// here aside, inactive, and the next Instantiate of the same prefab takes it back.
	/// </summary>
	public static class Pool
	{
		static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();

		/// <summary>
		/// Marks a copy made by the pool with the prefab it was made from.
		/// </summary>
		class Member : MonoBehaviour
		{
			internal GameObject prefab;
		}

		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			Stack<GameObject> stack;
			if (free.TryGetValue(prefab, out stack))
			{
				while (stack.Count > 0)
				{
					GameObject reused = stack.Pop();
					// A copy destroyed meanwhile is gone for good.
					if (reused == null) continue;

					reused.transform.position = position;
					reused.transform.rotation = rotation;
					reused.SetActive(true);
					return reused;
				}
			}

			GameObject instance = Object.Instantiate(prefab, position, rotation);
			instance.AddComponent<Member>().prefab = prefab;
			return instance;
		}

		/// <summary>
		/// A copy that did not come from the pool is destroyed.
		/// </summary>
		public static void Destroy(GameObject instance)
		{
			Member member = instance == null ? null : instance.GetComponent<Member>();
			if (member == null)
			{
				Object.Destroy(instance);
				return;
			}

			instance.SetActive(false);
			instance.transform.SetParent(null, false);

			Stack<GameObject> stack;
			if (!free.TryGetValue(member.prefab, out stack))
			{
				stack = new Stack<GameObject>();
				free[member.prefab] = stack;
			}
			stack.Push(instance);
		}
	}
}
