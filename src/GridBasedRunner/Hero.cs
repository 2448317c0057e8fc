/*
 * Defines a playable hero as a ScriptableObject asset that owns its costumes, abilities and powers
 * and drives them while it is the runner's current hero. Activate swaps this hero in, starts its
 * saved costume and runs the intro skill. Update forwards each frame to skills, ability and
 * costume, and GetHit tells every part before calling Die. Skills enter ActiveSkillList through
 * AddSkill and leave it through SkillDone. The chosen costume and ability are stored in the active
 * preference profile under keys built from the hero id, and reading CurrentCostume also reassigns
 * CurrentPower.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Audio;
using Framework.UI;
using IXSARIA;
using Framework.Core;
using Framework.Localization;

namespace GridBasedRunner
{
	[CreateAssetMenu]
	public class Hero : ScriptableObject, iUnlockable
	{
		// Unity variables
		[HideInInspector]
		public GenericEventHandler OnGetHit;
		public bool cantUserPowerIfInTheAir;
		
		[SerializeField]
		private TextureReference background;		
		public bool isFeatured;
		public List<Ability> Abilitys;
		public Power ActivatePower;
		public List<Skill> ActiveSkillList;
		public IXSARIA.Bio Bio;
		public List<Costume> Costumes;
		public TextureReference emptyHeroToken;
		public string heroName;
		public AudioTag heroSFX;
		
		[SerializeField]
		private TextID heroNameTextID;
		
		public TextureReference heroToken;
		[SerializeField]
		private TextureReference hudIconAlive;
		[SerializeField]
		private TextureReference hudIconDead;
		[SerializeField]
		private SerializableGuid id;
		public Power IntroSkill;
		/// <summary>
		/// Set true by Activate and false by Die.
		/// </summary>
		public bool IsAlive;
		public Power leagueFuryPower;
		public List<Power> Powers;
		public TextureReference uiIcon;
		public GameObjectRef Emblem;
		public GameObjectRef EmblemToken;
		
		// Normal Variables
		public event SenderEventHandler OnDie;
		[NonSerialized]
		private Ability currentAbility;
		private const string CURRENT_ABILITY = "currentAbility";
		private const string CURRENT_COSTUME = "currentCostume";
		
		[NonSerialized]
		private Costume currentCostume;
		
		[NonSerialized]
		private Power currentPower;
		/// <summary>
		/// Raised by SkillDone once for each tracked skill that finishes; Dispose drops all
		/// subscribers.
		/// </summary>
		public event GenericEventHandler OnSkillDone;
		
		
		// Properties
		public bool Active
		{
			get
			{
				// True only while the runner's current hero is this asset.
				return Runner.Instance.CurrentHero == this;
			}
		}
		
		public Ability CurrentAbility
		{
			get
			{
				// The key is the constant plus "_" and this hero's id, so each hero keeps its own
				// saved ability in the profile.
				string PN = CURRENT_ABILITY + string.Format("_{0}", id);
				SerializableGuid value = Preference.ActiveProfile.GetValue<SerializableGuid>(PN);
				// If the stored id matches no unlocked ability, GetAbilityById returns the first
				// entry, so a locked or unknown choice reads as Abilitys[0].
				currentAbility = GetAbilityById(value);
				return currentAbility;
			}
			set
			{
				string PN = CURRENT_ABILITY + string.Format("_{0}", id);
				currentAbility = value;
				// Stores the ability's id rather than the object and saves at once, so the choice
				// survives to the next session.
				Preference.ActiveProfile.SetValue(PN, currentAbility.Id);
				Preference.Save();
			}
		}
		
		public Costume CurrentCostume
		{
			get
			{
				string PN = CURRENT_COSTUME + string.Format("_{0}", id);
				SerializableGuid value = Preference.ActiveProfile.GetValue<SerializableGuid>(PN);
				// Every read of the costume also replaces CurrentPower with that costume's power,
				// so reading this property resets the power reference.
				currentCostume = GetCostumeById(value);
				CurrentPower = currentCostume.GetPower();
				return currentCostume;
			}
			set
			{
				string PN = CURRENT_COSTUME + string.Format("_{0}", id);
				currentCostume = value;
				CurrentPower = currentCostume.GetPower();
				Preference.ActiveProfile.SetValue(PN, currentCostume.Id);
				Preference.Save();
			}
		}
		
		/// <summary>
		/// Nothing saves this value; only the CurrentCostume accessors assign it, so it stays null
		/// until one of them has run.
		/// </summary>
		public Power CurrentPower
		{
			get
			{
				return currentPower;
			}
			set
			{
				currentPower = value;
			}
		}
		
		public UnityEngine.Texture2D GetBackground
		{
			get
			{
				return background.Object;
			}
		}
		
		public string GetDescription
		{
			get
			{
				return string.Empty;
			}
		}
		
		public UnityEngine.Texture2D GetIcon
		{
			get
			{
				return uiIcon.Object;
			}
		}
		
		public string GetTitle
		{
			get
			{
				return LocalizationManager.GetText(heroNameTextID.bundleID, heroNameTextID.id);
			}
		}
		
		public bool HasPowerActive
		{
			get
			{
				// True when either the costume's power or the league fury power is running;
				// UsePower checks it so the two never stack.
				if (CurrentPower.IsInUse)
				{
					return true;
				}
				if (leagueFuryPower.IsInUse)
				{
					return true;
				}
				return false;
			}
		}
		
		public TextID HeroNameTextID
		{
			get
			{
				return heroNameTextID;
			}
		}
		
		public TextureReference HudIconAlive
		{
			get
			{
				return hudIconAlive;
			}
		}
		
		public TextureReference HudIconDead
		{
			get
			{
				return hudIconDead;
			}
		}
		
		public SerializableGuid Id
		{
			get
			{
				// Assigns a fresh GUID to the field the first time an empty id is read, so later
				// reads return the same value.
				if (id == Guid.Empty)
				{
					id = Guid.NewGuid();
				}
				return id;
			}
		}
		
		public bool IsInTeam
		{
			get
			{
				// Compares against the RunnerGameManager team array by reference, element by
				// element.
				for (int i = 0; i < RunnerGameManager.Instance.Team.Length; i++)
				{
					Hero he = RunnerGameManager.Instance.Team[i];
					if (he == this)
						return true;
				}

				return false;
			}
		}

		public bool IsPermanentlyUnlocked
		{
			get 
			{
				// True as soon as one costume is permanently unlocked; an empty costume list gives
				// false.
				for (int i = 0; i < Costumes.Count; i++) 
				{
					if( Costumes[i].IsPermanentlyUnlocked )
					{
						return true;
					}
				}
				return false;
			}
		}
		public bool IsLocked
		{
			get 
			{
				// The hero counts as unlocked if any single costume is unlocked, and as locked
				// when the list is empty.
				for (int i = 0; i < Costumes.Count; i++) 
				{
					if( Costumes[i].IsLocked == false )
					{
						return false;
					}
				}
				
				return true;
			}
		}
		
		public bool isTemporarlyUnlocked
		{
			get { return Manager<UserManager>.Instance.isTemporarlyUnlocked(this); }
		}
		
		public int LockedCostumes
		{
			get
			{
				int lockedCount = 0;
				// Counts by IsPermanentlyUnlocked rather than IsLocked, so a costume that is
				// unlocked but not permanently still counts here.
				for (int i = 0; i < Costumes.Count; i++)
				{
					Costume costume = Costumes[i];
					if (!costume.IsPermanentlyUnlocked)
					{
						lockedCount++;
					}
				}
				return lockedCount;
			}
		}
		
		public Costume NextLockedCostume
		{
			get
			{
				Costume costumToReturn = null;
				int emblemsRequired = int.MaxValue;
				for (int i = 0; i < Costumes.Count; i++)
				{
					Costume costume = Costumes[i];
					if (!costume.IsPermanentlyUnlocked)
					{
						// The strict comparison keeps the first of equal requirements: costumes
						// needing 4, 2 and 2 that are not permanently unlocked give the one at
						// index 1. Returns null when every costume is permanently unlocked.
						if (emblemsRequired > costume.RequiredEmblems)
						{
							emblemsRequired = costume.RequiredEmblems;
							costumToReturn = costume;
						}
					}
				}
				return costumToReturn;
			}
		}
		
		public int RequiredEmblem
		{
			get 
			{
				// Uses IsLocked instead, and returns int.MaxValue when no costume is locked.
				int emblemsRequired = int.MaxValue;
				for (int i = 0; i < Costumes.Count; i++) 
				{
					Costume costume = Costumes[i];
					if (costume.IsLocked && emblemsRequired > costume.RequiredEmblems) 
					{
						emblemsRequired = costume.RequiredEmblems;
					}
				}
				return emblemsRequired;
			}
		}
		
		public void Activate(bool isSwapped = false)
		{
			// The previous hero is deactivated, which destroys its costume visual, before this
			// hero becomes current.
			if (Runner.Instance.CurrentHero != null && Runner.Instance.CurrentHero != this)
			{
				Runner.Instance.CurrentHero.Deactivate();
			}
			IsAlive = true;
			Runner.Instance.CurrentHero = this;
			// ActivatePower runs only during a run, so activating before the run starts skips it.
			if (Runner.Instance.IsRunning)
			{
				ActivatePower.Use();
			}
			// This read loads the saved costume and sets CurrentPower from it, and the steps below
			// depend on that.
			if (CurrentCostume != null)
			{
				CurrentCostume.Activate(isSwapped);
			}
			else
			{
				CurrentCostume.OnAnimatorStateEnded -= Runner.Instance.AnimStateEnded;
			}
			CurrentPower.IsInUse = false;
			// Removing before adding keeps exactly one subscription even when Activate runs again
			// on the current hero, as Revive does.
			CurrentCostume.OnAnimatorStateEnded -= Runner.Instance.AnimStateEnded;
			CurrentCostume.OnAnimatorStateEnded += Runner.Instance.AnimStateEnded;
			UseIntroSkill();
		}
		
		/// <summary>
		/// A null skill is ignored, which lets an unset IntroSkill pass through. Otherwise the
		/// skill is tracked, started, and then hooked so SkillDone can remove it.
		/// </summary>
		public void AddSkill(Skill skill)
		{
			if (skill == null)
			{
				return;
			}
			ActiveSkillList.Add(skill);
			skill.Use();
			skill.OnSkillDone += SkillDone;
		}
		
		/// <summary>
		/// Ends all skills first, then unhooks the animator event, deactivates the costume and
		/// destroys its visual.
		/// </summary>
		public void Deactivate()
		{
			ResetSkills();
			CurrentCostume.OnAnimatorStateEnded -= Runner.Instance.AnimStateEnded;
			CurrentCostume.Deactivate();
			
			GameObject.Destroy(CurrentCostume.VisualInstance);
		}
		
		/// <summary>
		/// Acts on the runner's current hero, which need not be this instance.
		/// </summary>
		public void DeactivatePowers()
		{
			if (Runner.Instance.CurrentHero.CurrentPower.IsInUse)
			{
				Runner.Instance.CurrentHero.CurrentPower.Deactivate();
			}
		}
		
		public void Die()
		{			
			IsAlive = false;
			// Detaching the visual leaves it as a root object, so it no longer follows its former
			// parent.
			CurrentCostume.VisualInstance.transform.parent = null;
			if (OnDie != null)
			{
				OnDie(this);
			}
		}
		
		public void Dispose()
		{
			OnSkillDone = null;
		}
		
		public void EquipFreeTryout() 
		{
			SwapHeroTryoutViewInfo viewInfo = new SwapHeroTryoutViewInfo();
			viewInfo.hero = this;
			UIManager.ShowView<SwapHeroTryOutScreen>(ViewLayers.Prompt, viewInfo);
		}
		
		public void UnequipFreeTryout() 
		{
			// Runs only for a locked hero that sits in the GameManager team.
			if (IsLocked == true && GameManager.Instance.Team.Contains(this)) 
			{
				Hero heroToReplace;
				
				int index = -1;
				// The slot is found by comparing Id values.
				for (int i = 0; i < GameManager.Instance.Team.Length; i++) 
				{
					heroToReplace = GameManager.Instance.Team[i];
					if( heroToReplace.Id.Value == Id.Value )
					{
						index = i;
						break;
					}
				}
				
				// The replacement starts as this hero, so if every unlocked playable hero is
				// already in the team, the slot keeps this hero.
				Hero replacement = this;
				for (int i = 0; i < Manager<DataManager>.Instance.PlayableHeroes.Count; i++) 
				{
					heroToReplace = Manager<DataManager>.Instance.PlayableHeroes[i];
					if (!heroToReplace.IsLocked && !GameManager.Instance.Team.Contains(heroToReplace))
					{
						replacement = heroToReplace;
						break;
					}
				}
				
				// The changed array is written back through the Team setter.
				Hero[] heroes = GameManager.Instance.Team;
				heroes[index] = replacement;
				GameManager.Instance.Team = heroes;
			}
		}
		
		/// <summary>
		/// blockingType is not read. Every call notifies the hit handlers, skills, costume, power
		/// and ability, then ends in Die.
		/// </summary>
		public void GetHit(BlockingType blockingType)
		{
			if (OnGetHit != null)
			{
				OnGetHit();
			}
			
			for (int i = 0; i < ActiveSkillList.Count; i++)
			{
				if (ActiveSkillList[i] != null)
				{
					ActiveSkillList[i].OnHit();
				}
			}
			CurrentCostume.OnHit();
			
			if (CurrentPower != null)
			{
				CurrentPower.OnHit();
			}
			
			if (CurrentAbility != null)
			{
				CurrentAbility.OnHit();
			}
			
			Die();
		}

		/// <summary>
		/// Picks the cheapest costume whose requirement is above the emblems held. For
		/// example, with 3 emblems and costumes needing 0, 3 and 5, it returns the one needing 5.
		/// Returns null if all requirements are at or below the held amount.
		/// </summary>
		public Costume GetNextLockedCostume()
		{
			Costume costumToReturn = null;
			int emblemsCost = int.MaxValue;
			
			for (int i = 0; i < Costumes.Count; i++)
			{
				Costume costume = Costumes[i];
				if (Manager<UserManager>.Instance.GetEmblemAmount(this) < costume.RequiredEmblems)
				{
					if (emblemsCost > costume.RequiredEmblems)
					{
						emblemsCost = costume.RequiredEmblems;
						costumToReturn = costume;
					}
				}
			}
			return costumToReturn;
		}
		
		public void ResetSkills()
		{
			for (int i = 0; i < ActiveSkillList.Count; i++)
			{
				ActiveSkillList[i].Deactivate();
			}
			ActiveSkillList.Clear();
		}
		
		public void Revive()
		{
			// Gives five seconds of respawn invincibility before the hero is activated again.
			Runner.Instance.SetRespawnInvincibilityTime(5f);
			Activate();
		}
		
		/// <summary>
		/// Unity does not call Update on a ScriptableObject, so this runs only when another object
		/// calls it.
		/// </summary>
		public void Update()
		{
			// Pressing L calls UsePower with the cooldown bypassed.
			if (Input.GetKeyDown(KeyCode.L))
			{
				UsePower(true);
			}
			for (int i = 0; i < ActiveSkillList.Count; i++)
			{
				if (ActiveSkillList[i] != null)
				{
					ActiveSkillList[i].Update();
				}
			}
			// Each read of CurrentAbility and CurrentCostume looks the choice up again in the
			// profile.
			if (CurrentAbility != null)
			{
				CurrentAbility.Update();
			}
			if (CurrentCostume != null)
			{
				CurrentCostume.Update();
			}
			
		}
		
		/// <summary>
		/// Refuses while the ability's cooldown is not ready, the ability or power is in use, or a
		/// boss fight has started; returns true only when the ability was added.
		/// </summary>
		public bool UseAbility()
		{
			if (!CurrentAbility.Cooldown.IsReady)
			{
				return false;
			}
			if (CurrentAbility.IsInUse)
			{
				return false;
			}
			if (CurrentPower.IsInUse)
			{
				return false;
			}
			if (GameManager.Instance.CurrentBoss != null && GameManager.Instance.CurrentBoss.BossFightStarted)
			{
				return false;
			}
			AddSkill(CurrentAbility);
			return true;
		}
		
		public void UseLeagueFury()
		{
			// The Contains check stops league fury from being added twice while it is running.
			if (!ActiveSkillList.Contains(leagueFuryPower))
			{
				AddSkill(leagueFuryPower);
			}
		}
		
		public void UsePower(bool bypassCooldown = false)
		{
			if (HasPowerActive)
			{
				return;
			}
			if (bypassCooldown)
			{
				// Marks the cooldown ready so the check that follows passes.
				CurrentPower.SetCooldownReady();
			}
			if (CurrentPower.Cooldown.IsReady)
			{
				AddSkill(CurrentPower);
			}
		}
		
		System.Collections.IEnumerator DelayedDestroy()
		{
			yield return new WaitForSeconds(2f);
			CurrentCostume.RemoveAnimator();
			GameObject.Destroy(CurrentCostume.VisualInstance);
			yield break;
		}
		
		/// <summary>
		/// Returns the first unlocked ability whose id matches, otherwise Abilitys[0], which may
		/// itself be locked; the list needs at least one entry.
		/// </summary>
		private Ability GetAbilityById(SerializableGuid guid)
		{
			for (int i = 0; i < Abilitys.Count; i++)
			{
				Ability abil = Abilitys[i];
				if (abil.Id.Equals(guid) && !abil.IsLocked)
				{
					return abil;
				}
			}
			return Abilitys[0];
		}
		
		private Costume GetCostumeById(SerializableGuid guid)
		{
			for (int i = 0; i < Costumes.Count; i++)
			{
				Costume cost = Costumes[i];
				if (cost.Id.Equals(guid) && !cost.IsLocked)
				{
					return cost;
				}
			}
			return Costumes[0];
		}
		
		/// <summary>
		/// Skills no longer in the list are ignored. Unsubscribing with a new delegate works
		/// because delegates compare equal by target and method.
		/// </summary>
		private void SkillDone(object skillObj)
		{
			if (ActiveSkillList.Contains(skillObj as Skill))
			{
				if (OnSkillDone != null)
				{
					OnSkillDone();
				}
				(skillObj as Skill).OnSkillDone -= new SenderEventHandler(SkillDone);
				ActiveSkillList.Remove(skillObj as Skill);
			}
		}
		
		private void UseIntroSkill()
		{
			AddSkill(IntroSkill);
		}
	}
}
