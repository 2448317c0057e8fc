using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// Damper is an advanced smoother mode that automatically accelerate and decelerate.
    /// </summary>
    public abstract class CameraDamper : ComponentMonoBehaviour
    {
        #region Methods

        /// <summary>
        /// Process the transition on a camera position.
        /// </summary>
        /// <returns>The process.</returns>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        public abstract Vector3 Process(Vector3 from, Vector3 to, float delta);

        /// <summary>
        /// Process the transition on a camera orientation.
        /// </summary>
        public abstract Quaternion Process(Quaternion from, Quaternion to, float delta);

        #endregion
    }

}
