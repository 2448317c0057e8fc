using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// Base class of fov modifier.
    /// </summary>
    public abstract class CameraFieldOfView : CameraModifier
    {
        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);

        #endregion
    }

}
