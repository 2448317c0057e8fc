using UnityEngine;

namespace Framework.Logic
{
	public static class Math3D
	{
		/// <summary>
		/// The point of the plane through a, b and c that is nearest to point.
		/// </summary>
		public static Vector3 PointPlaneProjection(Vector3 a, Vector3 b, Vector3 c, Vector3 point)
		{
			Vector3 normal = Vector3.Cross(b - a, c - a).normalized;
			return point - normal * Vector3.Dot(point - a, normal);
		}
	}
}
