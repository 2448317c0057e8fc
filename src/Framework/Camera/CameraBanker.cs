using UnityEngine;

namespace Framework.Camera
{
    /// <summary>
    /// A base class of modifier that rolls the camera.
    /// </summary>
    public abstract class CameraBanker : CameraModifier
    {
        /// <summary>
        /// Process the specified transform.
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
