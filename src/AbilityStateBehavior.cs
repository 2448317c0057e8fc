/*
 * When its animator state exits, turns off fake-missile use on the current hero's costume.
 */
using UnityEngine;
using GridBasedRunner;

public class AbilityStateBehavior : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Runner.Instance.CurrentHero.CurrentCostume.IsUsingFakeMissile = false;
    }
}
