using UnityEngine;

using Framework.Core;



namespace Framework.Camera
{

    /// <summary>
    /// A base class of camera modifier. A modifier process the stack element.
    /// </summary>
    public abstract class CameraModifier : ComponentMonoBehaviour
    {
        #region Methods

        /// <summary>
        /// Process the specified transform, all modifier inherit from this method.
        /// </summary>
        public abstract CameraTransform Process(CameraTransform transform);

        /// <summary>
        /// Init this instance. Main purpose is to instantiate all structures if required.
        /// </summary>
        public virtual void Init()
        {

        }

        #endregion
    }

}
