using UnityEngine;



namespace Framework.Camera
{
    /// <summary>
    /// Camera transition context.
    /// </summary>
    [System.Serializable]
    [AdvancedInspector]
    public class CameraTransitionContext
    {
        #region ENum

        /// <summary>
        /// Camera transition type.
        /// </summary>
        public enum CameraTransitionType
        {
            None,                   /// No transition.
            TransitionToDefault,    /// Transition to default context.
            TransitionToPrevious,   /// Transition to previous context.
            TransitionToContext,    /// Transition to context.
            ApplyAdditive,          /// Apply additive context.
            RemoveAdditive,         /// Remove additive context.
            Reset,                  /// Reset and clear additive context.
        }

        #endregion
        #region Members

        /// <summary>
        /// The type.
        /// </summary>
        [SerializeField]
        [Inspect(Priority = -1)]
        private CameraTransitionType type;

        /// <summary>
        /// The time.
        /// </summary>
        [SerializeField]
        private float time = 0.0f;

        /// <summary>
        /// The context.
        /// </summary>
        [SerializeField]
        [Inspect("ShowContext")]
        private CameraContext context = new CameraContext();

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        [Inspect("ShowTime")]
        private float Time
        {
            get
            {
                return time;
            }
            set
            {
                // Negative durations are clamped to zero. Transition reads the backing field
                // directly.
                time = Mathf.Clamp(value, 0, float.MaxValue);
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Shows the time.
        /// </summary>
        private bool ShowTime()
        {
            // The duration is shown for every type except None and Reset, because a reset takes no
            // duration.
            return type != CameraTransitionType.None && type != CameraTransitionType.Reset;
        }

        /// <summary>
        /// Shows the context.
        /// </summary>
        private bool ShowContext()
        {
            // Only these two types use the embedded context.
            return type == CameraTransitionType.ApplyAdditive || type == CameraTransitionType.TransitionToContext;
        }

        /// <summary>
        /// Apply a transition.
        /// </summary>
        public void Transition(CameraBehaviour camera)
        {
            // A missing camera or the None type does nothing.
            if (camera == null || type == CameraTransitionType.None) return;

            if (type == CameraTransitionType.TransitionToDefault)
            {
                camera.Transition(camera.defaultContext, time);
            }
            else if (type == CameraTransitionType.TransitionToPrevious)
            {
                // The previous context is read at the moment the transition fires, not when it was
                // set up.
                camera.Transition(camera.PreviousContext, time);
            }
            else if (type == CameraTransitionType.TransitionToContext)
            {
                camera.Transition(context, time);
            }
            else if (type == CameraTransitionType.ApplyAdditive)
            {
                camera.AdditiveTransition(context, time);
            }
            else if (type == CameraTransitionType.RemoveAdditive)
            {
                camera.RemoveAdditive(time);
            }
            else if (type == CameraTransitionType.Reset)
            {
                // Reset ignores time and clears any additive context at once.
                camera.ContextReset();
            }
        }

        /// <summary>
        /// Duplicate this instance.
        /// </summary>
        public void Copy()
        {
            // This replaces the context with a copy that owns its own part instances. After this,
            // edits to the old context's parts do not reach this transition.
            context = context.Copy();
        }
        #endregion
    }

}
