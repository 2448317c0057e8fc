using UnityEngine;

using Framework.Logic;



namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(Name = "Frame Positioner", Description = "The camera moves out to frame all targets.")]
    /// <summary>
    /// Frame positioner.
    /// </summary>
    public class CameraFramePositioner : CameraPositioner
    {
        #region Members

        /// <summary>
        /// The frame targets.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget[] frameTargets;

        /// <summary>
        /// The direction.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget direction;

        /// <summary>
        /// The offset.
        /// </summary>
        [Inspect]
        public float offset = 5.0f;

        #endregion
        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            // Do not apply if there is no targets.
            if (frameTargets == null || frameTargets.Length == 0 || direction == null) return transform;

            // Center of all targets.
            Vector3 origin = Vector3.zero;

            // Average of all target positions. Targets at (0,0,0), (2,0,0) and (4,0,0) give an
            // origin of (2,0,0).
            for (int i = 0; i < frameTargets.Length; i++)
            {
                origin += frameTargets[i].GetPosition();
            }

            origin /= frameTargets.Length;

            // Orthographic projection from the center, The direction of the orthographic projection is the direction parameter.
            Quaternion directionQuaternion = direction.GetOrientation();
            Quaternion directionQuaternionInverse = Quaternion.Inverse(directionQuaternion);

            Vector3 directionVector = directionQuaternion * Vector3.forward;

            // Side and up span the plane perpendicular to the viewing direction. The targets are
            // flattened onto this plane.
            Vector3 sideVector = Vector3.Cross(Vector3.up, directionVector);
            Vector3 upVector = Vector3.Cross(sideVector, directionVector);

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;

            for (int i = 0; i < frameTargets.Length; i++)
            {
                // The projection is turned into the direction's local frame, so x and y measure
                // horizontal and vertical spread as seen by the camera.
                Vector3 projection = directionQuaternionInverse * Math3D.PointPlaneProjection(origin, origin + sideVector, origin + upVector, frameTargets[i].GetPosition());

                if (minX > projection.x) minX = projection.x;
                if (maxX < projection.x) maxX = projection.x;

                if (minY > projection.y) minY = projection.y;
                if (maxY < projection.y) maxY = projection.y;
            }

            // Order to compare distance.
            float maxDistance;

            // Only the larger horizontal extent, measured from the middle of the bounds, decides
            // the distance. The vertical extent does not affect it.
            float midX = (minX + maxX) * 0.5f;
            if (Mathf.Abs(minX - midX) > Mathf.Abs(maxX - midX))
            {
                maxDistance = Mathf.Abs(minX - midX);
            }
            else
            {
                maxDistance = Mathf.Abs(maxX - midX);
            }

            // The middle of the projected bounds is rotated back into world space.
            Vector3 center = directionQuaternion * new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, (directionQuaternionInverse * origin).z);
            // Backs off along the view direction far enough for the extent to fit in half the
            // field of view, then adds offset. With a field of view of 60 and an extent of 3, the
            // distance is 3 / tan 30 ≈ 5.2, plus 5, about 10.2 units.
            transform.position = center - directionVector * ((maxDistance / Mathf.Tan(transform.fieldOfView * 0.5f * Mathf.Deg2Rad)) + offset);

            // Returns the new transform.
            return transform;
        }
        #endregion
    }
}
