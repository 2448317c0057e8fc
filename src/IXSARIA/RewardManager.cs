/*
 * Hands out rewards and shows them: level-up rewards open a LevelUpScreen, while mission rewards
 * and pending blind bags open a BlindBag view, and OnRewardGiven fires when the watched view
 * closes. Each display coroutine first waits until no BlindBag view is open, so rewards queue
 * instead of overlapping. Level-up blind bags are drawn at random from a group, preferring those
 * whose list index is not yet in the redeemed list kept in the active preference profile. Ability
 * rewards come from lists rebuilt from the heroes' lock state, including whenever a costume is
 * unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework.Core;
using GridBasedRunner;
using Framework;
using Framework.UI;

namespace IXSARIA
{
	[Serializable]
	public class RewardManager : Manager<RewardManager>
	{
		[Serializable]
		public class BoostersDictionary : UDictionary<BoostersType, UnityEngine.GameObject> {}

		[Serializable]
		public class EmblemsDictionary : UDictionary<string, UnityEngine.GameObject> { }

		[Serializable]
		public class ChallengeRewardDictionary : UDictionary<LevelBlindBagGroup, float> { }

		/// <summary>
		/// Profile key holding the indexes into blindBagsList that are already redeemed.
		/// </summary>
		private const string REDEEMED_LEVEL_UPS_KEY = "LevelUpsRedeemed";

		public GenericEventHandler OnRewardGiven;
		public GenericEventHandler OnRewardLoopComplete;

		public List<Reward> rewardList;
		public List<BlindBagReward> blindBagsList;
		public BoostersDictionary boosterPrefabs = new BoostersDictionary();
		public ChallengeRewardDictionary challengeRewardSystem = new ChallengeRewardDictionary();

		System.Type screenForRewardEnd;

		List<int> redeemedLevelUps = new List<int>();
		List<Skill> primaryAbilitiesToUnlock = new List<Skill>();
		List<Skill> secondaryAbilitiesToUnlock = new List<Skill>();

		/// <summary>
		/// Restores the redeemed indexes from the profile; a stored null falls back to an empty
		/// list, so the field is never null.
		/// </summary>
		public void Start()
		{
			Manager<UserManager>.Instance.OnCostumeUnlocked += UnlockHeroAbilities;

			if (Framework.Core.Preference.ActiveProfile.HasKey(REDEEMED_LEVEL_UPS_KEY))
			{
				redeemedLevelUps = Framework.Core.Preference.ActiveProfile.GetValue<List<int>>(REDEEMED_LEVEL_UPS_KEY);
				if(redeemedLevelUps == null)
				{
					redeemedLevelUps = new List<int>();
				}
			}
		}
		
		/// <summary>
		/// Each hero adds at most one entry: its first locked ability from index 1 on, so the
		/// ability at index 0 is never considered; e.g. a hero whose abilities 1 and 2 are locked
		/// adds only ability 1.
		/// </summary>
		public void BuildAbilitiesToUnlockList()
		{
			primaryAbilitiesToUnlock.Clear();
			secondaryAbilitiesToUnlock.Clear();

			// Liste les capacités non débloquées et les classes en deux listes distinctes :
			// - la première liste pour les capacités principales (debloquées si le héros est déjà dispo)
			// - la seconde pour les capacités secondaires (debloquées si le héros est verouillé)
			for(int i=0; i<Manager<DataManager>.Instance.PlayableHeroes.Count; i++)
			{
				if(!Manager<DataManager>.Instance.PlayableHeroes[i].IsLocked)
				{
					for(int j=1; j<Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys.Count; j++)
					{
						if(Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys[j].IsLocked)
						{
							primaryAbilitiesToUnlock.Add((Skill) Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys[j]);
							break;
						}
					}
				}
				else
				{
					for(int j=1; j<Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys.Count; j++)
					{
						if(Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys[j].IsLocked)
						{
							secondaryAbilitiesToUnlock.Add((Skill) Manager<DataManager>.Instance.PlayableHeroes[i].Abilitys[j]);
							break;
						}
					}
				}
			}
			UnityEngine.Debug.Log("BuildAbilitiesToUnlockList : "+ primaryAbilitiesToUnlock.Count +" et "+ secondaryAbilitiesToUnlock.Count);
		}

		/// <summary>
		/// Rebuilds both lists on every call and returns null when neither has an entry.
		/// </summary>
		public Skill GetRandomAbility()
		{
			BuildAbilitiesToUnlockList();

			Skill randomSkill = null;
			// Si il y a une suite à débloquer => en donner la priorité
			if(primaryAbilitiesToUnlock.Count > 0)
			{
				randomSkill = primaryAbilitiesToUnlock[UnityEngine.Random.Range(0, primaryAbilitiesToUnlock.Count)];
			}
			// Sinon, si il reste qqchose à débloquer => en donner la suite
			else if(secondaryAbilitiesToUnlock.Count > 0)
			{
				randomSkill = secondaryAbilitiesToUnlock[UnityEngine.Random.Range(0, secondaryAbilitiesToUnlock.Count)];
			}
			return randomSkill;
		}
		public void UnlockHeroAbilities(object sender, Hero hero)
		{
			BuildAbilitiesToUnlockList();
		}

		Reward GetRewardById(string id)
		{
            for (int i = 0; i < rewardList.Count; i++)
			{
                if (rewardList[i].Id.ToString() == id)
				{
                    return rewardList[i];
				}
			}

            return null;
		}

		/// <summary>
		/// Group thresholds on a 0 to 1 roll: up to 0.35 gives GROUP_I (35%), up to 0.65 GROUP_J
		/// (30%), up to 0.85 GROUP_K (20%), the rest GROUP_L (15%). The draw passes redeem false,
		/// so challenge bags are not marked redeemed.
		/// </summary>
		public BlindBagReward GetBlindBagForChallenge()
		{
			LevelBlindBagGroup group = LevelBlindBagGroup.NONE;

			float random = UnityEngine.Random.value;
			if (random <= .35)
			{
				group = LevelBlindBagGroup.GROUP_I;
			}
			else if (random <= .65)
			{
				group = LevelBlindBagGroup.GROUP_J;
			}
			else if (random <= .85)
			{
				group = LevelBlindBagGroup.GROUP_K;
			}
			else
			{
				group = LevelBlindBagGroup.GROUP_L;
			}

			return GetBlindBagFromGroup(group, false);
		}

		/// <summary>
		/// An unknown id, or a reward of neither type, gives nothing and raises no event.
		/// </summary>
		public void GiveReward(string rewardId)
		{
			Reward reward = GetRewardById(rewardId);

			if(reward is LevelReward)
			{
                GiveLevelUpReward(reward as LevelReward);
			}
			else if (reward is MissionReward)
			{
				// Blind bag, donner le(s) blind bag(s)
				GiveMissionReward(reward as MissionReward);
			}
		}

		public void GiveMissionReward(MissionReward reward)
		{
			// GiveBlindBags only starts a coroutine, which runs at once up to its first yield; if
			// a BlindBag view is open, RewardGiven and this save run before the bags are added.
			GiveBlindBags(reward.BlindBags);
            reward.RewardGiven();

            Framework.Core.Preference.Save();
		}

		#region Cadeaux aux user


		// GIVER BLINDBAGS
		void OnClosedBlindBagsView(IView screen, IViewInfo viewInfo)
		{
			// Ignores other views and unsubscribes after the first BlindBag close, so
			// OnRewardGiven fires once per subscription.
			if (screen.GetType() == typeof(BlindBag))
			{
				UIManager.OnClosedView -= OnClosedBlindBagsView;

				if (OnRewardGiven != null)
					OnRewardGiven();
			}
		}

		// GIVER LEVEL UPS
        public void GiveLevelUpReward(LevelReward reward)
		{
			StartCoroutine(GiveLevelUpRewardRoutine(reward));
		}

		IEnumerator GiveLevelUpRewardRoutine(LevelReward reward)
		{
			// We cannot show a new screen while another one is opening with a timer
			while(UIManager.GetInstance<BlindBag>() != null)
			{
				yield return null;
			}

			UnityEngine.Debug.Log("GIVE LEVEL UP REWARD : "+ reward.Id);

			// On ecoute pour savoir quand l'écran de level up est fermé
			if(reward.BlindBags == null || reward.BlindBags.Count < 1)
			{
				UIManager.OnClosedView += OnClosedLevelUpView;
			}

			LevelUpViewInfo viewInfo = new LevelUpViewInfo(reward);
			UIManager.ShowView<LevelUpScreen>(ViewLayers.Prompt, viewInfo);
		}

        void OnClosedLevelUpView(IView screen, IViewInfo viewInfo)
        {
            if (screen.GetType() == typeof(LevelUpScreen))
            {
                UIManager.OnClosedView -= OnClosedLevelUpView;

                if (OnRewardGiven != null)
                    OnRewardGiven();
            }
        }

        // Reward Utils
        public BlindBagReward GetBlindBagFromGroup(LevelBlindBagGroup group, bool redeem = true)
		{
			Dictionary<int, BlindBagReward> blindBags = new Dictionary<int, BlindBagReward>();

			for (int i = 0; i < blindBagsList.Count; i++)
			{
				BlindBagReward reward = blindBagsList[i];
				if (reward.group == group && !IsRewardRedeemed(i))
				{
					blindBags.Add(i, reward);
				}
			}

			if(blindBags.Count == 0)
			{
				for (int i = 0; i < blindBagsList.Count; i++)
				{
					BlindBagReward reward = blindBagsList[i];
					if (reward.group == group)
					{
						blindBags.Add(i, reward);
					}
				}
			}

			if (blindBags.Count == 0)
			{
				UnityEngine.Debug.LogError("There's no available rewards for this group... This should never happen!");
				return null;
			}

			// Random.value can be exactly 1, giving index == Count; it is moved back to the last
			// entry, e.g. 1.0 × 3 = 3 becomes 2.
			int index = (int)(UnityEngine.Random.value * blindBags.Count);

			if(index == blindBags.Count)
			{
				index--;
			}

			// Only with redeem true is the drawn list index stored in the profile, so later draws
			// skip it until the group runs out of unredeemed entries.
			if (redeem)
				RedeemLevelUpReward(blindBags.Keys.ElementAt(index));

			return blindBags.Values.ElementAt(index);
		}

		void RedeemLevelUpReward(int id)
		{
			redeemedLevelUps.Add(id);
			Framework.Core.Preference.ActiveProfile.SetValue(REDEEMED_LEVEL_UPS_KEY, redeemedLevelUps);
		}

		bool IsRewardRedeemed(int index)
		{
			return redeemedLevelUps.Contains(index);
		}

		public UnityEngine.GameObject GetBoosterPrefab(BoostersType type)
		{
			UnityEngine.GameObject booster;

			// Leaves booster null for a type with no entry, so the method returns null.
			boosterPrefabs.TryGetValue(type, out booster);
			return booster;
		}

		public Hero GetRandomHero()
		{
            List<Hero> heroes = Manager<DataManager>.Instance.HeroesWithCostumesToUnlock;

            if (heroes.Count <= 0)
                return null;

            // Random.Range with int bounds excludes the upper bound, so every index is valid; an
            // empty list returns null above.
            int index = UnityEngine.Random.Range(0, heroes.Count);

            return heroes[index];
        }
        #endregion

        #region BlindBags

		BlindBagReward GetBlindBagById(string id)
		{
            for (int i = 0; i < blindBagsList.Count; i++)
			{
                if (blindBagsList[i].Id.ToString() == id)
				{
                    return blindBagsList[i];
				}
			}

            return null;
		}

		public void GivePendingBlindBags(List<string> blindBagsId)
		{
			StartCoroutine(GivePendingBlindBagsRoutine(blindBagsId));
		}

		/// <summary>
		/// Each id is resolved against blindBagsList and an unmatched id adds null, so the view
		/// opens whenever the id list is non-empty; only an empty list raises OnRewardGiven right
		/// away.
		/// </summary>
		IEnumerator GivePendingBlindBagsRoutine(List<string> blindBagsId)
		{
			// We cannot show a new screen while another one is opening with a timer
			while (UIManager.GetInstance<BlindBag>() != null)
			{
				yield return null;
			}

			List<BlindBagReward> blindBags = new List<BlindBagReward>();
			for (int i = 0; i < blindBagsId.Count; i++)
			{
				blindBags.Add(GetBlindBagById(blindBagsId[i]));
			}

			if (blindBags.Count > 0)
			{
				// On ecoute pour savoir quand la blindbag est fermée
				UIManager.OnClosedView += OnClosedBlindBagsView;


				BlindBagViewInfo viewInfo = new BlindBagViewInfo(blindBags);
				UIManager.ShowView<BlindBag>(ViewLayers.Prompt, viewInfo);
			}
			else
			{
				if (OnRewardGiven != null)
					OnRewardGiven();
			}
		}

		public void GiveBlindBags(List<BlindBagReward> blindBags)
		{
			StartCoroutine(GiveBlindBagsRoutine(blindBags));
		}

		/// <summary>
		/// The bags are added to the user's pending list and saved before the view opens; an empty
		/// list just raises OnRewardGiven.
		/// </summary>
		IEnumerator GiveBlindBagsRoutine(List<BlindBagReward> blindBags)
		{
			// We cannot show a new screen while another one is opening with a timer
			while(UIManager.GetInstance<BlindBag>() != null)
			{
				yield return null;
			}

			if (blindBags.Count > 0)
			{
				// The view gets its own list object holding the same entries, separate from the
				// one passed to AddPendingBlindBags.
				List<BlindBagReward> copy = new List<BlindBagReward>();
				copy.AddRange(blindBags);
                Manager<UserManager>.Instance.AddPendingBlindBags(blindBags);
				Framework.Core.Preference.Save();

				// On ecoute pour savoir quand la blindbag est fermée
				UIManager.OnClosedView += OnClosedBlindBagsView;

                BlindBagViewInfo viewInfo = new BlindBagViewInfo(copy);
				UIManager.ShowView<BlindBag>(ViewLayers.Prompt, viewInfo);
			}
			else
			{
				if (OnRewardGiven != null)
					OnRewardGiven();
			}
		}
        #endregion
        #region Fin de Mission


        /// <summary>
        /// The given type decides which closing view ends the reward loop; OnClosedView raises
        /// OnRewardLoopComplete on the first matching close and then unsubscribes.
        /// </summary>
        public void ListenForRewardEnd(System.Type endScreen)
        {
            screenForRewardEnd = endScreen;
            UIManager.OnClosedView += OnClosedView;
        }


        public Ability GetRandomUnlockableSkill()
        {
            return null;
        }

        void OnClosedView(IView screen, IViewInfo viewInfo)
        {
            if (screen.GetType() != screenForRewardEnd)
            {
                return;
            }

            if (OnRewardLoopComplete != null)
                OnRewardLoopComplete();

            UIManager.OnClosedView -= OnClosedView;
        }
        #endregion
    }
}
