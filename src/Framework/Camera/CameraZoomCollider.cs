using UnityEngine;

using Framework.Logic;
using Framework.Core;



namespace Framework.Camera
{
    
    [AddComponentMenu("")]
    [Descriptor(Name = "Zoom Collider", Description = "A collider that zoom towards a target when a collision is in between")]
    /// <summary>
    /// A collider that zoom towards a target when a collision is in between.
    /// </summary>
    public class CameraZoomCollider : CameraCollider
    {
        #region Member
        
        /// <summary>
        /// The target to zoom towards.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        /// <summary>
        /// Offset from the collision point.
        /// </summary>
        [Inspect]
        public float offset;

        /// <summary>
        /// The mask used for raycasting.
        /// </summary>
        [Inspect]
        public LayerMask mask;

        #endregion

        #region Methods
        
        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            if (target == null) return transform;

            Vector3 position = target.GetPosition();
            Vector3 direction = transform.position - position;
            direction.Normalize();

            Ray ray = new Ray(position, direction);
            RaycastHit hit;

            // The ray runs from the target to the camera and stops at the camera, so geometry
            // behind the camera is ignored.
            if (Physics.Raycast(ray, out hit, Vector3.Distance(position, transform.position), mask.value))
            {
                // Places the camera on the ray, offset short of the hit. With a hit at 6 units and
                // offset 0.5, the camera sits 5.5 units from the target.
                transform.position = Mathf.Max(0f, hit.distance - offset) * direction + position;
            }

            return transform;
        }
        #endregion
    }
}
