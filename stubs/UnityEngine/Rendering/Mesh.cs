// Stand-in for UnityEngine's Mesh and CombineInstance: real vertex data, normals and mesh combining.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
		public int subMeshIndex { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector3[] m_Normals = new Vector3[0];
		Color[] m_Colors = new Color[0];
		Vector4[] m_Tangents = new Vector4[0];

		// As in Unity, the arrays are handed out and taken in as copies.
		public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = Copy(value); }
		public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = Copy(value); }
		public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = Copy(value); }
		public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = Copy(value); }
		public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = Copy(value); }
		public Vector4[] tangents { get => (Vector4[])m_Tangents.Clone(); set => m_Tangents = Copy(value); }

		// The stand-in keeps a single triangle list, so every mesh has one submesh.
		public int subMeshCount => 1;

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Uv = new Vector2[0];
			m_Normals = new Vector3[0];
			m_Colors = new Color[0];
			m_Tangents = new Vector4[0];
		}

		// Each vertex normal is the normalized sum of the (area-weighted) normals of the triangles around it.
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		// Puts together every instance's mesh, moved by its matrix when useMatrices; triangle indices are shifted to match.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new System.Collections.Generic.List<Vector3>();
			var t = new System.Collections.Generic.List<int>();
			var uvs = new System.Collections.Generic.List<Vector2>();
			var ns = new System.Collections.Generic.List<Vector3>();
			var cs = new System.Collections.Generic.List<Color>();
			var ts = new System.Collections.Generic.List<Vector4>();
			foreach (var ci in combine)
			{
				var m = ci.mesh;
				if (m == null) continue;
				var matrix = useMatrices ? ci.transform : Matrix4x4.identity;
				int offset = v.Count;
				foreach (var p in m.m_Vertices) v.Add(matrix.MultiplyPoint(p));
				foreach (var i in m.m_Triangles) t.Add(i + offset);
				uvs.AddRange(m.m_Uv.Length == m.m_Vertices.Length ? m.m_Uv : new Vector2[m.m_Vertices.Length]);
				foreach (var nn in m.m_Normals.Length == m.m_Vertices.Length ? m.m_Normals : new Vector3[m.m_Vertices.Length])
					ns.Add(matrix.MultiplyVector(nn).normalized);
				cs.AddRange(m.m_Colors.Length == m.m_Vertices.Length ? m.m_Colors : new Color[m.m_Vertices.Length]);
				foreach (var tt in m.m_Tangents.Length == m.m_Vertices.Length ? m.m_Tangents : new Vector4[m.m_Vertices.Length])
				{
					var d = matrix.MultiplyVector(new Vector3(tt.x, tt.y, tt.z)).normalized;
					ts.Add(new Vector4(d.x, d.y, d.z, tt.w));
				}
			}
			// A channel that none of the meshes has stays empty.
			bool Has(System.Func<Mesh, int> count) => System.Array.Exists(combine, c => c.mesh != null && count(c.mesh) > 0);
			m_Vertices = v.ToArray();
			m_Triangles = t.ToArray();
			m_Uv = Has(m => m.m_Uv.Length) ? uvs.ToArray() : new Vector2[0];
			m_Normals = Has(m => m.m_Normals.Length) ? ns.ToArray() : new Vector3[0];
			m_Colors = Has(m => m.m_Colors.Length) ? cs.ToArray() : new Color[0];
			m_Tangents = Has(m => m.m_Tangents.Length) ? ts.ToArray() : new Vector4[0];
		}
	}
}
