using UnityEngine;

public class BossTargetOutAnimComplete : StateMachineBehaviour
{
	//OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Removes the whole target object once its out animation state is left.
		Destroy(animator.gameObject);
	}
}
