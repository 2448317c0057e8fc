using UnityEngine;

public class BossFightAddRootAndMoveAway : StateMachineBehaviour
{
	//OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Creating a root
		GameObject obj = new GameObject("Root");
		// The root starts at the animator's position, so reparenting keeps the world pose; moving
		// the root then takes the object far away.
		obj.transform.position = animator.transform.position;
		
		// Parent the animator
		animator.transform.parent = obj.transform;
		 
		//Move away
		obj.transform.position = new Vector3(-9999, -9999, -9999); 
	}
}
