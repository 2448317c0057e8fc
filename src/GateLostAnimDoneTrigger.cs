using UnityEngine;
using Framework;
using IXSARIA;

public class GateLostAnimDoneTrigger : StateMachineBehaviour
{
	/// <summary>
	/// The lost-prize state has played to its end: the justice meter hears that its animation is done.
	/// </summary>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Manager<VillainManager>.Instance.GateLostAnimDone();
	}
}
