/*
 * On entering its animator state, this hides the HUD's boss progress bar, marks the current
 * mission cleared and then turns the HUD off.
 */
using UnityEngine;
using GridBasedRunner;
using IXSARIA;

public class ClearedMissionState : StateMachineBehaviour 
{
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		IngameHudScreen hudScreen = Framework.UI.UIManager.GetInstance<IngameHudScreen>();
		hudScreen.BossProgressBar.gameObject.SetActive(false);
		GameManager.Instance.CurrentMission.MissionCleared();
		hudScreen.SetAllOff();
	}
}
