using UnityEngine;

using Framework.Logic;



namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(Name = "First Person Orienter")]
    /// <summary>
    /// First person camera orienter.
    /// </summary>
    public class CameraFirstPersonOrienter : CameraOrienter
    {
        #region Members

        /// <summary>
        /// The forward.
        /// </summary>
        Vector3 forward;

        /// <summary>
        /// The speed of the x axis.
        /// </summary>
        [Inspect]
        public float xAxisSpeed = 5.0f;

        /// <summary>
        /// The speed of the y axis.
        /// </summary>
        [Inspect]
        public float yAxisSpeed = 5.0f;

        #endregion
        #region Methods

        /// <summary>
        /// Init this instance.
        /// </summary>
        public override void Init()
        {
            // Resets the look direction to world forward. Process keeps turning this vector, so
            // the view accumulates input across frames.
            forward = Vector3.forward;
        }

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {
            // Mouse Y is negated because a positive X rotation tilts the view down in Unity.
            Vector3 euler = new Vector3(-Input.GetAxis("Mouse Y") * yAxisSpeed,
                                         Input.GetAxis("Mouse X") * xAxisSpeed,
                                         0.0f);
            euler = transform.rotation * euler;
            forward = Quaternion.Euler(euler) * forward;

            // Looking along forward with world up keeps the view free of roll.
            transform.rotation = Quaternion.LookRotation(forward, Vector3.up);

            return transform;
        }

        #endregion
    }

}
