/*
 * Merges the child meshes under a transform into one mesh per distinct material set.
 * CombineChildren gathers the material sets and rebuilds a fresh CombinerRoot child. For each set
 * shared by more than one renderer, it calls Combine. Combine bakes those meshes into a new object
 * under the root and disables the source renderers. Two sets match when they have the same length
 * and contain the same materials, in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public static class MeshCombiner
	{
		public static Transform CombineChildren(Transform target, Material[][] materials = null)
		{
			if (materials == null)
			{
				materials = MeshCombiner.FindAllMaterialsInTransform(target);
			}
			// An earlier CombinerRoot is removed with DestroyImmediate, so its combined renderers
			// are already gone when the searches below run.
			Transform oldRoot = target.FindChild("CombinerRoot");
			if (oldRoot)
			{
				UnityEngine.Object.DestroyImmediate(oldRoot.gameObject);
			}
			Transform root = new GameObject("CombinerRoot").transform;
			root.parent = target;
			root.localPosition = Vector3.zero;
			root.localRotation = Quaternion.identity;
			root.localScale = Vector3.one;
			for (int i = 0; i < materials.Length; i++)
			{
				List<MeshFilter> list = MeshCombiner.FindMeshFiltersFromMaterial(target, materials[i]);
				// Sets used by only one renderer are left untouched.
				if (list.Count > 1)
				{
					MeshCombiner.Combine(root, list, materials[i]);
				}
			}
			return root;
		}

		private static void Combine(Transform parent, List<MeshFilter> listmesh, Material[] mat)
		{
			Mesh mesh = new Mesh();
			mesh.name = mat[0].name + "_MeshCombined";
			// There is one entry per source mesh per material slot. Three meshes with 2 materials
			// give 6 entries, laid out mesh-major as i * 2 + j.
			CombineInstance[] instances = new CombineInstance[listmesh.Count * mat.Length];
			Material[] combinedMats = new Material[listmesh.Count * mat.Length];
			for (int i = 0; i < listmesh.Count; i++)
			{
				for (int j = 0; j < mat.Length; j++)
				{
					CombineInstance combineInstance = default(CombineInstance);
					combineInstance.mesh = listmesh[i].sharedMesh;
					// Meshes with fewer submeshes than materials reuse their last submesh for the
					// extra slots.
					combineInstance.subMeshIndex = Mathf.Min(j, listmesh[i].sharedMesh.subMeshCount - 1);
					// Expresses each source's world transform in the parent's local space, so the
					// combined object can sit at the parent's identity local transform.
					combineInstance.transform = parent.localToWorldMatrix.inverse * listmesh[i].transform.localToWorldMatrix;
					instances[i * mat.Length + j] = combineInstance;
					// Materials come from each source renderer in its own slot order, so submesh j
					// of mesh i keeps that renderer's j-th material.
					combinedMats[i * mat.Length + j] = listmesh[i].GetComponent<MeshRenderer>().sharedMaterials[j];
				}
				listmesh[i].GetComponent<MeshRenderer>().enabled = false;
			}
			// Passing false gives each source submesh its own submesh; passing true applies the matrices
			// above.
			mesh.CombineMeshes(instances, false, true);
			GameObject gameObject = new GameObject();
			gameObject.name = "Combined_" + mat[0].name;
			gameObject.transform.parent = parent;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
			MeshRenderer meshRenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
			meshFilter.sharedMesh = mesh;
			meshRenderer.sharedMaterials = combinedMats;
		}

		private static Material[][] FindAllMaterialsInTransform(Transform target)
		{
			List<Material[]> list = new List<Material[]>();
			MeshRenderer[] componentsInChildren = target.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				Material[] shared = componentsInChildren[i].sharedMaterials;
				// A set counts as new unless an existing set has the same length and all of its
				// materials appear in the new set.
				if (!list.Any((Material[] m) => m.Length == shared.Length && m.Intersect(shared).Count<Material>() == m.Length))
				{
					list.Add(shared);
				}
			}
			return list.ToArray();
		}

		private static List<MeshFilter> FindMeshFiltersFromMaterial(Transform parent, Material[] mat)
		{
			MeshRenderer[] componentsInChildren = parent.GetComponentsInChildren<MeshRenderer>();
			List<MeshFilter> list = new List<MeshFilter>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				MeshRenderer meshRenderer = componentsInChildren[i];
				if (meshRenderer.sharedMaterials.Length == mat.Length && meshRenderer.sharedMaterials.Intersect(mat).Count<Material>() == mat.Length)
				{
					GameObject gameObject = meshRenderer.gameObject;
					MeshFilter component = gameObject.GetComponent<MeshFilter>();
					list.Add(component);
				}
			}
			return list;
		}
	}
}
