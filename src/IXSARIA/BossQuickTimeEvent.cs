/*
 * Runs one boss quick-time round while its animator state is active. OnStateEnter grabs the HUD,
 * zeroes the counters and hooks SpawnButton to the SpawnButtonRate cooldown, which OnStateUpdate
 * fills. Each spawn drops a good or bad button at a random spot and sets the round target on the
 * boss bar. ButtonPressed moves the score, and TargetClosed calls IsEventComplete, which decides
 * win or fail, drives BossFight's MainAnimator, and updates boss life and the team.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using GridBasedRunner;
using System.Collections.Generic;
using Framework.Audio;

namespace IXSARIA
{
	public class BossQuickTimeEvent : StateMachineBehaviour
	{
		public static BossQuickTimeEvent Instance = null;
		public static bool InQTE;
		public QuickTimeEventButton ButtonPrefab;
		public int ClosedTargets;
		public Vector3 RelativeToBossPosTarget;

		/// <summary>
		/// Points target over round target, set by ButtonPressed: 40 of 100 gives 0.4.
		/// </summary>
		public float percent;

		List<GridBasedRunner.Hero> AliveHeros = new List<GridBasedRunner.Hero>();


		public Animator thisAnimator;

		public Cooldown SpawnButtonRate;
		IngameHudScreen hudRef;
		private RectTransform PanelRectTransform;

		private bool dirty;

		private int NumberOfButtonsSpawned;

		/// <summary>
		/// Makes IsEventComplete act at most once per state entry.
		/// </summary>
		private bool qtEnventFinished;

		public GenericEventHandler OnQuickTimeEventCompleted;
		public GenericEventHandler OnWinEvent;
		public GenericEventHandler OnFailEvent;

		/// <summary>
		/// Score for one good press is the round target split into NumToGetPerEvent parts, so
		/// 99.999 over 5 gives about 20.
		/// </summary>
		private float TargetValue
		{
			get
			{
				return hudRef.BossProgressBar.NextAttackLife.Target/GameManager.Instance.CurrentBoss.NumToGetPerEvent;
			}
		}
		//OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			qtEnventFinished = false;
			InQTE = true;
			hudRef = Framework.UI.UIManager.GetInstance<IngameHudScreen>();
			thisAnimator = animator;
			Instance = this;
			PanelRectTransform = animator.transform.FindRecursive("BossQuickTimeEvent") as RectTransform;

			ClosedTargets = 0;

			NumberOfButtonsSpawned = 0;

			Instance = this;
			Reset();

			hudRef.BossProgressBar.PointsCollected.Target = 0;

			hudRef.Left.SetActive(false);

			// Removing before adding keeps a single SpawnButton handler even when the state is
			// entered again.
			SpawnButtonRate.OnReady -= SpawnButton;
			SpawnButtonRate.OnReady += SpawnButton;


		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Dividing by timeScale makes the fill follow unscaled time: at timeScale 0.5 it
			// doubles, and at 0 it does not fill.
			if (Time.timeScale > 0f)
				SpawnButtonRate.Fill(Time.deltaTime * (1 / Time.timeScale));
		}

		//OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			hudRef.Left.SetActive(true);

			InQTE = false;

			// The HUD reference is dropped here, so ButtonPressed and IsEventComplete need the
			// state to be active.
			hudRef = null;
		}

		void Reset()
		{
			NumberOfButtonsSpawned = 0;
		}

		void SpawnButton()
		{
			// Stops once NumTargetPerEvent good buttons exist; bad ones do not count, so more
			// buttons can appear in total.
			if (NumberOfButtonsSpawned >= GameManager.Instance.CurrentBoss.NumTargetPerEvent) return;

			SpawnButtonRate.maxValue = Random.Range(GameManager.Instance.CurrentBoss.SpawnButtonRateRange.x, GameManager.Instance.CurrentBoss.SpawnButtonRateRange.y);

			GameObject obj = (GameObject)Instantiate(ButtonPrefab.gameObject);
			QuickTimeEventButton qteButton = obj.GetComponent<QuickTimeEventButton>();
			qteButton.transform.parent = PanelRectTransform;

			// BadTargetPercent is a 0 to 1 chance: 0.25 makes about one button in four bad.
			if (Random.Range(0f,1f) < GameManager.Instance.CurrentBoss.BadTargetPercent) {
				qteButton.isBad = true;
			}

			qteButton.TintForType();
			qteButton.OnMouseDown += qteButton.Click;

			if (qteButton.Animator == null)
			{
				qteButton.Animator = qteButton.transform.GetChild(0).GetComponent<Animator>();
			}

			qteButton.Animator.Play("Target_IN");

			// Lerp across twice the half-extent, then halve: with width 800 and t 0.75 the lerp
			// gives 400 and x is 200, so buttons stay inside a centered panel.
			float btnX = Mathf.Lerp(-PanelRectTransform.rect.width, PanelRectTransform.rect.width, Random.Range(0f,1f)) * 0.5f;
			float btnY = Mathf.Lerp(-PanelRectTransform.rect.height, PanelRectTransform.rect.height, Random.Range(0f,1f)) * 0.5f;

			// The round target is a third of the boss's starting life (300 gives 99.999),
			// reassigned on every spawn.
			hudRef.BossProgressBar.NextAttackLife.Target=(GameManager.Instance.CurrentBoss.OriginalLife * 0.33333f);

			qteButton.transform.localPosition = new Vector3(btnX, btnY, 0);

			qteButton.transform.SetAsLastSibling();
			if (!qteButton.isBad) NumberOfButtonsSpawned++;

			SpawnButtonRate.Use();
		}

		/// <summary>
		/// Good presses add TargetValue and bad ones subtract it, so the total can fall below zero.
		/// </summary>
		public void ButtonPressed(bool isBad)
		{

			if (isBad) {
				hudRef.BossProgressBar.PointsCollected.Target -= TargetValue;
			} else {
				hudRef.BossProgressBar.PointsCollected.Target += TargetValue;
			}

			BossProgressBar bossBar = hudRef.BossProgressBar;
			percent = bossBar.PointsCollected.Target / bossBar.NextAttackLife.Target;
		}


		public void IsEventComplete()
		{
			if (qtEnventFinished) {
				return;
			}

			// Win is checked first; the fail branch below runs only when all good buttons have
			// spawned and the score is still short.
			if (hudRef.BossProgressBar.PointsCollected.Target >= hudRef.BossProgressBar.NextAttackLife.Target)
			{

				AudioManager.Play(AudioTag.SFX_BOSSFIGHT_SEQ_HIT);
			
				Debug.Log(hudRef.BossProgressBar.BossLife.Target);
				BossFight.Instance.MainAnimator.SetBool("WonQuickTimeEvent", true);
				BossFight.Instance.MainAnimator.SetTrigger("FinishedQuickTimeEvent");

				// Each win removes a third of the starting life, floored at 0 below.
				hudRef.BossProgressBar.BossLife.Target -= (GameManager.Instance.CurrentBoss.OriginalLife * 0.33333f);

				if (hudRef.BossProgressBar.BossLife.Target < 0) {
					hudRef.BossProgressBar.BossLife.Target = 0;
				}
				qtEnventFinished = true;
//Hero swap


				GridBasedRunner.Hero hero0Tmp = BossFight.Instance.OriginalTeam[0];
				GridBasedRunner.Hero hero1Tmp = BossFight.Instance.OriginalTeam[1];
				GridBasedRunner.Hero hero2Tmp = BossFight.Instance.OriginalTeam[2];


				// Rotates the team right: [A, B, C] becomes [C, A, B], and BossFight.UpdateActors
				// draws them in this order when it next runs.
				BossFight.Instance.OriginalTeam[0] = hero2Tmp;
				BossFight.Instance.OriginalTeam[1] = hero0Tmp;
				BossFight.Instance.OriginalTeam[2] = hero1Tmp;


				hudRef.BossProgressBar.PointsCollected.Target = 0;
				// The threshold covers the 0.33333 rounding: 300 minus three steps of 99.999
				// leaves 0.003, so a third win ends the fight here.
				if (hudRef.BossProgressBar.BossLife.Target <= 20)
				{
					AudioManager.Play(AudioTag.SFX_BOSSFIGHT_WIN);
					Debug.Log(hudRef.BossProgressBar.BossLife.Target);
					BossFight.Instance.MainAnimator.SetBool("FinishedFight", true);
					BossFight.Instance.MainAnimator.SetTrigger("FinishedQuickTimeEvent");

					qtEnventFinished = true;
					hudRef.BossProgressBar.PointsCollected.Target = 0;
					BossProgressBar.Instance.WarningAnimator.Play("RoundTarget_Succeed");
				}
				else
				{
					BossProgressBar.Instance.WarningAnimator.Play("RoundTarget_Succeed");
				}
			}
			else if (NumberOfButtonsSpawned >= GameManager.Instance.CurrentBoss.NumTargetPerEvent)
			{
				AudioManager.Play(AudioTag.SFX_BOSSFIGHT_SEQ_FAIL);
				Debug.Log(hudRef.BossProgressBar.BossLife.Target);
				BossFight.Instance.MainAnimator.SetBool("WonQuickTimeEvent", false);
				BossFight.Instance.MainAnimator.SetTrigger("FinishedQuickTimeEvent");

				qtEnventFinished = true;
				hudRef.BossProgressBar.PointsCollected.Target = 0;


				AliveHeros.Clear();

				for (int i = 0; i < 3; i++) {
					Hero hero = BossFight.Instance.OriginalTeam[i];
					if (hero.IsAlive) {
						AliveHeros.Add(hero);
					}
				}
				// With one or no hero alive the fight ends; otherwise the first alive hero in team
				// order is marked dead, such as A in [A, B dead, C].
				if (AliveHeros.Count <= 1)
				{
					BossFight.Instance.MainAnimator.SetTrigger("FinishedQuickTimeEvent");
					BossFight.Instance.MainAnimator.SetBool("FinishedFight", true);
					qtEnventFinished = true;
					BossProgressBar.Instance.WarningAnimator.Play("RoundTarget_Fail");
				}
				else
				{
					AliveHeros[0].IsAlive = false;
					BossProgressBar.Instance.WarningAnimator.Play("RoundTarget_Fail");
				}
			}
		}

		/// <summary>
		/// Each closed target re-checks the outcome, so the result is decided when a target closes
		/// rather than on a press.
		/// </summary>
		public void TargetClosed()
		{
			ClosedTargets++;

			IsEventComplete();
		}
	}
}
