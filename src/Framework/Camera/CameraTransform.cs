/*
 * A value holding a camera's field of view, position and rotation, with helpers to blend two of
 * them or to apply and take back a weighted offset.
 */
using UnityEngine;

namespace Framework.Camera
{
	public struct CameraTransform
	{
		public float fieldOfView;
		public Vector3 position;
		public Quaternion rotation;

		public CameraTransform(float fieldOfView, Vector3 position, Quaternion rotation)
		{
			this.fieldOfView = fieldOfView;
			this.position = position;
			this.rotation = rotation;
		}

		/// <summary>
		/// Weight 0 returns A and 1 returns B; the lerps and the slerp clamp the weight to that
		/// range.
		/// </summary>
		public static CameraTransform Merge(CameraTransform transformA, CameraTransform transformB, float weight)
		{
			return new CameraTransform(Mathf.Lerp(transformA.fieldOfView, transformB.fieldOfView, weight),
			                           Vector3.Lerp(transformA.position, transformB.position, weight),
			                           Quaternion.Slerp(transformA.rotation, transformB.rotation, weight));
		}

        /// <summary>
        /// The offset is scaled by weight, and its rotation is composed on the right so it turns in
        /// the target's local frame. For example, fov 60 plus 10 at weight 0.5 gives 65.
        /// </summary>
        public static CameraTransform Add(CameraTransform target, CameraTransform add, float weight)
		{
			return new CameraTransform(
				target.fieldOfView + add.fieldOfView * weight,
				target.position + add.position * weight,
				target.rotation * Quaternion.Slerp(Quaternion.identity, add.rotation, weight));
		}

        /// <summary>
        /// With the same offset and weight, this cancels Add: fov and position subtract what Add
        /// added, and the partial inverse rotation equals the inverse of Add's partial rotation.
        /// </summary>
        public static CameraTransform Remove(CameraTransform target, CameraTransform remove, float weight)
		{
			return new CameraTransform(
				target.fieldOfView - remove.fieldOfView * weight,
				target.position - remove.position * weight,
				target.rotation * Quaternion.Slerp(Quaternion.identity, Quaternion.Inverse(remove.rotation), weight));
		}
	}
}
