using UnityEngine;

using Framework.Logic;
using Framework.Core;



namespace Framework.Camera
{
    
    [AddComponentMenu("")]
    [Descriptor(Name = "Reference Orienter", Description = "Take the orientation of a target.")]
    /// <summary>
    /// A reference camera orienter.
    /// </summary>
    public class CameraReferenceOrienter : CameraOrienter
    {
        #region Members

        /// <summary>
        /// The target.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        /// <summary>
        /// The orientation offset.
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
            if (target != null)
            {
                // The target's orientation is copied, with the offset multiplied on the left so it
                // is applied about world axes.
                transform.rotation = Quaternion.Euler(eulerOffset) * target.GetOrientation();
            }

            return transform;
        }
        #endregion
    }
}
