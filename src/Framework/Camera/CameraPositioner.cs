using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// Camera positioner.
    /// </summary>
    public abstract class CameraPositioner : CameraModifier
    {
        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);

        #endregion
    }

}
