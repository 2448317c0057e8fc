/*
 * When its animator state exits, this destroys the animator's whole GameObject.
 */
using UnityEngine;
using GridBasedRunner;

public class DestroyOnComplete : StateMachineBehaviour 
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Destroy(animator.gameObject);
	}
}
