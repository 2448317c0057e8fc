/*
 * Rebuilds the object's mesh by running BaseMesh through each enabled modifier in list order, then
 * assigns the result to the MeshFilter. ComputeStack fetches missing components and creates an
 * empty base mesh when needed, so it can run before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	[Serializable]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class ModifierStack : MonoBehaviour
	{
		[CreateDerived]
		public List<Modifier> Modifiers;

		private MeshRenderer MeshRenderer;

		private MeshFilter MeshFilter;

		public Mesh BaseMesh;

		private void Start()
		{
			this.MeshRenderer = base.GetComponent<MeshRenderer>();
			this.MeshFilter = base.GetComponent<MeshFilter>();
		}

		private void Update()
		{
		}

		public void ComputeStack()
		{
			if (this.Modifiers == null)
			{
				this.Modifiers = new List<Modifier>();
			}
			if (this.MeshFilter == null)
			{
				this.MeshFilter = base.GetComponent<MeshFilter>();
			}
			if (this.MeshRenderer == null)
			{
				this.MeshRenderer = base.GetComponent<MeshRenderer>();
			}
			if (this.BaseMesh == null)
			{
				this.BaseMesh = new Mesh();
				this.BaseMesh.name = "Stack";
			}
			ModifiableMesh modifiableMesh = new ModifiableMesh();
			modifiableMesh.AquireMesh(this.BaseMesh, true);
			for (int i = 0; i < this.Modifiers.Count; i++)
			{
				if (this.Modifiers[i].Enable)
				{
					this.Modifiers[i].Modify(ref modifiableMesh);
				}
			}
			Mesh mesh = modifiableMesh.ToMesh();
			// A null result means the UV count no longer matched the vertex count, so the current
			// mesh is kept.
			if (mesh == null)
			{
				return;
			}
			// ToMesh never copies the normal buffer, so normals are recomputed here.
			mesh.RecalculateNormals();
			this.MeshFilter.sharedMesh = mesh;
		}
	}
}
