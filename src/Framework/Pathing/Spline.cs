using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Pathing
{
	/// <summary>
	/// A smooth path through Nodes (Catmull-Rom, positions local to this transform), read by
	/// distance in world units from the first node. Past either end the path goes on straight
	/// along the end tangent, so a spline without nodes is a straight line along transform.forward.
	/// </summary>
	public class Spline : MonoBehaviour
	{
		[Serializable]
		public class Node
		{
			public Vector3 Position;
			public Vector3 Up = Vector3.up;
		}

		public List<Node> Nodes = new List<Node>();

		private const int StepsPerSegment = 16;

		// Polyline built from the nodes once: local points, their up vectors and the length
		// covered up to each point.
		private Vector3[] points;
		private Vector3[] ups;
		private float[] lengths;

		public float TotalLength
		{
			get
			{
				Build();
				return lengths.Length == 0 ? 0f : lengths[lengths.Length - 1];
			}
		}

		/// <summary>
		/// Position at t (0..1) of the total length.
		/// </summary>
		public Vector3 Evaluate(float t)
		{
			return GetPosition(t * TotalLength);
		}

		public Vector3 GetPosition(float distance)
		{
			Build();
			if (points.Length == 0)
			{
				return transform.position + transform.forward * distance;
			}
			float clamped = Mathf.Clamp(distance, 0f, lengths[lengths.Length - 1]);
			Vector3 local = points[0];
			if (points.Length > 1)
			{
				int i;
				float f;
				Locate(clamped, out i, out f);
				local = Vector3.Lerp(points[i], points[i + 1], f);
			}
			// Straight on past the ends.
			return transform.TransformPoint(local) + GetTangeant(distance) * (distance - clamped);
		}

		/// <summary>
		/// Unit direction of travel at this distance, in world space.
		/// </summary>
		public Vector3 GetTangeant(float distance)
		{
			Build();
			if (points.Length < 2)
			{
				return transform.forward;
			}
			int i;
			float f;
			Locate(distance, out i, out f);
			return transform.TransformDirection(points[i + 1] - points[i]).normalized;
		}

		/// <summary>
		/// Looks along the tangent with the nodes' up: its X axis points across the path.
		/// </summary>
		public Quaternion GetOrientation(float distance)
		{
			Build();
			Vector3 up = transform.up;
			if (points.Length >= 2)
			{
				int i;
				float f;
				Locate(distance, out i, out f);
				up = transform.TransformDirection(Vector3.Lerp(ups[i], ups[i + 1], f));
			}
			else if (points.Length == 1)
			{
				up = transform.TransformDirection(ups[0]);
			}
			return Quaternion.LookRotation(GetTangeant(distance), up);
		}

		/// <summary>
		/// Polyline piece i holding this distance (clamped to the first or last piece), and the
		/// fraction f along it.
		/// </summary>
		private void Locate(float distance, out int i, out float f)
		{
			int last = points.Length - 2;
			i = 0;
			while (i < last && lengths[i + 1] < distance)
			{
				i++;
			}
			float piece = lengths[i + 1] - lengths[i];
			f = piece > 0f ? Mathf.Clamp01((distance - lengths[i]) / piece) : 0f;
		}

		private void Build()
		{
			if (points != null)
			{
				return;
			}
			int count = Nodes == null ? 0 : Nodes.Count;
			if (count < 2)
			{
				points = new Vector3[count];
				ups = new Vector3[count];
				lengths = new float[count];
				for (int n = 0; n < count; n++)
				{
					points[n] = Nodes[n].Position;
					ups[n] = Nodes[n].Up;
				}
				return;
			}
			int size = (count - 1) * StepsPerSegment + 1;
			points = new Vector3[size];
			ups = new Vector3[size];
			lengths = new float[size];
			for (int s = 0; s < count - 1; s++)
			{
				Vector3 p0 = Nodes[Mathf.Max(s - 1, 0)].Position;
				Vector3 p1 = Nodes[s].Position;
				Vector3 p2 = Nodes[s + 1].Position;
				Vector3 p3 = Nodes[Mathf.Min(s + 2, count - 1)].Position;
				for (int k = 0; k <= StepsPerSegment; k++)
				{
					if (k == StepsPerSegment && s < count - 2)
					{
						continue; // the next piece starts on this point
					}
					float t = (float)k / StepsPerSegment;
					int index = s * StepsPerSegment + k;
					points[index] = CatmullRom(p0, p1, p2, p3, t);
					ups[index] = Vector3.Lerp(Nodes[s].Up, Nodes[s + 1].Up, t);
				}
			}
			for (int n = 1; n < size; n++)
			{
				lengths[n] = lengths[n - 1] + (transform.TransformVector(points[n] - points[n - 1])).magnitude;
			}
		}

		private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}
	}
}
