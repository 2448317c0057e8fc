/*
 * While its animator state runs, a left mouse button press in the current frame fires the
 * animator's Skip trigger.
 */
using Framework;
using UnityEngine;

public class SkipCinematic : StateMachineBehaviour {

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if(Input.GetMouseButtonDown(0))
        {
            animator.SetTrigger("Skip");
        }
    }
}
