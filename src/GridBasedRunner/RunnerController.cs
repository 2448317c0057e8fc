/*
 * Turns runner actions into GameInput values. Each public action returns at once when CanControl
 * is false. Otherwise it mirrors left and right when FlipHorizontal is set and hands the input to
 * DispatchInput. DispatchInput queues it on the shared Runner.Instance.InputBuffer and then raises
 * OnInputReceived. Subclasses decide which device calls the actions.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using IXSARIA;

namespace GridBasedRunner
{
    public abstract class RunnerController : MonoBehaviour
    {
        public delegate void InputEventHandler (GameInput inputType);

        public bool FlipHorizontal = false;
        public bool CanControl = true;

        public event InputEventHandler OnInputReceived;

        protected RunnerController ()
        {
        }

        public virtual void DashRight ()
        {
            if (!CanControl)
                return;

            // FlipHorizontal swaps the two sideways directions, so DashRight yields Left and
            // DashLeft yields Right.
            if (FlipHorizontal)
                DispatchInput (GameInput.Left);
            else
                DispatchInput (GameInput.Right);
        }

        public virtual void DashLeft ()
        {
            if (!CanControl)
                return;

            if (FlipHorizontal)
                DispatchInput (GameInput.Right);
            else
                DispatchInput (GameInput.Left);
        }

        public virtual void JumpWithCurve ()
        {
            if (!CanControl)
                return;

            DispatchInput (GameInput.Up);
        }


        public virtual void Slide ()
        {
            if (!CanControl)
                return;

            DispatchInput (GameInput.Down);
        }

        public virtual void UseAbility ()
        {
            if (!CanControl)
                return;

            DispatchInput (GameInput.Tap);
        }

        void DispatchInput (GameInput inputType)
        {
            // The buffer holds at most two entries. A press that arrives while two are queued is
            // left out of the buffer, yet listeners still receive it.
            if (Runner.Instance.InputBuffer.Count < 2)
                Runner.Instance.InputBuffer.Enqueue (inputType);

            if (OnInputReceived != null)
                OnInputReceived (inputType);
        }

        protected virtual void OnDestroy ()
        {
        }

    }
}
