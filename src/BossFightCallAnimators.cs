/*
 * When its state is entered, plays the configured state on the animators under BossFight's hero,
 * boss and environment roots, each only if its Call flag is set.
 */
using UnityEngine;

public class BossFightCallAnimators : StateMachineBehaviour
{
	/// <summary>
	/// Names looked up with GameObject.Find on state entry.
	/// </summary>
	public string PlaceHolderName1;
	public string PlaceHolderName2;
	public string PlaceHolderName3;
	public string PlaceHolderBoss;
	public string PlaceHolderRootEnviro1;

	/// <summary>
	/// Each group pairs a Call flag with the state name passed to Play.
	/// </summary>
	[Header("Hero1")]
	public bool CallAnimOnHero1 = false;
	public string StateHero1;

	[Header("Hero2")]
	public bool CallAnimOnHero2 = false;
	public string StateHero2;

	[Header("Hero3")]
	public bool CallAnimOnHero3 = false;
	public string StateHero3;

	[Header("Boss")]
	public bool CallAnimOnBoss = false;
	public string StateBoss;

	[Header("RootEnviro1")]
	public bool CallAnimOnRootEnviro1 = false;
	public string StateRootEnviro1;


	/// <summary>
	/// Needs BossFight.Instance, which BossFight.Start sets.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject gmObj1 = GameObject.Find(PlaceHolderName1);
		GameObject gmObj2 = GameObject.Find(PlaceHolderName2);
		GameObject gmObj3 = GameObject.Find(PlaceHolderName3);
		GameObject gmObj4 = GameObject.Find(PlaceHolderBoss);
		GameObject gmObj5 = GameObject.Find(PlaceHolderRootEnviro1);
		
		// Takes the first Animator in each root's hierarchy; a root without one, such as a slot
		// left empty by dead heroes, is skipped.
		Animator animH1 = BossFight.Instance.Hero1Root.GetComponentInChildren<Animator>();
		Animator animH2 = BossFight.Instance.Hero2Root.GetComponentInChildren<Animator>();
		Animator animH3 = BossFight.Instance.Hero3Root.GetComponentInChildren<Animator>();
		Animator animBoss = BossFight.Instance.BossRoot.GetComponentInChildren<Animator>();

		Animator[] animArray = BossFight.Instance.EnviroRoot.GetComponentsInChildren<Animator>();

		if (animH1 != null && CallAnimOnHero1) {
			animH1.Play (StateHero1);
		}
		if (animH2 != null && CallAnimOnHero2) {
			animH2.Play (StateHero2);
		}
		if (animH3 != null && CallAnimOnHero3) {
			animH3.Play (StateHero3);
		}
		if (animBoss != null && CallAnimOnBoss) {
			animBoss.Play (StateBoss);	
		}

		// Every Animator under EnviroRoot gets the same state.
		if (animArray != null && CallAnimOnRootEnviro1) {
			foreach (Animator anim in animArray) {
				anim.Play (StateRootEnviro1);
			}
		}
	}
}
