/*
 * Holds a mesh as parallel lists of vertices, triangle indices, UVs, normals and colours, so
 * modifiers can grow or reshape it before it is rebuilt as a Unity Mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class ModifiableMesh
	{
		public List<Vector3> VertexBuffer = new List<Vector3>();

		public List<int> IndexBuffer = new List<int>();

		public List<Vector2> UvBuffer = new List<Vector2>();

		public List<Vector3> NormalBuffer = new List<Vector3>();

		public List<Color> ColorBuffer = new List<Color>();

		public void AquireMesh(Mesh mesh, bool clearBuffers = true)
		{
			if (clearBuffers)
			{
				this.VertexBuffer.Clear();
				this.IndexBuffer.Clear();
				this.UvBuffer.Clear();
				this.NormalBuffer.Clear();
				this.ColorBuffer.Clear();
			}
			// Triangle indices are added as they are read, with no offset for vertices already in
			// the buffer.
			this.VertexBuffer.AddRange(mesh.vertices);
			this.IndexBuffer.AddRange(mesh.triangles);
			this.UvBuffer.AddRange(mesh.uv);
			this.NormalBuffer.AddRange(mesh.normals);
			this.ColorBuffer.AddRange(mesh.colors);
		}

		public void ClearBuffers()
		{
			this.VertexBuffer.Clear();
			this.IndexBuffer.Clear();
			this.UvBuffer.Clear();
			this.NormalBuffer.Clear();
			this.ColorBuffer.Clear();
		}

		public Mesh ToMesh()
		{
			Mesh mesh = new Mesh();
			mesh.vertices = this.VertexBuffer.ToArray();
			mesh.triangles = this.IndexBuffer.ToArray();
			// A UV count that differs from the vertex count yields null, so a modifier must add
			// one UV for every vertex it adds. Colours are optional and are dropped when their
			// count does not match.
			if (this.UvBuffer.Count != this.VertexBuffer.Count)
			{
				return null;
			}
			mesh.uv = this.UvBuffer.ToArray();
			if (this.ColorBuffer.Count == this.VertexBuffer.Count)
			{
				mesh.colors = this.ColorBuffer.ToArray();
			}
			mesh.tangents = new Vector4[mesh.vertices.Length];
			return mesh;
		}
	}
}
