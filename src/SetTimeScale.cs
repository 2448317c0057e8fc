/*
 * Animator state behaviour that sets Time.timeScale on state entry and hands the same value and
 * TransitionTime to TimeManager.SetTarget.
 */
using Framework.Core;
using UnityEngine;

public class SetTimeScale : StateMachineBehaviour {

    public float TransitionTime;
    public float TimeSclale = 1f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Time.timeScale = TimeSclale;
        TimeManager.SetTarget(TimeSclale, TransitionTime);
    }
}
