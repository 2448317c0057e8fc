using UnityEngine;

using Framework.Logic;



namespace Framework.Camera
{
    /// <summary>
    /// A trigger that polls its condition every frame and applies inContext when the condition
    /// turns true and outContext when it turns false.
    /// </summary>
    [AdvancedInspector]
    public class CameraTransition : MonoBehaviour
    {
        #region Members

        /// <summary>
        /// The condition.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public LogicCondition condition;

        /// <summary>
        /// The camera.
        /// </summary>
        [Inspect]
        public CameraBehaviour cameraBehaviour;

        /// <summary>
        /// The in context.
        /// </summary>
        [Inspect]
        public CameraTransitionContext inContext;

        /// <summary>
        /// The out context.
        /// </summary>
        [Inspect]
        public CameraTransitionContext outContext;

        /// <summary>
        /// The inside.
        /// </summary>
        private bool inside = false;

        #endregion



        #region Methods

        /// <summary>
        /// Enable the trigger.
        /// </summary>
        void OnEnable()
        {
            if (Valid())
            {
                condition.Enable();
            }
        }

        /// <summary>
        /// Init the trigger.
        /// </summary>
        void Start()
        {
            if (Valid())
            {
                condition.Init();
            }
        }

        /// <summary>
        /// Update the trigger.
        /// </summary>
        void Update()
        {
            // Nothing runs until both a camera and a condition are assigned.
            if (!Valid()) return;

            if (condition.Play())
            {
                OnEntered();
            }
            else
            {
                OnExit();
            }
        }

        /// <summary>
        /// Draw the condition editor.
        /// </summary>
        void OnGUI()
        {
            if (!Valid()) return;

            condition.Draw();
        }

        /// <summary>
        /// Determines whether the trigger is valid.
        /// </summary>
        bool Valid()
        {
            return cameraBehaviour != null && condition != null;
        }

        /// <summary>
        /// Ons the entered.
        /// </summary>
        void OnEntered()
        {
            // The inside flag makes entry and exit fire once per change, so a condition that stays
            // true does not restart the transition every frame.
            if (inside) return;

            inContext.Transition(cameraBehaviour);
            inside = true;
        }

        /// <summary>
        /// Ons the exit.
        /// </summary>
        void OnExit()
        {
            // An exit is only applied after a matching entry.
            if (!inside) return;

            outContext.Transition(cameraBehaviour);
            inside = false;
        }

        /// <summary>
        /// Ons the draw gizmos.
        /// </summary>
        void OnDrawGizmos()
        {
            // Draws a half-transparent green unit cube to mark the trigger in the scene view.
            Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
            Gizmos.DrawCube(transform.position, new Vector3(1.0f, 1.0f, 1.0f));
        }

        #endregion
    }

}
