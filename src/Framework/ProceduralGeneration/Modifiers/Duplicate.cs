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
			// Copy i is shifted by Offset times i, so copy 0 overlaps the original. Its indices
			// shift by i plus one times the original vertex count.
			for (int i = 0; i < this.Count; i++)
			{
				for (int j = 0; j < vertices.Length; j++)
				{
					modifiableMesh.VertexBuffer.Add(vertices[j] + this.Offset * (float)i);
				}
				for (int k = 0; k < indices.Length; k++)
				{
					modifiableMesh.IndexBuffer.Add(indices[k] + vertices.Length * (i + 1));
				}
			}
		}
	}
}
