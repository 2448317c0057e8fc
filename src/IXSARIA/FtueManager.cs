/*
 * Tracks tutorial progress across sessions: a step computed from mission completion in the leading
 * tutorial chapters, one-shot tutorial flags, unused-booster counters and per-run-tutorial
 * completion flags, most of them mirrored in the active preference profile. Init must run before
 * anything else, since every getter reads fields that only Init fills. Setters write through to
 * the profile and save at once. StepCompleted advances the step and fires OnTutorialCompleted on
 * reaching the end. MissionStarted raises the booster counters that IsShowBoosterInfoOnSelection
 * reads and resets.
 */
using UnityEngine;
using Framework;
using GridBasedRunner;
using System.Collections.Generic;

namespace IXSARIA
{
	public class FtueManager : Manager<FtueManager> 
	{
		private const string EQUIP_FURY_TUTO_SAVE_ID = "isEquipFuryTutoShowed";
		private const string EQUIP_ABILITY_TUTO_SAVE_ID = "isEquipAbilityTutoShowed";
		private const string HUB_TUTO_SAVE_ID = "isHubTutoShowed";
		private const string EQUIP_COSTUME_TUTO_SAVE_ID = "isEquipCostumeTutoShowed";

		private const string FIRST_COSTUME_HERO_NAME_SAVE_ID = "firstCostumeHeroName";
		private const string FIRST_COSTUME_ID_SAVE_ID = "firstCostumeId";

		private const string BOOSTER_FURY_UNUSED_COUNT_SAVE_ID = "boosterFuryUnusedCount";
		private const string BOOSTER_JUMP_UNUSED_COUNT_SAVE_ID = "boosterJumpUnusedCount";
		private const string BOOSTER_SHIELD_UNUSED_COUNT_SAVE_ID = "boosterShieldUnusedCount";
        /// <summary>
        /// Serves both as the threshold for showing booster info and as the starting value of
        /// counters with no saved key. A new profile therefore starts at 15 &gt;= 15 and shows the
        /// info on the first selection of each booster.
        /// </summary>
        [SerializeField]
        private int boosterUnusedCountForInfo = 15;

		private const string FIRST_SESSION_SAVE_ID = "isFirstSession";
		private const string FIRST_CHAPTER_SAVE_ID = "isFirstChapterSelected";
		private const string FIRST_COSTUME_EQUIPPED_SAVE_ID = "isFirstCostumeEquipped";
		private const string FIRST_ABILITY_EQUIPPED_SAVE_ID = "isFirstAbilityEquipped";
		private const string FIRST_TRYOUT_EQUIPPED_SAVE_ID = "isFirstTryoutEquipped";
		private const string FIRST_STORE_SESSION_SAVE_ID = "isFirstStoreSession";
		private const string FIRST_TEAM_SELECTION_SAVE_ID = "isFirstTeamSelection";

		/// <summary>
		/// Raised when the step reaches STEP_V2_DONE, from Init for a profile that is already done
		/// and from StepCompleted on the transition. Handlers must be attached before Init to
		/// receive the Init call.
		/// </summary>
		[HideInInspector]
		public GenericEventHandler OnTutorialCompleted;

        public bool skipTuto;
        [SerializeField]
        private bool completeAll;
        [SerializeField]
        private Hero heroRequiredForAbilityTuto;
        [SerializeField]
        private int abilityIdRequiredForAbilityTuto;

		/// <summary>
		/// Holds STEP_V2_1 plus the number of completed leading tutorial missions, capped at
		/// STEP_V2_DONE.
		/// </summary>
		private EFtueStep currentStep;
		[HideInInspector]
		public bool blockBackButton = false;


		/// <summary>
		/// Stays null and -1 until OnCostumeUnlocked chooses a target or the profile holds a saved
		/// one.
		/// </summary>
		private Hero heroRequiredForCostumeTuto;
		private int costumeIdRequiredForCostumeTuto;

		private bool isEquipFuryTutoShowed;
		private bool isEquipAbilityTutoShowed;
		private bool isHubTutoShowed;
		private bool isEquipCostumeTutoShowed;

		/// <summary>
		/// Number of missions started since each booster was last selected.
		/// </summary>
		private int boosterFuryUnusedCount;
		private int boosterJumpUnusedCount;
		private int boosterShieldUnusedCount;

		#region Init
		public void Init()
		{
			// The step is computed first, because InitFtueAnalytics reads CurrentStep to seed the
			// first-team-selection flag.
			SetCurrentState();
			InitFtueTutorials();
			InitRunTutorial();
			// Runs after InitFtueTutorials so that legacy values replace the values just loaded.
			ConvertOldFtueTutorials();

            // Applies only in memory. Nothing is saved here, so the profile keeps its real
            // progress.
            if (skipTuto) ForceSkipFtue();

			if(CurrentStep == EFtueStep.STEP_V2_DONE && OnTutorialCompleted != null)
            {
				OnTutorialCompleted();
            }

			InitFtueAnalytics();
            
            if(completeAll) ForceCompleteAll();
		}

		/// <summary>
		/// Walks the chapters in order while they are tutorial chapters. Within each chapter it
		/// counts completed missions up to the first incomplete one, then moves on to the next
		/// chapter. Example: chapter 0 has two completed missions and chapter 1 has its first
		/// mission completed, giving STEP_V2_1 + 3.
		/// </summary>
		private void SetCurrentState()
		{ //init current step by checking tuto chapters completion
			currentStep = EFtueStep.STEP_V2_1;
			for(int i = 0; i < UserManager.Instance.NumNonProceduralChapters; i++)
			{
				ChapterGeneralInfo chapter = UserManager.Instance.GetChapterAtIndex(i);
				if(!chapter.IsFtue) break;
				for(int j = 0; j < chapter.missions.Length; j++)
				{
					if(chapter.missions[j].IsCompleted)
						currentStep++;
					else
						break;
				}
			}

			if(currentStep >= EFtueStep.STEP_V2_DONE) currentStep = EFtueStep.STEP_V2_DONE;
		}

		/// <summary>
		/// A flag whose key is missing defaults to false.
		/// </summary>
		private void InitFtueTutorials()
		{
			isEquipFuryTutoShowed = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(EQUIP_FURY_TUTO_SAVE_ID))
			{
				isEquipFuryTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(EQUIP_FURY_TUTO_SAVE_ID);
			}

			isEquipAbilityTutoShowed = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(EQUIP_ABILITY_TUTO_SAVE_ID))
			{
				isEquipAbilityTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(EQUIP_ABILITY_TUTO_SAVE_ID);
			}

			isHubTutoShowed = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(HUB_TUTO_SAVE_ID))
			{
				isHubTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(HUB_TUTO_SAVE_ID);
			}

			isEquipCostumeTutoShowed = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(EQUIP_COSTUME_TUTO_SAVE_ID))
			{
				isEquipCostumeTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(EQUIP_COSTUME_TUTO_SAVE_ID);
			}

			heroRequiredForCostumeTuto = null;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_COSTUME_HERO_NAME_SAVE_ID))
			{
				string heroName = Framework.Core.Preference.ActiveProfile.GetValue<string>(FIRST_COSTUME_HERO_NAME_SAVE_ID);
				// Matches the saved name against PlayableHeroes. A name with no match leaves the
				// target null, and the subscription below then stays active.
				for(int i = 0; i < DataManager.Instance.PlayableHeroes.Count; i++)
				{
					if(DataManager.Instance.PlayableHeroes[i].heroName == heroName)
					{
						heroRequiredForCostumeTuto = DataManager.Instance.PlayableHeroes[i];
						break;
					}
				}
			}

			costumeIdRequiredForCostumeTuto = -1;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_COSTUME_ID_SAVE_ID))
			{
				costumeIdRequiredForCostumeTuto = Framework.Core.Preference.ActiveProfile.GetValue<int>(FIRST_COSTUME_ID_SAVE_ID);
			}

			// Listens for costume unlocks only while no target hero is known. The handler
			// unsubscribes once it saves one.
			if(heroRequiredForCostumeTuto == null)
			{
				UserManager.Instance.OnCostumeUnlocked += OnCostumeUnlocked;
			}

			#region Booster Unused
			boosterFuryUnusedCount = boosterUnusedCountForInfo;
			if(Framework.Core.Preference.ActiveProfile.HasKey(BOOSTER_FURY_UNUSED_COUNT_SAVE_ID))
			{
				boosterFuryUnusedCount = Framework.Core.Preference.ActiveProfile.GetValue<int>(BOOSTER_FURY_UNUSED_COUNT_SAVE_ID);
			}

			boosterJumpUnusedCount = boosterUnusedCountForInfo;
			if(Framework.Core.Preference.ActiveProfile.HasKey(BOOSTER_JUMP_UNUSED_COUNT_SAVE_ID))
			{
				boosterJumpUnusedCount = Framework.Core.Preference.ActiveProfile.GetValue<int>(BOOSTER_JUMP_UNUSED_COUNT_SAVE_ID);
			}

			boosterShieldUnusedCount = boosterUnusedCountForInfo;
			if(Framework.Core.Preference.ActiveProfile.HasKey(BOOSTER_SHIELD_UNUSED_COUNT_SAVE_ID))
			{
				boosterShieldUnusedCount = Framework.Core.Preference.ActiveProfile.GetValue<int>(BOOSTER_SHIELD_UNUSED_COUNT_SAVE_ID);
			}
			#endregion
		}

		/// <summary>
		/// One-time migration guarded by the "isConverted" marker. The marker is written even when
		/// no legacy key exists, so this runs at most once per profile.
		/// </summary>
		private void ConvertOldFtueTutorials()
		{
			if(!Framework.Core.Preference.ActiveProfile.HasKey("isConverted"))
			{
				if(Framework.Core.Preference.ActiveProfile.HasKey("isNavTutoShowed"))
				{//reuse the "isNavTutoShowed" flag
					isHubTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>("isNavTutoShowed");
					Framework.Core.Preference.ActiveProfile.SetValue(HUB_TUTO_SAVE_ID, isHubTutoShowed);
				}

				if(Framework.Core.Preference.ActiveProfile.HasKey("isFuryTutoShowed"))
				{//reuse the "isFuryTutoShowed" flag
					isEquipFuryTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>("isFuryTutoShowed");
					Framework.Core.Preference.ActiveProfile.SetValue(EQUIP_FURY_TUTO_SAVE_ID, isEquipFuryTutoShowed);
				}

				if(Framework.Core.Preference.ActiveProfile.HasKey("isCustoTutoShowed"))
				{//abilityTuto and costumeTuto popped at the same time so we copy just one of the flags
					isEquipAbilityTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>("isCustoTutoShowed");
					isEquipCostumeTutoShowed = Framework.Core.Preference.ActiveProfile.GetValue<bool>("isCustoTutoShowed");
					Framework.Core.Preference.ActiveProfile.SetValue(EQUIP_ABILITY_TUTO_SAVE_ID, isEquipAbilityTutoShowed);
					Framework.Core.Preference.ActiveProfile.SetValue(EQUIP_COSTUME_TUTO_SAVE_ID, isEquipCostumeTutoShowed);
				}
				Framework.Core.Preference.ActiveProfile.SetValue("isConverted", true);
				Framework.Core.Preference.Save();
			}
		}

		/// <summary>
		/// Also used by Init when skipTuto is set. Every flag changed here lives only in memory.
		/// </summary>
		private void ForceSkipFtue()
		{
			currentStep = EFtueStep.STEP_V2_DONE;
			isEquipFuryTutoShowed = true;
			isEquipAbilityTutoShowed = true;
			isHubTutoShowed = true;
			isEquipCostumeTutoShowed = true;
			isFirstTeamSelection = false;
		}

		/// <summary>
		/// Marks all progress complete and saves it through UserManager. currentStep is not
		/// recomputed, so the step computed earlier in this Init stays as it was.
		/// </summary>
		private void ForceCompleteAll()
		{
			for(int i = 0; i < UserManager.Instance.NumNonProceduralChapters; i++)
			{
				var chapter = UserManager.Instance.GetChapterAtIndex(i);
				chapter.IsLocked = false;
				chapter.IsComplete = true;
				for(int j = 0; j < chapter.missions.Length; j++)
				{
					chapter.missions[j].IsLocked = false;
					chapter.missions[j].IsCompleted = true;
				}
			}
			UserManager.Instance.SaveAllMissionsData();
		}

		/// <summary>
		/// A first session is detected by whether the key exists, not by its value. The first
		/// launch writes the key, so later launches find it and the launch event is sent only on
		/// the launch that created it.
		/// </summary>
		private void InitFtueAnalytics()
		{
			isFirstSession = true;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_SESSION_SAVE_ID))
			{
				isFirstSession = false;
			}
			else
			{
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_SESSION_SAVE_ID, false);
				Framework.Core.Preference.Save();
			}
			if(isFirstSession)
			{
				Swrve.Instance.SendEvent("ftue_1_8_A.app_launched", null);
			}

			isFirstCostumeEquipped = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_COSTUME_EQUIPPED_SAVE_ID))
			{
				isFirstCostumeEquipped = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FIRST_COSTUME_EQUIPPED_SAVE_ID);
			}

			isFirstAbilityEquipped = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_ABILITY_EQUIPPED_SAVE_ID))
			{
				isFirstAbilityEquipped = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FIRST_ABILITY_EQUIPPED_SAVE_ID);
			}

			isFirstTryoutEquipped = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_TRYOUT_EQUIPPED_SAVE_ID))
			{
				isFirstTryoutEquipped = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FIRST_TRYOUT_EQUIPPED_SAVE_ID);
			}

			// Unlike the other flags, this one defaults to true when its key is missing.
			isFirstStoreSession = true;
			if(Framework.Core.Preference.ActiveProfile.HasKey(FIRST_STORE_SESSION_SAVE_ID))
			{
				isFirstStoreSession = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FIRST_STORE_SESSION_SAVE_ID);
			}

			// Seeded once per profile: true only if no tutorial mission was complete at first
			// Init. With skipTuto set, CurrentStep is already STEP_V2_DONE here, so a new profile
			// saves false.
			if(!Framework.Core.Preference.ActiveProfile.HasKey(FIRST_TEAM_SELECTION_SAVE_ID))
			{
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_TEAM_SELECTION_SAVE_ID, (CurrentStep == EFtueStep.STEP_V2_1));
				Framework.Core.Preference.Save();
			}
			isFirstTeamSelection = Framework.Core.Preference.ActiveProfile.GetValue<bool>(FIRST_TEAM_SELECTION_SAVE_ID);
		}

		/// <summary>
		/// Advances one step and does nothing once the step reaches STEP_V2_DONE. The unlock is
		/// checked before the increment, so it happens when leaving STEP_V2_2. It requires chapters
		/// at indices 1 and 2.
		/// </summary>
		public void StepCompleted()
		{
			if(currentStep == EFtueStep.STEP_V2_2)
			{//Unlock CQ1, CQ2, M11 and M21 on completion of M12
				UserManager.Instance.GetChapterAtIndex(1).IsLocked = false;
				UserManager.Instance.GetChapterAtIndex(1).missions[0].IsLocked = false;
				UserManager.Instance.GetChapterAtIndex(2).IsLocked = false;
				UserManager.Instance.GetChapterAtIndex(2).missions[0].IsLocked = false;
				UserManager.Instance.SaveAllMissionsData();
			}
			if(currentStep != EFtueStep.STEP_V2_DONE)
			{
				currentStep++;

				if(CurrentStep == EFtueStep.STEP_V2_DONE && OnTutorialCompleted != null)
				{
					OnTutorialCompleted();
				}
			}
		}

		/// <summary>
		/// Chooses the unlocked costume with the highest RequiredEmblems, and the first one wins a
		/// tie. Example: a hero with unlocked costumes needing 0 and 50 emblems has a count of 2
		/// and a best index of 1, so index 1 is saved. A single unlocked costume with 30 emblems
		/// gives a count of 1, and the method returns and keeps listening.
		/// </summary>
		private void OnCostumeUnlocked(object sender, Hero hero)
		{
			if(heroRequiredForCostumeTuto != null) return;

			int bestCostumeEmblems = 0;
			int bestCostumeID = -1;
			int unlockedCostumes = 0;
			for(int i = 0; i < hero.Costumes.Count; i++)
			{
				if(!hero.Costumes[i].IsLocked)
				{
					unlockedCostumes++;
					if(hero.Costumes[i].RequiredEmblems > bestCostumeEmblems)
					{
						bestCostumeEmblems = hero.Costumes[i].RequiredEmblems;
						bestCostumeID = i;
					}
				}
			}
			if(unlockedCostumes < 2 && bestCostumeID != -1)
			{
				return;
			}

			heroRequiredForCostumeTuto = hero;
			costumeIdRequiredForCostumeTuto = bestCostumeID;

			Framework.Core.Preference.ActiveProfile.SetValue(FIRST_COSTUME_HERO_NAME_SAVE_ID, heroRequiredForCostumeTuto.heroName);
			Framework.Core.Preference.ActiveProfile.SetValue(FIRST_COSTUME_ID_SAVE_ID, costumeIdRequiredForCostumeTuto);
			Framework.Core.Preference.Save();

			UserManager.Instance.OnCostumeUnlocked -= OnCostumeUnlocked;
		}

		/// <summary>
		/// A missing key counts as false, so setting false on a missing key writes nothing. Saving
		/// happens only when the value changes.
		/// </summary>
		private void UpdateTutorialStatus(string saveId, bool value)
		{
			bool currentValue = false;
			if(Framework.Core.Preference.ActiveProfile.HasKey(saveId))
			{
				currentValue = Framework.Core.Preference.ActiveProfile.GetValue<bool>(saveId);
			}
			if(currentValue != value)
			{
				Framework.Core.Preference.ActiveProfile.SetValue(saveId, value);
				Framework.Core.Preference.Save();
			}
		}

		/// <summary>
		/// Calling this counts as selecting the booster. It returns true when that booster's
		/// counter has reached the threshold, then resets the counter to 0 and saves it. Example:
		/// with a threshold of 15 and a counter of 15 it returns true, and 15 more MissionStarted
		/// calls are needed before it returns true again. Types not listed return false and change
		/// nothing.
		/// </summary>
		public bool IsShowBoosterInfoOnSelection(BoostersType boosterType)
		{
			bool showInfo = false;
			switch(boosterType)
			{
				case BoostersType.LEAGUE_FURY:
					if(boosterFuryUnusedCount >= boosterUnusedCountForInfo) showInfo = true;
					boosterFuryUnusedCount = 0;
					Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_FURY_UNUSED_COUNT_SAVE_ID, boosterFuryUnusedCount);
					Framework.Core.Preference.Save();
					break;
				case BoostersType.DOUBLE_JUMP:
					if(boosterJumpUnusedCount >= boosterUnusedCountForInfo) showInfo = true;
					boosterJumpUnusedCount = 0;
					Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_JUMP_UNUSED_COUNT_SAVE_ID, boosterJumpUnusedCount);
					Framework.Core.Preference.Save();
					break;
				case BoostersType.SHIELD:
					if(boosterShieldUnusedCount >= boosterUnusedCountForInfo) showInfo = true;
					boosterShieldUnusedCount = 0;
					Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_SHIELD_UNUSED_COUNT_SAVE_ID, boosterShieldUnusedCount);
					Framework.Core.Preference.Save();
					break;
				default:
					break;
			}
			return showInfo;
		}

		#endregion

		#region Update
		/// <summary>
		/// Raises all three counters together, whichever booster was used. It also clears the
		/// per-mission usage flags, which are never saved.
		/// </summary>
		public void MissionStarted()
		{
			boosterFuryUnusedCount ++;
			boosterJumpUnusedCount ++;
			boosterShieldUnusedCount ++;

			Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_FURY_UNUSED_COUNT_SAVE_ID, boosterFuryUnusedCount);
			Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_JUMP_UNUSED_COUNT_SAVE_ID, boosterJumpUnusedCount);
			Framework.Core.Preference.ActiveProfile.SetValue(BOOSTER_SHIELD_UNUSED_COUNT_SAVE_ID, boosterShieldUnusedCount);
			Framework.Core.Preference.Save();

			isFuryUsedInMission = false;
			isSwapUsedInMission = false;
		}

		public EFtueStep CurrentStep
		{
			get
			{
				return currentStep;
			}
		}

		/// <summary>
		/// This setter and the three below save through UpdateTutorialStatus, which skips the write
		/// when the stored value already matches.
		/// </summary>
		public bool IsEquipFuryTutoShowed
		{
			get
			{
				return isEquipFuryTutoShowed;
			}
			set
			{
				isEquipFuryTutoShowed = value;
				UpdateTutorialStatus(EQUIP_FURY_TUTO_SAVE_ID, isEquipFuryTutoShowed);
			}
		}
		
		public bool IsEquipAbilityTutoShowed
		{
			get
			{
				return isEquipAbilityTutoShowed;
			}
			set
			{
				isEquipAbilityTutoShowed = value;
				UpdateTutorialStatus(EQUIP_ABILITY_TUTO_SAVE_ID, isEquipAbilityTutoShowed);
			}
		}
		
		public bool IsHubTutoShowed
		{
			get
			{
				return isHubTutoShowed;
			}
			set
			{
				isHubTutoShowed = value;
				UpdateTutorialStatus(HUB_TUTO_SAVE_ID, isHubTutoShowed);
			}
		}
		
		public bool IsEquipCostumeTutoShowed
		{
			get
			{
				return isEquipCostumeTutoShowed;
			}
			set
			{
				isEquipCostumeTutoShowed = value;
				UpdateTutorialStatus(EQUIP_COSTUME_TUTO_SAVE_ID, isEquipCostumeTutoShowed);
			}
		}

		/// <summary>
		/// True once the player's level reaches the required level of the configured ability, as
		/// long as the tutorial has not been shown.
		/// </summary>
		public bool IsAbilityTutoReady()
		{
			int abilityReaquiredLevel = heroRequiredForAbilityTuto.Abilitys[abilityIdRequiredForAbilityTuto].RequiredLevel;
			return !IsEquipAbilityTutoShowed
				&& UserManager.Instance.CurrentLevel >= abilityReaquiredLevel;
		}

		public Hero HeroRequiredForAbilityTuto
		{
			get
			{
				return heroRequiredForAbilityTuto;
			}
		}
		
		public int AbilityIdRequiredForAbilityTuto
		{
			get
			{
				return abilityIdRequiredForAbilityTuto;
			}
		}

		/// <summary>
		/// Ready as soon as OnCostumeUnlocked or the profile has supplied a target hero.
		/// </summary>
		public bool IsCostumeTutoReady()
		{
			return !IsEquipCostumeTutoShowed
				&& heroRequiredForCostumeTuto != null;
		}

		public Hero HeroRequiredForCostumeTuto
		{
			get
			{
				return heroRequiredForCostumeTuto;
			}
		}
		
		public int CostumeIdRequiredForCostumeTuto
		{
			get
			{
				return costumeIdRequiredForCostumeTuto;
			}
		}

		public bool IsTryoutReady
		{
			get
			{
				return !IsTryoutLocked
					&& UserManager.Instance.TryoutInitialized;
			}
		}

		/// <summary>
		/// Stays locked until the Common run tutorial is complete. On a profile that has no saved
		/// Common flag, that value comes from chapter 0, mission 0.
		/// </summary>
		public bool IsTryoutLocked
		{
			get
			{
				return !GetRunTutoCompleted(ERunTutoType.Common);
			}
		}
		
		/// <summary>
		/// Needs three completed missions in total, counted by UserManager.
		/// </summary>
		public bool IsHubTutoReady
		{
			get
			{
				return !IsHubTutoShowed
					&& UserManager.Instance.GetTotalMissionCompleted() >= 3;
			}
		}

		public bool IsFirstSession
		{
			get
			{
				return isFirstSession;
			}
			// Unlike the other first-time flags, this setter does not save to the profile.
			set
			{
				isFirstSession = value;
			}
		}

		private bool isSwapUsedInMission;
		public bool IsSwapUsedInMission
		{
			get
			{
				return isSwapUsedInMission;
			}
			set
			{
				isSwapUsedInMission = value;
			}
		}

		private bool isFuryUsedInMission;
		public bool IsFuryUsedInMission
		{
			get
			{
				return isFuryUsedInMission;
			}
			set
			{
				isFuryUsedInMission = value;
			}
		}

		private bool isFirstSession;

		private bool isFirstCostumeEquipped;
		/// <summary>
		/// This setter and those below save to the profile immediately on every assignment, even
		/// when the value is unchanged.
		/// </summary>
		public bool IsFirstCostumeEquipped
		{
			get
			{
				return isFirstCostumeEquipped;
			}
			set
			{
				isFirstCostumeEquipped = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_COSTUME_EQUIPPED_SAVE_ID, isFirstCostumeEquipped);
				Framework.Core.Preference.Save();
			}
		}

		private bool isFirstAbilityEquipped;
		public bool IsFirstAbilityEquipped
		{
			get
			{
				return isFirstAbilityEquipped;
			}
			set
			{
				isFirstAbilityEquipped = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_ABILITY_EQUIPPED_SAVE_ID, isFirstAbilityEquipped);
				Framework.Core.Preference.Save();
			}
		}

		private bool isFirstTryoutEquipped;
		public bool IsFirstTryoutEquipped
		{
			get
			{
				return isFirstTryoutEquipped;
			}
			set
			{
				isFirstTryoutEquipped = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_TRYOUT_EQUIPPED_SAVE_ID, isFirstTryoutEquipped);
				Framework.Core.Preference.Save();
			}
		}

		private bool isFirstStoreSession;
		public bool IsFirstStoreSession
		{
			get
			{
				return isFirstStoreSession;
			}
			set
			{
				isFirstStoreSession = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_STORE_SESSION_SAVE_ID, isFirstStoreSession);
				Framework.Core.Preference.Save();
			}
		}

		/// <summary>
		/// Loaded from the profile at the end of InitFtueAnalytics, which replaces any value set
		/// earlier in Init.
		/// </summary>
		private bool isFirstTeamSelection;
		public bool IsFirstTeamSelection
		{
			get
			{
				return isFirstTeamSelection;
			}
			set
			{
				isFirstTeamSelection = value;
				Framework.Core.Preference.ActiveProfile.SetValue(FIRST_TEAM_SELECTION_SAVE_ID, isFirstTeamSelection);
				Framework.Core.Preference.Save();
			}
		}
		#endregion

		#region RUN TUTORIALS
		/// <summary>
		/// Prefix for the saved keys. The enum value's name is appended, so Common is stored under
		/// "hasCompletedRunTutoCommon".
		/// </summary>
		private const string RUN_TUTORIAL_SAVE_ID = "hasCompletedRunTuto";

		/// <summary>
		/// Indexed by (int)ERunTutoType. It is null until InitRunTutorial runs, so
		/// GetRunTutoCompleted fails before Init.
		/// </summary>
		private List<bool> hasCompletedRunTuto;

		/// <summary>
		/// Fills the slots for the values 0 through 4 cast to ERunTutoType. Each slot is added
		/// before SetRunTutoCompleted writes to that index. A missing key is derived from the
		/// linked mission's completion and then saved, so the derivation happens once per type. A
		/// cast value equal to None stays false.
		/// </summary>
		private void InitRunTutorial()
		{
			hasCompletedRunTuto = new List<bool>();
			int count = 5;
			ERunTutoType type;
			for (int i = 0; i < count; i++)
			{
				hasCompletedRunTuto.Add(false);

				type = (ERunTutoType)i;
				if (Framework.Core.Preference.ActiveProfile.HasKey(RUN_TUTORIAL_SAVE_ID + type))
				{
					SetRunTutoCompleted(type, Framework.Core.Preference.ActiveProfile.GetValue<bool>(RUN_TUTORIAL_SAVE_ID + type));
				}
				else
				{
					SetRunTutoCompleted(type, ConvertRunTuto(type));
				}
			}
		}

		/// <summary>
		/// Types with no linked mission convert to false.
		/// </summary>
		private bool ConvertRunTuto(ERunTutoType type)
		{
			bool value = false;
			MissionProgressionData mission = GetMissionLinkedToRunTuto(type);
			if (mission != null)
			{
				value = mission.IsCompleted;
			}

			return value;
		}

		public bool GetRunTutoCompleted(ERunTutoType type)
		{
			return hasCompletedRunTuto[(int)type];
		}

		/// <summary>
		/// Mission types that have no run tutorial map to None and are ignored.
		/// </summary>
		public void SetRunTutoCompleted(Mission.MissionType missionType, bool value = true)
		{
			ERunTutoType type = GetRunTutoTypeFromMissionType(missionType);
			SetRunTutoCompleted(type, value);
		}

		public void SetRunTutoCompleted(ERunTutoType type, bool value = true)
		{
			if (type == ERunTutoType.None)
			{
				return;
			}

			hasCompletedRunTuto[(int)type] = value;
			Framework.Core.Preference.ActiveProfile.SetValue(RUN_TUTORIAL_SAVE_ID + type, value);
			Framework.Core.Preference.Save();
		}

		public MissionProgressionData GetMissionLinkedToRunTuto(Mission.MissionType missionType)
		{
			ERunTutoType type = GetRunTutoTypeFromMissionType(missionType);
			return GetMissionLinkedToRunTuto(type);
		}

		/// <summary>
		/// Uses fixed positions: Common is chapter 0 mission 0, Hoops is chapter 1 mission 2,
		/// Defuse is chapter 2 mission 1, Target is chapter 2 mission 0. Any other type returns
		/// null.
		/// </summary>
		public MissionProgressionData GetMissionLinkedToRunTuto(ERunTutoType type)
		{
			switch (type)
			{
				case ERunTutoType.Common:
					return UserManager.Instance.GetChapterAtIndex(0).missions[0];
				case ERunTutoType.Hoops:
					return UserManager.Instance.GetChapterAtIndex(1).missions[2];
				case ERunTutoType.Defuse:
					return UserManager.Instance.GetChapterAtIndex(2).missions[1];
				case ERunTutoType.Target:
					return UserManager.Instance.GetChapterAtIndex(2).missions[0];
				default:
					return null;
			}
		}

		private ERunTutoType GetRunTutoTypeFromMissionType(Mission.MissionType missionType)
		{
			switch (missionType)
			{
				case Mission.MissionType.Hoop:
					return ERunTutoType.Hoops;
				case Mission.MissionType.Defuse:
					return ERunTutoType.Defuse;
				case Mission.MissionType.Target:
					return ERunTutoType.Target;
				default:
					return ERunTutoType.None;
			}
		}
		#endregion
	}
}
