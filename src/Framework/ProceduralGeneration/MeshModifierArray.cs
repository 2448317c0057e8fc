/*
 * Builds one mesh holding Count copies of InputMesh and puts it on the MeshFilter and, when
 * AssignCollider is set, on the MeshCollider. Each copy is shifted along the spline at steps of
 * Spacing, or by OffSet times its copy number when there is no spline. Start creates the reused
 * output mesh, so it must run before GenerateMeshArray. In the editor, Update reads and rebuilds
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Pathing;

namespace Framework.ProceduralGeneration{
	[ExecuteInEditMode]
	public class MeshModifierArray : MonoBehaviour {
		public bool AssignCollider;
		public Vector3 OffSet;
		public Mesh InputMesh;
		public Spline spline;
		public float Spacing;
		public int Count = 1;

		/// <summary>
		/// Copies of InputMesh's arrays, refreshed by ReadMesh before each rebuild.
		/// </summary>
		private Vector3[] CachedVertices;
		private int[] CachedIndex;
		private Vector3[] CachedNormals;
		private Vector2[] CachedUvs;
		private Color[] CachedColors;

		private Mesh OutMesh;
		/// <summary>
		/// Cleared and refilled by every rebuild, so OutMesh always refers to this same object.
		/// </summary>
		private Mesh StartMesh;

		void Start () {

			StartMesh = new Mesh();
			StartMesh.name = ("Array");

			ReadMesh();

			OutMesh = GenerateMeshArray(OffSet, Count);

			GetComponent<MeshFilter>().sharedMesh = OutMesh;

			//if you want a collider in your game object add "AssignCollider" to enable it
			if (AssignCollider) {
				MeshCollider mc = GetComponent<MeshCollider>();
				if (mc != null) {
					mc.sharedMesh = OutMesh;
				}
			}
		}

		void Update() {
			if (Application.isEditor) {
				if (InputMesh != null) {
					ReadMesh();
					OutMesh = GenerateMeshArray(OffSet, Count);
					GetComponent<MeshFilter>().sharedMesh = OutMesh;
					if (AssignCollider) {
						MeshCollider mc = GetComponent<MeshCollider>();
						if (mc != null) {
							mc.sharedMesh = OutMesh;
						}
					}
				}
			}
		}

		void ReadMesh() {
			CachedVertices = InputMesh.vertices;
			CachedIndex = InputMesh.triangles;
			CachedUvs = InputMesh.uv;
			CachedNormals = InputMesh.normals;
			CachedColors = InputMesh.colors;
		}
	
		Mesh GenerateMeshArray(Vector3 Direction, int count) {
			// Clearing first drops the old triangles, so a new vertex array of a different size
			// can be assigned without old indices pointing past it.
			StartMesh.Clear();

			//cannidate for reduce garbage collection
			List<Vector3> vertexBuffer = new List<Vector3>();
			List<int> indexBuffer = new List<int>();
			List<Vector2> uvBuffer = new List<Vector2>();
			List<Vector3> normalBuffer = new List<Vector3>();
			List<Color> colorBuffer = new List<Color>();

			for (int i = 0; i < count; i++) {
				for (int j = 0 ; j < CachedVertices.Length ; j++) {
					if (spline != null) {
						// Copy i is offset by the spline position at i * Spacing, so copy 0 uses
						// the position at 0.
						vertexBuffer.Add(CachedVertices[j] + spline.GetPosition(i * Spacing));
					} else {
						// With OffSet (1,0,0), copy 0 stays in place and copy 2 moves by (2,0,0).
						vertexBuffer.Add(CachedVertices[j] + Direction * (float)i);
					}
					// Every vertex attribute is read by the same index j, so the input mesh needs
					// uv and normals as long as its vertices; colors are copied only when present.
					uvBuffer.Add(CachedUvs[j]);
					normalBuffer.Add(CachedNormals[j]);
					if (CachedColors.Length == CachedVertices.Length) {
						colorBuffer.Add(CachedColors[j]);
					}
				}

				for (int j = 0; j < CachedIndex.Length; j++) {
					// Each index is shifted past the earlier copies' vertices: with 24 vertices,
					// index 5 in copy 2 becomes 53.
					int step = i * CachedVertices.Length;
					indexBuffer.Add(CachedIndex[j] + step);
				}
			}

			// Vertices go in before triangles, so the new indices refer to the new vertex array.
			StartMesh.vertices = vertexBuffer.ToArray();
 			StartMesh.triangles = indexBuffer.ToArray();
			StartMesh.uv = uvBuffer.ToArray();
			StartMesh.normals = normalBuffer.ToArray();
			// This stays empty when the input colors do not match the vertex count.
			StartMesh.colors = colorBuffer.ToArray();

			return StartMesh;
		}
	}
}
