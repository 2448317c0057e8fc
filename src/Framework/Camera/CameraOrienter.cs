using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// A base class of modifier that process rotations.
    /// </summary>
    public abstract class CameraOrienter : CameraModifier
    {
        #region Methods

        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);

        #endregion
    }

}
