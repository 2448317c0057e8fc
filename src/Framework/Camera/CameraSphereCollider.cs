using UnityEngine;

using Framework.Logic;
using Framework.Core;



namespace Framework.Camera
{
    
    /// <summary>
    /// Casts a sphere from the target toward the camera and pulls the camera in front of the first
    /// surface hit.
    /// </summary>
    [AddComponentMenu("")]
    [Descriptor(Name = "Sphere Collider", Description = "A collider that is a sphere projection to move towards the target.")]
    /// <summary>
    /// A sphere collider that is a sphere projection to move towards the target.
    /// </summary>
    public class CameraSphereCollider : CameraCollider
    {
        #region Member

        /// <summary>
        /// The radius of the sphere.
        /// </summary>
        [SerializeField]
        private float radius = 0.5f;

        /// <summary>
        /// The target.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        /// <summary>
        /// The mask used for raycasting.
        /// </summary>
        [Inspect]
        public LayerMask mask;

        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the radius of the sphere.
        /// </summary>
        /// <value>The radius.</value>
        [Inspect]
        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                // A negative radius is clamped to zero.
                radius = Mathf.Clamp(value, 0, float.MaxValue);
            }
        }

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

            // The cast length adds one radius so that a surface just behind the camera still
            // pushes it.
            if (Physics.SphereCast(ray, radius, out hit, Vector3.Distance(position, transform.position) + radius, mask.value))
            {
                // Keeps the sphere centre one radius off the surface. For example, radius 0.5, hit
                // point (0,0,4) and normal (0,0,-1) give a camera at (0,0,3.5).
                transform.position = hit.point + hit.normal * radius;
            }

            return transform;
        }
        #endregion
    }
}
