/*
 * Instantiates copies of a template prefab along a spline. It either places a fixed count spread
 * evenly by normalised parameter, or places one copy every fixed distance along the length. Awake
 * sizes the instance array and starts the Spawn coroutine. The coroutine waits one frame and then
 * creates one copy per frame. OnDestroy destroys whatever copies exist by then.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Framework.Pathing
{
	public class SplineSpawner : MonoBehaviour
	{
		public enum SpawnType
		{
			Count,
			Distance
		}

		[SerializeField]
		private GameObject template;

		[SerializeField]
		private Spline spline;

		[SerializeField]
		private SplineSpawner.SpawnType type;

		private GameObject[] instances;

		[SerializeField]
		private bool isActive = true;

		[SerializeField]
		[Inspect("IsSpawnCount")]
		private int count = 5;

		[SerializeField]
		[Inspect("IsSpawnCount", false)]
		private float distance = 5f;

		public bool IsSpawnCount()
		{
			return this.type == SplineSpawner.SpawnType.Count;
		}

		private void Awake()
		{
			if (this.template == null || this.spline == null || !this.isActive)
			{
				return;
			}
			if (this.type == SplineSpawner.SpawnType.Count)
			{
				this.instances = new GameObject[this.count];
			}
			else
			{
				// A length of 23 and a distance of 5 give (int)4.6 = 4 slots, placed at 0, 5, 10
				// and 15.
				this.instances = new GameObject[(int)(this.spline.TotalLength / this.distance)];
			}
			base.StartCoroutine(this.Spawn());
		}

		private IEnumerator Spawn()
		{
			yield return null;
			if (this.type == SplineSpawner.SpawnType.Count)
			{
				int i = 0;
				while (i < this.count)
				{
					// The parameters run from 0 to 1 inclusive, so a count of 5 gives 0, 0.25,
					// 0.5, 0.75 and 1. A count of 1 uses 0 rather than dividing by zero.
					Vector3 position = this.spline.Evaluate((this.count > 1) ? ((float)i / (float)(this.count - 1)) : 0f);
					this.instances[i] = (GameObject)UnityEngine.Object.Instantiate(this.template, position, Quaternion.identity);
					yield return null;
					i++;
				}
			}
			else
			{
				float total = this.spline.TotalLength;
				int i = 0;
				while (i < (int)(total / this.distance))
				{
					Vector3 position = this.spline.GetPosition((float)i * this.distance);
					this.instances[i] = (GameObject)UnityEngine.Object.Instantiate(this.template, position, Quaternion.identity);
					yield return null;
					i++;
				}
			}
			yield break;
		}

		private void OnDestroy()
		{
			if (this.instances == null)
			{
				return;
			}
			for (int i = 0; i < this.instances.Length; i++)
			{
				GameObject x = this.instances[i];
				// Unity's equality operator treats destroyed objects as null, so copies already
				// destroyed elsewhere are skipped.
				if (!(x == null))
				{
					UnityEngine.Object.Destroy(this.instances[i]);
					this.instances[i] = null;
				}
			}
		}
	}
}
