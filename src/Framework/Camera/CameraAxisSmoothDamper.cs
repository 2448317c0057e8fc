using UnityEngine;

using Framework.Core;
using Framework.Logic;



namespace Framework.Camera
{
    /// <summary>
    /// Smooths each axis separately with its own reach time. The velocity field carries over
    /// between calls, so one instance keeps state from frame to frame.
    /// </summary>
    [AddComponentMenu("")]
    [Descriptor(Name = "Axis Smooth Damper")]
    /// <summary>
    /// Axis Smooth Damper.
    /// </summary>
    public class CameraAxisSmoothDamper : CameraDamper
    {
        #region Members

        /// <summary>
        /// The x axis reach time.
        /// </summary>
        [Inspect]
        [Descriptor(Name = "X Axis Reach Time")]
        public float xReachTime = 0.25f;

        /// <summary>
        /// The y axis reach time.
        /// </summary>
        [Inspect]
        [Descriptor(Name = "Y Axis Reach Time")]
        public float yReachTime = 0.25f;

        /// <summary>
        /// The z axis reach time.
        /// </summary>
        [Inspect]
        [Descriptor(Name = "Z Axis Reach Time")]
        public float zReachTime = 0.25f;

        /// <summary>
        /// The velocity.
        /// </summary>
        Vector3 velocity;

        #endregion
        #region Methods

        /// <summary>
        /// Process the transition on a camera position.
        /// </summary>
        public override Vector3 Process(Vector3 from, Vector3 to, float delta)
        {
            // A max speed of float.MaxValue means no speed cap. The caller's delta is used instead
            // of the frame time.
            float x = Mathf.SmoothDamp(from.x, to.x, ref velocity.x, xReachTime, float.MaxValue, delta);
            float y = Mathf.SmoothDamp(from.y, to.y, ref velocity.y, yReachTime, float.MaxValue, delta);
            float z = Mathf.SmoothDamp(from.z, to.z, ref velocity.z, zReachTime, float.MaxValue, delta);
            
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Process the transition on a camera orientation.
        /// </summary>
        public override Quaternion Process(Quaternion from, Quaternion to, float delta)
        {
            // SmoothDampAngle takes the short way around. Going from 350 to 10 degrees moves 20
            // degrees, not 340. The reach times and velocity are the same ones the position
            // overload uses.
            float x = Mathf.SmoothDampAngle(from.eulerAngles.x, to.eulerAngles.x, ref velocity.x, xReachTime, float.MaxValue, delta);
            float y = Mathf.SmoothDampAngle(from.eulerAngles.y, to.eulerAngles.y, ref velocity.y, yReachTime, float.MaxValue, delta);
            float z = Mathf.SmoothDampAngle(from.eulerAngles.z, to.eulerAngles.z, ref velocity.z, zReachTime, float.MaxValue, delta);

            return Quaternion.Euler(x, y, z);
        }
        #endregion
    }

}
