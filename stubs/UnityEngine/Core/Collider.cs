// Stands in for the Unity engine's colliders: Collider, BoxCollider, SphereCollider and MeshCollider,
// with their volumes in world space (used by the trigger contacts and by Physics' casts).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool GetBox(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }

		// A sphere volume (center, radius) when the collider is one.
		internal virtual bool GetSphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0f; return false; }

		// The world box around a local box, through this object's transform (scale and rotation applied).
		internal bool WorldBox(Vector3 localMin, Vector3 localMax, out Vector3 min, out Vector3 max)
		{
			var t = transform;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? localMin.x : localMax.x, (i & 2) == 0 ? localMin.y : localMax.y, (i & 4) == 0 ? localMin.z : localMax.z);
				var p = t.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return true;
		}

		internal bool Live { get { return !m_Destroyed && enabled && m_GameObject is not null && m_GameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool GetBox(out Vector3 min, out Vector3 max)
		{
			return WorldBox(center - size * 0.5f, center + size * 0.5f, out min, out max);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool GetSphere(out Vector3 c, out float r)
		{
			var t = transform;
			var s = t.lossyScale;
			c = t.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return true;
		}

		internal override bool GetBox(out Vector3 min, out Vector3 max)
		{
			GetSphere(out var c, out var r);
			var e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
			return true;
		}
	}

	// A mesh's volume, taken as the box around its vertices (it takes part in casts, not in trigger contacts).
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override bool GetBox(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			var vertices = sharedMesh != null ? sharedMesh.vertices : null;
			if (vertices == null || vertices.Length == 0) return false;
			Vector3 lo = vertices[0], hi = vertices[0];
			foreach (var v in vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
			return WorldBox(lo, hi, out min, out max);
		}
	}
}
