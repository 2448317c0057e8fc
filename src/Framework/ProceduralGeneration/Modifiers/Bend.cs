/*
 * Bends a mesh by rotating each vertex, about an axis through the origin, by an angle proportional
 * to one of its coordinates.
 */
using Framework.Camera;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	public class Bend : Modifier
	{
		public float Angle;

		public Axis Axis = Axis.X;

		public Bend()
		{
			this.Name = "Bend";
			base.Enable = true;
		}

		public override void Modify(ref ModifiableMesh modifiableMesh)
		{
			if (this.Axis == Axis.X)
			{
				for (int i = 0; i < modifiableMesh.VertexBuffer.Count; i++)
				{
					// The rotation about X grows with height. With Angle 10, a vertex at y = 2
					// turns 20 degrees, and one at y = 0 stays put.
					Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(this.Angle * modifiableMesh.VertexBuffer[i].y, 0f, 0f)), Vector3.one);
					modifiableMesh.VertexBuffer[i] = rotation * modifiableMesh.VertexBuffer[i];
				}
			}
			else if (this.Axis == Axis.Y)
			{
				for (int j = 0; j < modifiableMesh.VertexBuffer.Count; j++)
				{
					// The Y case scales by z and the Z case by y; Angle is in degrees per unit.
					Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(0f, this.Angle * modifiableMesh.VertexBuffer[j].z, 0f)), Vector3.one);
					modifiableMesh.VertexBuffer[j] = rotation * modifiableMesh.VertexBuffer[j];
				}
			}
			else if (this.Axis == Axis.Z)
			{
				for (int k = 0; k < modifiableMesh.VertexBuffer.Count; k++)
				{
					Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(new Vector3(0f, 0f, this.Angle * modifiableMesh.VertexBuffer[k].y)), Vector3.one);
					modifiableMesh.VertexBuffer[k] = rotation * modifiableMesh.VertexBuffer[k];
				}
			}
		}
	}
}
