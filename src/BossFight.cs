/*
 * Sets up and holds the boss fight scene. Start plays the boss music, maps the three hero roots
 * into HeroPositions, copies the team from GameManager, registers Instance and draws the hero
 * actors. Init then puts the environment and boss under their roots and redraws the heroes, and
 * Start finishes by setting isFighting and stopping runner powers. UpdateActors rebuilds hero
 * visuals from OriginalTeam, so changes to that array show only after it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using GridBasedRunner;
using Framework.Audio;

public class BossFight : MonoBehaviour {

	/// <summary>
	/// Set in Start; the animator behaviours reach the roots and the team through it.
	/// </summary>
	public static BossFight Instance;
	
	public static bool isFighting = false;

	public Animator MainAnimator;
	public Animator animatorHero1;
	public Animator animatorHero2;
	public Animator animatorHero3;
	public Animator animatorBoss;
	public Animator animatorEnviro;

	/// <summary>
	/// Start replaces any inspector value with the three roots, and slot i gets the i-th alive
	/// hero.
	/// </summary>
	public Transform[] HeroPositions;
	public Transform Hero1Root;
	public Transform Hero2Root;
	public Transform Hero3Root;
	public Transform BossRoot;
	public Transform EnviroRoot;

	public GridBasedRunner.Hero[] OriginalTeam = new Hero[3];
	List<GridBasedRunner.Hero> AliveHeros = new List<GridBasedRunner.Hero>();

	public void DestroyEnviro() {
		if (EnviroRoot != null) {
			foreach (Transform child in EnviroRoot) {
				Destroy(child.gameObject);
			}
		}
	}

	private void Start() {
		AudioManager.Play(AudioTag.MUSIC_BOSS, true);
		HeroPositions = new Transform[3];

		HeroPositions[0] = Hero1Root;
		HeroPositions[1] = Hero2Root;
		HeroPositions[2] = Hero3Root;
	
		OriginalTeam[0] = IXSARIA.GameManager.Instance.Team[0];
		OriginalTeam[1] = IXSARIA.GameManager.Instance.Team[1];
		OriginalTeam[2] = IXSARIA.GameManager.Instance.Team[2];

		Instance = this;
		MainAnimator = GetComponent<Animator>();
		CreateHeroActors();
		Init();
		isFighting = true;

		GridBasedRunner.Runner.Instance.ForceStopPowers();
	}

	public void Init() {
		// Clones the preloaded environment under EnviroRoot with an identity local transform.
		GameObject obj = (GameObject)Instantiate(IXSARIA.GameManager.Instance.PreloadedBossEnv);

		obj.transform.parent = EnviroRoot;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		animatorEnviro = obj.GetComponentInChildren<Animator>();

		// The current boss is moved, not cloned, and its BossMissile component is turned off.
		GameObject bossObj = IXSARIA.GameManager.Instance.CurrentBoss.gameObject;
		
		bossObj.GetComponent<IXSARIA.BossMissile>().enabled = false ;

		bossObj.transform.parent = BossRoot;
		bossObj.transform.localPosition = Vector3.zero;
		bossObj.transform.localRotation = Quaternion.identity;
		bossObj.transform.localScale = Vector3.one;
		
		animatorBoss = bossObj.GetComponentInChildren<Animator>();


		UpdateActors();
	}

	public void UpdateActors() {

		DestroyHeroActors();
		CreateHeroActors();
	}

	void CreateHeroActors() {
		AliveHeros.Clear();

		// Dead heroes are skipped and the rest are packed forward: with [A dead, B, C], B goes
		// under Hero1Root, C under Hero2Root, and Hero3Root stays empty.
		for (int i = 0; i < 3; i++) {
			Hero hero = OriginalTeam[i];
			if (hero.IsAlive) {
				AliveHeros.Add(hero);
			}
		}

		for (int i = 0; i < AliveHeros.Count; i ++) {
			Hero hero = AliveHeros[i];

			GameObject obj = (GameObject)Instantiate(hero.CurrentCostume.VisualPrefab.Object);

			obj.transform.parent = HeroPositions[i];
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

		}
	}
	
	void DestroyHeroActors() {

		if (Hero1Root != null) {

			foreach (Transform child in Hero1Root) {
				Destroy(child.gameObject);
			}
		}

		if (Hero2Root != null) {

			foreach (Transform child in Hero2Root) {
				Destroy(child.gameObject);
			}
		}

		if (Hero3Root != null) {

			foreach (Transform child in Hero3Root) {
				Destroy(child.gameObject);
			}
		}
	}
}
