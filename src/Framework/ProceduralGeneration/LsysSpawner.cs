/*
 * Expands one level of a recursive prefab hierarchy. Each LsysTarget gives a prefab with an
 * offset, a rotation and a scale relative to the spawner. Spawn instantiates every target and tags
 * it with an LsysSpawned that points back at the spawner. It returns the new objects that are
 * themselves spawners, so a caller can expand them in turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	[Serializable]
	public class LsysTarget
	{
		public Vector3 targetPos;

		public Vector3 targetRot;

		public Vector3 targetScale;

		public GameObject prefabs;

		public Mesh MeshDisplay;
	}

	public class LsysSpawner : MonoBehaviour
	{
		public LsysTarget[] target;

		public List<LsysSpawner> Spawn(ref List<LsysSpawned> LsysSpawnedList)
		{
			List<LsysSpawner> list = new List<LsysSpawner>();
			for (int i = 0; i < this.target.Length; i++)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.target[i].prefabs, base.transform.position + this.target[i].targetPos, base.transform.rotation);
				LsysSpawned lsysSpawned = gameObject.AddComponent<LsysSpawned>();
				lsysSpawned.ParentTo = base.transform;
				LsysSpawnedList.Add(lsysSpawned);
				// The instantiate position ignored the spawner's rotation and scale, so it is
				// replaced by TransformPoint, which applies the full transform to targetPos.
				gameObject.transform.position = base.transform.TransformPoint(this.target[i].targetPos);
				gameObject.transform.rotation = base.transform.rotation * Quaternion.Euler(this.target[i].targetRot);
				gameObject.transform.localScale = this.target[i].targetScale;
				LsysSpawner component = gameObject.GetComponent<LsysSpawner>();
				if (component != null)
				{
					list.Add(component);
				}
			}
			return list;
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			Gizmos.matrix = base.transform.localToWorldMatrix;
			for (int i = 0; i < this.target.Length; i++)
			{
				Gizmos.DrawMesh(this.target[i].MeshDisplay, this.target[i].targetPos, Quaternion.Euler(this.target[i].targetRot), this.target[i].targetScale);
			}
		}
	}
}
