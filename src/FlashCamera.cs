/*
 * On state entry, asks the OverridableCamera singleton, when one exists, to flash FlashColor at
 * FlashVelocity.
 */
using UnityEngine;
using Framework;

public class FlashCamera : StateMachineBehaviour {

	public Color FlashColor;
	public float FlashVelocity;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if (OverridableCamera.Instance) {
			OverridableCamera.Instance.FlashColor(FlashColor, FlashVelocity);
		}
	}

}
