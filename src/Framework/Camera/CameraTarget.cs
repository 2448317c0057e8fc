using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// A target to be used with a modifier.
    /// </summary>
    public abstract class CameraTarget : ComponentMonoBehaviour
    {
        #region Methods

        /// <summary>
        /// Gets the position of the target.
        /// </summary>
        public abstract Vector3 GetPosition();

        /// <summary>
        /// Gets the rotation of the target.
        /// </summary>
        public abstract Quaternion GetOrientation();

        /// <summary>
        /// Init this instance.
        /// </summary>
        public virtual void Init()
        {

        }

        #endregion
    }

}
