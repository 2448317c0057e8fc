using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// A base class of camera shake.
    /// </summary>
    public abstract class CameraShaker : CameraModifier
    {
        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);

        #endregion
    }

}
