/*
 * Raises each vertex along +Y by Strength times the grayscale of a texture pixel. The pixel is
 * picked by the vertex's x and z scaled by textureSize. Without a texture, the mesh is left
 * unchanged.
 */
using UnityEngine;
using Framework.ProceduralGeneration;

namespace Framework.ProceduralGeneration.Modifiers {
	public class Displace : Modifier  {
		public float Strength;
		public Texture2D texture;
		public float textureSize;
		
		public Displace() {
			this.Name = "Displace";
		}

		override public void Modify(ref ModifiableMesh modifiableMesh) {
			if (texture == null) {
				return;
			}

			for(int i = 0; i < modifiableMesh.VertexBuffer.Count; i++) {
				Color colorToDisplaceBy = texture.GetPixel((int)(modifiableMesh.VertexBuffer[i].x * textureSize), (int)(modifiableMesh.VertexBuffer[i].z * textureSize));

				modifiableMesh.VertexBuffer[i] += Vector3.up * Strength * colorToDisplaceBy.grayscale;
			}
		}

	}

}
