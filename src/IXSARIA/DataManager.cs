/*
 * Serves as the lookup point for playable heroes, their costumes and abilities, and the default
 * skills. Lookups by guid, name or skill scan the hero list and return null when nothing matches.
 * GetAvailableUnlockables builds the pools of still-locked items that the random picker and
 * GetUnlockableById draw from. The costume helpers decide whether any hero still has costumes to
 * obtain and pick a hero to give one from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Cheat;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.Serialization;

namespace IXSARIA
{
	[Serializable]
	public class DataManager : Manager<DataManager>
	{
		/// <summary>
		/// FormerlySerializedAs lets data saved under allHeroes load into this field.
		/// </summary>
		[FormerlySerializedAs("allHeroes")] 
		[SerializeField] 
		private List<Hero> playableHeroes;
		[SerializeField] 
		private List<Skill> defaultAbilities;

		public SuperHeroEvent superHeroEvent;

		public List<Skill> DefaultAbilities
		{
			get { return defaultAbilities; }
		}
		
		/// <summary>
		/// Besides returning heroes with LockedCostumes above 0, the getter updates the static
		/// costumesAvailableForUnlock flag, so the flag only changes when this property is read.
		/// </summary>
		public List<Hero> HeroesWithCostumesToUnlock
		{
			get
			{
				List<Hero> costumesToUnlock = new List<Hero>();
				for (int i = 0; i < PlayableHeroes.Count; i++)
				{
					var hero = PlayableHeroes[i];
					if (hero.LockedCostumes > 0)
					{
						costumesToUnlock.Add(hero);
					}
				}
				if (costumesToUnlock.Count <= 0)
				{
					costumesAvailableForUnlock = false;
				}
				else
				{
					costumesAvailableForUnlock = true;
				}

				return costumesToUnlock;
			}
		}

		/// <summary>
		/// Static and starts true; it stays true until HeroesWithCostumesToUnlock is read while no
		/// hero has locked costumes.
		/// </summary>
		public static bool costumesAvailableForUnlock = true;

		public List<Hero> PlayableHeroes
		{
			get { return playableHeroes; }
		}

		/// <summary>
		/// Bound to the U key; only items that are locked and not yet temporarily unlocked are
		/// passed to UserManager, whether or not the hero itself is locked.
		/// </summary>
		[Cheat("UnLockAll ability and costumes", KeyCode.U)]
		public static void UnLockAllCheat()
		{
			for (int i = 0; i < Manager<DataManager>.Instance.playableHeroes.Count; i++) {
				Hero hero = Manager<DataManager>.Instance.playableHeroes[i];
			    for (int j = 0; j < hero.Costumes.Count; j++) {
			        Costume costu = hero.Costumes[j];

			        if (costu.IsLocked && !costu.isTemporarlyUnlocked) {
						Manager<UserManager>.Instance.addTemporarlyUnlocked(costu);
			        }
			    }

			    for (int k = 0; k < hero.Abilitys.Count; k++) {
			        Ability ability = hero.Abilitys[k];

			        if (ability.IsLocked && !ability.isTemporarlyUnlocked) {
						Manager<UserManager>.Instance.addTemporarlyUnlocked(ability);
			        }
			    }
			}
		}
		
		public Hero[] BuildTeam(List<SerializableGuid> guids)
		{
			// The team always has three slots; slots past the number of guids, or for a guid with
			// no matching hero, stay null.
			var team = new Hero[3];
			for (int i = 0; i < guids.Count; i++)
			{
				team[i] = GetHeroByGuid(guids[i]);
			}
            return team;
        }

		public Hero FindHeroWithSkill(Skill skill)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				var h = PlayableHeroes[i];
				for (int j = 0; j < h.Abilitys.Count; j++)
				{
					if (h.Abilitys[j].Id.Equals(skill.Id))
					{
						return h;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Candidates come from GetAvailableUnlockables; an ability is chosen whenever the costume
		/// roll fails and abilities exist, a costume when no ability is left.
		/// </summary>
		public iUnlockable GetARandomLockediUnlockable()
		{
			List<iUnlockable> iUnlockableCostumes;
			List<iUnlockable> iUnlockableAbilities;
			GetAvailableUnlockables(out iUnlockableCostumes, out iUnlockableAbilities);
			var hasCostumes = iUnlockableCostumes.Count > 0;
			var hasAbilities = iUnlockableAbilities.Count > 0;
			//60% of ability unlock and 40% for costume unlock
			var getCostume = hasCostumes && (UnityEngine.Random.Range(0.0f, 1.0f) > 0.6f || !hasAbilities);
            if (getCostume)
			{
				// Random.Range with int bounds excludes the maximum, so the index runs from 0 to
				// Count - 1.
				var randomInt = Mathf.RoundToInt(UnityEngine.Random.Range(0, iUnlockableCostumes.Count));
				return iUnlockableCostumes[randomInt];
            }
			if (hasAbilities)
			{
				var randomInt = Mathf.RoundToInt(UnityEngine.Random.Range(0, iUnlockableAbilities.Count));
				return iUnlockableAbilities[randomInt];
            }
			return null;
		}

		public Hero GetHeroByGuid(SerializableGuid guid)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				Hero hero = PlayableHeroes[i];
                if (hero.Id.Equals(guid))
				{
                    return hero;
                }
            }
            return null;
        }

		public Hero GetHeroByName(string heroName)
		{
			for (int i = 0; i < PlayableHeroes.Count; i++)
			{
				Hero hero = PlayableHeroes[i];
				if (hero.heroName == heroName)
				{
					return hero;
				}
			}
			return null;
		}

		public iUnlockable GetUnlockableById(SerializableGuid guid)
		{
			// Only items in the unlockable pools are searched, so an unlocked, temporarily
			// unlocked or event costume, or an ability of a locked hero, returns null.
			List<iUnlockable> cos, abi;
			GetAvailableUnlockables(out cos, out abi);
			var all = abi;
			all.AddRange(cos);
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].Id.Equals(guid))
				{
					return all[i];
				}
			}
			return null;
		}

		private void GetAvailableUnlockables(out List<iUnlockable> iUnlockableCostumes,
								             out List<iUnlockable> iUnlockableAbilities)
		{
			iUnlockableCostumes = new List<iUnlockable>();
			iUnlockableAbilities = new List<iUnlockable>();
			for (int heroIndex = 0; heroIndex < playableHeroes.Count; heroIndex++)
			{
				Hero hero = playableHeroes[heroIndex];
				for (int costumeIndex = 0; costumeIndex < hero.Costumes.Count; costumeIndex++)
				{
					Costume costume = hero.Costumes[costumeIndex];
					// Costumes are gathered even for locked heroes, but the continue below keeps
					// abilities of locked heroes out of the pool.
					if (costume.IsLocked && !costume.isTemporarlyUnlocked && !costume.isSuperHeroEventCostume)
					{
						iUnlockableCostumes.Add(costume);
					}
				}
				if (hero.IsLocked)
				{
					continue;
				}
				for (int abilityIndex = 0; abilityIndex < hero.Abilitys.Count; abilityIndex++)
				{
					Ability ability = hero.Abilitys[abilityIndex];
					if (ability.IsLocked && !ability.isTemporarlyUnlocked)
					{
						iUnlockableAbilities.Add(ability);
					}
				}
			}
		}
		
		/// <summary>
		/// Unlike GetUnlockableById, this searches every non-event costume, locked or not.
		/// </summary>
		public iUnlockable GetAllCostumeById(SerializableGuid guid)
		{
			List<iUnlockable> allCostume;
			GetAllAvailableCostume(out allCostume);
			for (int i = 0; i < allCostume.Count; i++)
			{
				if (allCostume[i].Id.Equals(guid))
				{
					return allCostume[i];
				}
			}
			return null;
		}
		
		private void GetAllAvailableCostume(out List<iUnlockable> iUnlockableCostumes)
		{
			iUnlockableCostumes = new List<iUnlockable>();
			for (int heroIndex = 0; heroIndex < playableHeroes.Count; heroIndex++)
			{
				Hero hero = playableHeroes[heroIndex];
				for (int costumeIndex = 0; costumeIndex < hero.Costumes.Count; costumeIndex++)
				{
					Costume costume = hero.Costumes[costumeIndex];
					if(costume.isSuperHeroEventCostume)
					{
						continue;
					}
					iUnlockableCostumes.Add(costume);
				}
			}
		}
		
		public Costume GetRandomAvailableUnlockableFirstCostumeHeros()
		{
			var hero = GetRandomAvailableUnlockableHeros();
			Costume randomCostume = null;
			// Returns the chosen hero's first locked costume; if none is locked, the loop leaves
			// the last costume.
			for (int i = 0; i < hero.Costumes.Count; i++) {
				randomCostume = hero.Costumes[i];
				if (randomCostume.IsLocked) {
					break;
				}
			}
			return randomCostume;
		}
		
		public bool IsHerosGetAllCostume(Hero hero)
		{
			// Reads Costumes[0], so each hero needs at least one costume. True only when the first
			// costume is owned and not an event costume and no later non-event costume is still
			// locked.
			var costume = hero.Costumes[0];
			if (!costume.IsLocked && !costume.isSuperHeroEventCostume) {
				bool lockedCostumeNotSuper = false;
				for (int i = 1; i < hero.Costumes.Count; i++) {
					if (hero.Costumes[i].IsLocked && !hero.Costumes[i].isSuperHeroEventCostume) {
						lockedCostumeNotSuper = true;
						break;
					}
				}
				if (!lockedCostumeNotSuper) {
					return true;
				}
			}
			return false;
		}
		
		public bool IsAvailableUnlockableHeros()
		{
			for (int heroIndex = 0; heroIndex < playableHeroes.Count; heroIndex++)
			{
				Hero hero = playableHeroes[heroIndex];
				var costume = hero.Costumes[0];
				// Heroes whose first costume is an event costume are skipped; any other hero with
				// a locked first costume or a missing non-event costume makes the answer true.
				if (costume.isSuperHeroEventCostume) {
					continue;
				} else if (costume.IsLocked) {
					return true;
				} else if (!IsHerosGetAllCostume(hero)) {
					return true;
				}
			}
			return false;
		}

		private Hero GetRandomAvailableUnlockableHeros()
		{
			//choose flash
			for (int heroIndex = 0; heroIndex < playableHeroes.Count; heroIndex++) {
				Hero hero = playableHeroes[heroIndex];
				if(hero.Id.Value == heroFlashId) {
					if (hero.Costumes[0].IsLocked) {
						return hero;
					}
					break;
				}
			}
			List<Hero> nonUnlockedHeros = new List<Hero>();
			List<Hero> unlockedHeros = new List<Hero>();
			for (int heroIndex = 0; heroIndex < playableHeroes.Count; heroIndex++)
			{
				Hero hero = playableHeroes[heroIndex];
				var costume = hero.Costumes[0];
				if(costume.isSuperHeroEventCostume) {
					continue;
				}
				else if (costume.IsLocked) {
					// unlockedHeros collects heroes whose first costume is locked and takes
					// priority; nonUnlockedHeros, heroes with later costumes left, is used only
					// when it is empty.
					unlockedHeros.Add(hero);
				}
				else if (!IsHerosGetAllCostume(hero)){
					nonUnlockedHeros.Add(hero);
				}
			}
			if (unlockedHeros.Count > 0) {
				return unlockedHeros[UnityEngine.Random.Range(0, unlockedHeros.Count)];
			}
			if (nonUnlockedHeros.Count > 0) {
				return nonUnlockedHeros[UnityEngine.Random.Range(0, nonUnlockedHeros.Count)];
			}
			return null;
		}

		private string heroFlashId = "ecc3e4e2-edcf-439a-a1ee-b4b9872a0d7b";
	}

}
