/*
 * On entering its animator state, this closes every open BlindBag view, but only while a BlindBag
 * instance exists.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.UI;
using IXSARIA;

public class DestroyBlindBagScreen : StateMachineBehaviour 
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(BlindBag.Instance != null)
			UIManager.CloseAllViewOfType<BlindBag>();
	}

}
