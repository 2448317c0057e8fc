using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Shorthands the game uses on engine types.
	/// </summary>
	public static class Extensions
	{
		public static void ResetLocalPosition(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
		}

		public static void ResetLocalRotation(this Transform transform)
		{
			transform.localRotation = Quaternion.identity;
		}

		public static void ResetLocalScale(this Transform transform)
		{
			transform.localScale = Vector3.one;
		}

		/// <summary>
		/// The first descendant with that name, searched depth first; null when there is none.
		/// </summary>
		public static Transform FindRecursive(this Transform transform, string name)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
				Transform found = child.FindRecursive(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The rotation as a matrix: its columns are the rotated right, up and forward axes.
		/// </summary>
		public static Matrix4x4 RotationMatrix(this Quaternion rotation)
		{
			return Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		}

		public static Vector4 ToVector4(this Vector3 vector, float w)
		{
			return new Vector4(vector.x, vector.y, vector.z, w);
		}
	}
}
