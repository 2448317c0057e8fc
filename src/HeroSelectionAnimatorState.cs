/*
 * Tells the hero selection screen it is idle each time the animator enters this state.
 */
using Framework.UI;
using UnityEngine;

public class HeroSelectionAnimatorState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UIManager.GetInstance<IXSARIA.HeroSelectionScreen>().OnIdle();
    }
}
