/*
 * Animator state hook that hides the HUD boss progress bar on entry, then reports the current
 * mission as failed.
 */
using UnityEngine;
using IXSARIA;

public class MissionFailedState : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		IXSARIA.IngameHudScreen hud = Framework.UI.UIManager.GetInstance<IXSARIA.IngameHudScreen>();

		hud.BossProgressBar.gameObject.SetActive(false);

		GameManager.Instance.CurrentMission.MissionFailed();

		}
}
