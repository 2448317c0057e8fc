/*
 * Places Count instances of seeded-random skins in one of two ways. With a spline, it steps along
 * it at Spacing intervals and orients each copy to the spline frame. Without one, it lays them in
 * a line stepping by OffSet from the world origin. The seed combines Seed with a static counter
 * shared by every instance of this class, so the picks depend on how many objects were spawned
 * before. Only spline placements go through the pool and into Spawned, which OnDestroy hands to
 * Pool.Destroy. With Combine set, the children are merged by MeshCombiner afterwards.
 */
using System;
using System.Collections.Generic;
using Framework.Camera;
using Framework.Pathing;
using Framework.Pooling;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public class GameObjectDupliArray : MonoBehaviour
	{
		public int Seed;

		public Vector3 OffSet;

		public int Count = 1;

		public SkinnedGameObject InputGameObjects;

		public float OffSetBinormal;

		public Spline spline;

		public float Spacing;

		public bool LookUp;

		public bool XMirror;

		public bool Combine = true;

		public List<GameObject> Spawned = new List<GameObject>();

		public static int numSpawned;

		public bool Parent;

		public void SpawnObjects()
		{
			Vector3 offset = this.OffSet;
			for (int i = 0; i < this.Count; i++)
			{
				GameObjectDupliArray.numSpawned++;
				// Rounds a seeded value between 0 and the last skin index, so with 3 skins the
				// result is 0, 1 or 2.
				int skinIndex = Mathf.RoundToInt(ProceduralMathf.SeededRandom(0f, (float)(this.InputGameObjects.SkinsRef.Count - 1), (float)GameObjectDupliArray.numSpawned + (float)this.Seed));
				if (this.spline != null)
				{
					// Positions past the spline's end are skipped. With a length of 10 and a
					// spacing of 4, only i = 0, 1 and 2 place objects.
					if ((float)i * this.Spacing < this.spline.TotalLength)
					{
						Vector3 position = this.spline.GetPosition((float)i * this.Spacing);
						Quaternion orientation = this.spline.GetOrientation((float)i * this.Spacing);
						Vector3 tangeant = this.spline.GetTangeant((float)i * this.Spacing);
						// Column 0 of the rotation matrix is the orientation's local X axis, which
						// is used as the sideways binormal.
						Vector3 binormal = orientation.RotationMatrix().GetColumn(0);
						Vector3 forward = tangeant;
						if (this.LookUp)
						{
							forward = Vector3.Cross(binormal, Vector3.up);
						}
						Vector3 up = Vector3.Cross(forward, binormal);
						Matrix4x4 matrix = new Matrix4x4();
						matrix.SetColumn(0, position.ToVector4(1f));
						matrix.SetColumn(1, binormal.ToVector4(1f));
						matrix.SetColumn(2, up.ToVector4(1f));
						matrix.SetColumn(3, forward.ToVector4(1f));
						Quaternion rotation = Quaternion.LookRotation(forward, up);
						// XMirror flips the sign of both offsets, which puts the copy on the
						// opposite side. It also negates the local Z scale below.
						float mirror = (float)((!this.XMirror) ? 1 : -1);
						position += binormal * this.OffSetBinormal * mirror;
						position += this.OffSet * mirror;
						GameObject instance = global::Framework.Pooling.Pool.Instantiate(this.InputGameObjects.SkinsRef[skinIndex].Object, position, rotation);
						this.Spawned.Add(instance);
						if (this.Parent)
						{
							instance.transform.parent = base.transform;
						}
						if (this.XMirror)
						{
							instance.transform.localScale = new Vector3(instance.transform.localScale.x, instance.transform.localScale.y, instance.transform.localScale.z * -1f);
						}
						if (this.OffSetBinormal < 0f)
						{
							instance.transform.Rotate(new Vector3(0f, 180f, 0f), Space.Self);
						}
						// Each copy turns a quarter turn about local Y. It first turns a half turn
						// when the binormal offset is negative.
						instance.transform.Rotate(new Vector3(0f, -90f, 0f), Space.Self);
						if (this.Combine)
						{
							instance.transform.parent = base.transform;
						}
					}
				}
				else
				{
					Vector3 position = (float)i * offset;
					GameObject instance = (GameObject)UnityEngine.Object.Instantiate(this.InputGameObjects.SkinsRef[skinIndex].Object, position, Quaternion.identity);
					if (this.OffSetBinormal < 0f)
					{
						instance.transform.Rotate(new Vector3(0f, 180f, 0f), Space.Self);
					}
					instance.transform.Rotate(new Vector3(0f, -90f, 0f), Space.Self);
					if (this.Combine)
					{
						instance.transform.parent = base.transform;
					}
				}
			}
			if (this.Combine)
			{
				MeshCombiner.CombineChildren(base.transform, null);
			}
		}

		private void OnDestroy()
		{
			int i = 0;
			int count = this.Spawned.Count;
			while (i < count)
			{
				GameObject go = this.Spawned[i];
				global::Framework.Pooling.Pool.Destroy(go);
				i++;
			}
		}
	}
}
