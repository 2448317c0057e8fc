/*
 * Turns the camera to face a target from its current position, then applies a fixed Euler offset.
 * Position and field of view are untouched.
 */
using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    [AddComponentMenu("")]
    [Descriptor(Name = "Look At Orienter", Description = "Simply look at a target.")]
    /// <summary>
    /// Look at orienter.
    /// </summary>
    public class CameraLookAtOrienter : CameraOrienter
    {
        #region Members

        /// <summary>
        /// The target.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        /// <summary>
        /// The rotation offset.
        /// </summary>
        [Inspect]
        public Vector3 eulerOffset;

        #endregion

        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            // With no target set, the incoming rotation is kept.
            if (target != null)
            {
                // World up keeps the camera level. The offset is multiplied on the left, so it
                // turns in world axes: an eulerOffset of (0, 10, 0) yaws the aimed view 10 degrees
                // around world up.
                transform.rotation = Quaternion.Euler(eulerOffset) * Quaternion.LookRotation(target.GetPosition() - transform.position, Vector3.up);
            }

            return transform;
        }

        #endregion
    }

}
