using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class Duplicate : Modifier
	{
		public Vector3 Offset;

		public int Count;

		public Duplicate()
		{
			this.Name = "Duplicate";
		}

		public override void Modify(ref ModifiableMesh modifiableMesh)
		{
			Vector3[] vertices = modifiableMesh.VertexBuffer.ToArray();
			int[] indices = modifiableMesh.IndexBuffer.ToArray();
			Vector2[] uvs = modifiableMesh.UvBuffer.ToArray();
			Vector3[] normals = modifiableMesh.NormalBuffer.ToArray();
			Color[] colors = modifiableMesh.ColorBuffer.ToArray();
			// Copy i is shifted by Offset times i plus one, and its indices by i plus one times the
			// original vertex count. Its UVs, normals and colours repeat the original's.
			for (int i = 0; i < this.Count; i++)
			{
				for (int j = 0; j < vertices.Length; j++)
				{
					modifiableMesh.VertexBuffer.Add(vertices[j] + this.Offset * (float)(i + 1));
				}
				modifiableMesh.UvBuffer.AddRange(uvs);
				modifiableMesh.NormalBuffer.AddRange(normals);
				modifiableMesh.ColorBuffer.AddRange(colors);
				for (int k = 0; k < indices.Length; k++)
				{
					modifiableMesh.IndexBuffer.Add(indices[k] + vertices.Length * (i + 1));
				}
			}
		}
	}
}
