using UnityEngine;

namespace Framework.Camera
{
    /// <summary>
    /// A base class of modifier that keeps the camera out of the scene's geometry.
    /// </summary>
    public abstract class CameraCollider : CameraModifier
    {
        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
