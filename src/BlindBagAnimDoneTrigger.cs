/*
 * Routes animator state entries to BlindBag: UI_Blindbag_Tap03 starts the unlock, TransitionToDone
 * closes the screen, and any other state calls UnlockTapButton.
 */
using UnityEngine;
using IXSARIA;

public class BlindBagAnimDoneTrigger : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("UI_Blindbag_Tap03"))
		{
			IXSARIA.BlindBag.Instance.StartUnlockItem();
		}
		else if (stateInfo.IsName("TransitionToDone"))
		{
			IXSARIA.BlindBag.Instance.CloseScreen();
		}
		else
		{
			IXSARIA.BlindBag.Instance.UnlockTapButton();
		}
	}
}
