/*
 * Moves the camera onto a target's position and leaves rotation and field of view as they come in,
 * so it is meant to be paired with an orienter.
 */
using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    [AddComponentMenu("")]
    [Descriptor(Name = "Fixed Positioner", Description = "Simply follow a target.")]
    /// <summary>
    /// Fixed positioner.
    /// </summary>
    public class CameraFixedPositioner : CameraPositioner
    {
        #region Member

        /// <summary>
        /// The target.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        #endregion

        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            // With no target set, the transform passes through unchanged.
            if (target != null)
            {
                // The position is replaced outright, not offset.
                transform.position = target.GetPosition();
            }

            return transform;
        }

        #endregion
    }

}
