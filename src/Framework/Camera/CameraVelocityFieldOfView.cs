using UnityEngine;

using Framework.Logic;
using Framework.Core;



namespace Framework.Camera
{
    
    /// <summary>
    /// Widens the field of view as the camera moves faster, between minFieldOfView at minVelocity
    /// and maxFieldOfView at maxVelocity.
    /// </summary>
    [AddComponentMenu("")]
    [Descriptor(Name = "Velocity Field of View")]
    /// <summary>
    /// A field of view based on the velocity of the position.
    /// </summary>
    public class CameraVelocityFieldOfView : CameraFieldOfView
    {
        #region Member

        /// <summary>
        /// The min field of view.
        /// </summary>
        [Inspect]
        [RangeValue(0, 360)]
        public float minFieldOfView = 60.0f;

        /// <summary>
        /// The max field of view.
        /// </summary>
        [Inspect]
        [RangeValue(0, 360)]
        public float maxFieldOfView = 90.0f;

        /// <summary>
        /// The min velocity used to set the field of view.
        /// </summary>
        [SerializeField]
        private float minVelocity = 0.0f;

        /// <summary>
        /// The max velocity used to set the field of view.
        /// </summary>
        [SerializeField]
        private float maxVelocity = 5.0f;

        /// <summary>
        /// The smooth transition of the field of view.
        /// </summary>
        [RangeValue(0.0f, 4.0f)]
        [Inspect]
        public float smooth = 0.25f;

        /// <summary>
        /// The previous position.
        /// </summary>
        Vector3 previous = Vector3.zero;

        /// <summary>
        /// The velocity.
        /// </summary>
        float velocity = 0.0f;

        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the min velocity.
        /// </summary>
        /// <value>The min velocity.</value>
        [Inspect]
        public float MinVelocity
        {
            get
            {
                return minVelocity;
            }
            set
            {
                // The two setters keep 0 <= MinVelocity <= MaxVelocity.
                minVelocity = Mathf.Clamp(value, 0, MaxVelocity);
            }
        }

        /// <summary>
        /// Gets or sets the max velocity.
        /// </summary>
        /// <value>The max velocity.</value>
        [Inspect]
        public float MaxVelocity
        {
            get
            {
                return maxVelocity;
            }
            set
            {
                maxVelocity = Mathf.Clamp(value, MinVelocity, float.MaxValue);
            }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            // Speed is the distance moved since the last call divided by the frame time, in units
            // per second.
            float velocity = Time.deltaTime > 0.0f ? Vector3.Magnitude(transform.position - previous) / Time.deltaTime : 0.0f;
            // The ratio maps speed into 0..1. With 0..5 and a speed of 2.5, the ratio is 0.5, so
            // the target field of view is 75 between 60 and 90.
            float ratio = Mathf.Clamp((velocity - MinVelocity) / (MaxVelocity - MinVelocity), 0, 1.0f);

            // this.velocity is the damping rate kept between calls, not the speed computed above.
            // smooth is roughly the time taken to reach the target field of view.
            transform.fieldOfView = Mathf.SmoothDamp(transform.fieldOfView, Mathf.Lerp(minFieldOfView, maxFieldOfView, ratio), ref this.velocity, smooth);

            // Stored after use so the next call measures movement from this frame.
            previous = transform.position;

            return transform;
        }
        #endregion
    }
}
