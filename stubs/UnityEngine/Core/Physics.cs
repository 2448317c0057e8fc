// Stands in for the Unity engine's physics queries: Ray, RaycastHit and Physics.Raycast / SphereCast / SphereCastAll / OverlapSphere,
// cast against the colliders' world volumes (boxes and spheres).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(origin, direction, radius, maxDistance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);
		}

		// Every collider the sphere sweeps through; those it overlaps at the start have distance 0 and point zero.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction.normalized, radius, maxDistance, layerMask, true).ToArray();
		}

		// Every collider that the sphere touches.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
		{
			var sphere = new Contacts.Shape { Sphere = true, Center = position, Radius = radius };
			var found = new List<Collider>();
			foreach (var c in Registry.Colliders())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var shape = Contacts.ShapeOf(c);
				if (shape != null && Contacts.Overlap(sphere, shape)) found.Add(c);
			}
			return found.ToArray();
		}

		// The nearest hit of a ray or swept sphere; colliders that it overlaps at the start are not hit.
		static bool Nearest(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (var h in Cast(origin, direction.normalized, radius, maxDistance, layerMask, false))
				if (!found || h.m_Distance < hitInfo.m_Distance) { hitInfo = h; found = true; }
			return found;
		}

		static List<RaycastHit> Cast(Vector3 o, Vector3 d, float r, float maxDistance, int layerMask, bool withOverlaps)
		{
			var hits = new List<RaycastHit>();
			if (d.sqrMagnitude < 1e-12f) return hits;
			foreach (var c in Registry.Colliders())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				Vector3 normal;
				bool inside;
				// Each collider is tested as an axis-aligned world box or as a sphere. A rotated
				// BoxCollider is therefore cast against the larger box that encloses it, and a
				// MeshCollider against the bounds of its vertices. Unity tests the oriented box
				// and the mesh's triangles.
				if (c.GetSphere(out var center, out var sr)) { if (!HitSphere(o, d, center, sr + r, out t, out normal, out inside)) continue; }
				else if (c.GetBox(out var min, out var max)) { if (!HitBox(o, d, min, max, r, out t, out normal, out inside)) continue; }
				else continue;
				if (inside)
				{
					if (withOverlaps) hits.Add(new RaycastHit { m_Collider = c, m_Point = Vector3.zero, m_Normal = -d, m_Distance = 0f });
					continue;
				}
				if (t > maxDistance) continue;
				hits.Add(new RaycastHit { m_Collider = c, m_Point = o + d * t - normal * r, m_Normal = normal, m_Distance = t });
			}
			return hits;
		}

		static bool HitSphere(Vector3 o, Vector3 d, Vector3 center, float radius, out float t, out Vector3 normal, out bool inside)
		{
			t = 0f; normal = Vector3.zero;
			var m = o - center;
			float c = Vector3.Dot(m, m) - radius * radius;
			inside = c <= 0f;
			if (inside) return true;
			float b = Vector3.Dot(m, d);
			if (b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			normal = (o + d * t - center).normalized;
			return true;
		}

		// Slab test against the box grown by the sphere's radius.
		static bool HitBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float r, out float t, out Vector3 normal, out bool inside)
		{
			t = 0f; normal = Vector3.zero;
			var e = new Vector3(r, r, r);
			// Widening each side by r reduces a swept sphere to a ray against a box with square
			// edges and corners. Unity's sphere cast rounds these, so near an edge this can report
			// a hit that Unity misses, or a shorter distance.
			min -= e; max += e;
			inside = o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z;
			if (inside) return true;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axisNear = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
				if (t1 > tNear) { tNear = t1; axisNear = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar || tFar < 0f) return false;
			}
			if (axisNear < 0 || tNear < 0f) return false;
			t = tNear;
			var n = Vector3.zero;
			n[axisNear] = d[axisNear] > 0f ? -1f : 1f;
			normal = n;
			return true;
		}
	}

	// Trigger contacts, checked once a frame: OnTriggerEnter when two colliders begin to overlap, OnTriggerExit when
	// they stop (or one is disabled, deactivated or destroyed), on the scripts of both objects (engine internals).
	internal static class Contacts
	{
		static readonly List<(Collider a, Collider b)> s_Current = new List<(Collider, Collider)>();

		internal sealed class Shape
		{
			public Collider C;
			public Vector3 Min, Max, Center;
			public float Radius;
			public bool Sphere;
		}

		/// <summary>
		/// Any two overlapping colliders raise these messages, whether or not isTrigger is set,
		/// with no Rigidbody or layer-collision check. Unity sends trigger messages only when one
		/// of the pair is a trigger and a Rigidbody takes part. Unity also sends OnTriggerStay,
		/// which is never sent here.
		/// </summary>
		internal static void Run()
		{
			var shapes = new List<Shape>();
			foreach (var c in Registry.Colliders())
			{
				if (!c.Live || c is MeshCollider) continue;
				var s = ShapeOf(c);
				if (s != null) shapes.Add(s);
			}
			shapes.Sort((x, y) => x.Min.z.CompareTo(y.Min.z));

			var now = new List<(Collider, Collider)>();
			var nowSet = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count && shapes[j].Min.z < shapes[i].Max.z; j++)
				{
					var x = shapes[i]; var y = shapes[j];
					if (!Overlap(x, y) || Related(x.C, y.C)) continue;
					var pair = x.C.m_InstanceID < y.C.m_InstanceID ? (x.C, y.C) : (y.C, x.C);
					now.Add(pair);
					nowSet.Add(pair);
				}

			var before = new HashSet<(Collider, Collider)>(s_Current);
			var ended = s_Current.FindAll(p => !nowSet.Contains(p));
			var begun = now.FindAll(p => !before.Contains(p));
			s_Current.Clear();
			s_Current.AddRange(now);

			foreach (var (a, b) in ended)
			{
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			foreach (var (a, b) in begun)
			{
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
			}
		}

		// The collider's world volume, or null when it has no box.
		internal static Shape ShapeOf(Collider c)
		{
			var s = new Shape { C = c };
			s.Sphere = c.GetSphere(out s.Center, out s.Radius);
			return c.GetBox(out s.Min, out s.Max) ? s : null;
		}

		internal static bool Overlap(Shape x, Shape y)
		{
			if (x.Sphere && y.Sphere)
			{
				float r = x.Radius + y.Radius;
				return (x.Center - y.Center).sqrMagnitude < r * r;
			}
			if (x.Sphere) return SphereBox(x, y);
			if (y.Sphere) return SphereBox(y, x);
			return x.Min.x < y.Max.x && y.Min.x < x.Max.x && x.Min.y < y.Max.y && y.Min.y < x.Max.y && x.Min.z < y.Max.z && y.Min.z < x.Max.z;
		}

		static bool SphereBox(Shape s, Shape box)
		{
			var closest = Vector3.Min(Vector3.Max(s.Center, box.Min), box.Max);
			return (closest - s.Center).sqrMagnitude < s.Radius * s.Radius;
		}

		// Colliders of one object, or of an object and its parent chain, make one body: no contact between them.
		static bool Related(Collider a, Collider b)
		{
			return a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform);
		}

		// Trigger messages go to every script of the collider's object (disabled scripts too, as in Unity).
		static void Send(Collider to, string message, Collider other)
		{
			if (Object.IsNull(to) || !to.m_GameObject.activeInHierarchy) return;
			foreach (var c in to.m_GameObject.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && to.m_GameObject.activeInHierarchy)
					Messages.Send(mb, message, other);
		}

		internal static void Clear() { s_Current.Clear(); }
	}
}
