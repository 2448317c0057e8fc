using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Attached to a throw state; its exit hook runs no code.
	/// </summary>
	public class ThrowStateBehavior : StateMachineBehaviour
	{
		//OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
