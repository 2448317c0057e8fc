/*
 * A reward asset that, when awarded, gives bbAmount blind bags through RewardManager. For the
 * CrimeReward group every bag is the fixed bbReward; for any other group each bag is drawn from
 * that group. Nothing is given when bbAmount is zero or less.
 */
using GridBasedRunner;
using Framework;
using Framework.Core;
using Framework.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class JusticeReward : ScriptableObject
    {
        public string analyticTag;

        public TextID name;
        public TextureReference icon_256;
        public TextureReference icon;
        
        public LevelBlindBagGroup rewardGroup;
        public BlindBagReward bbReward;

        public int bbAmount;

        public int displayedAmount; // not the real amount given

        public void Award()
        {
            List<BlindBagReward> blindbagRewards = new List<BlindBagReward>();
            if (rewardGroup == LevelBlindBagGroup.CrimeReward)
            {
                for (int i = 0; i < bbAmount; ++i)
                {
                    blindbagRewards.Add(bbReward);
                }
            }
            else
            {
                for (int i = 0; i < bbAmount; ++i)
                {
                    // One draw is made per bag, so the bags can differ from each other.
                    BlindBagReward reward = RewardManager.Instance.GetBlindBagFromGroup(rewardGroup);
                    blindbagRewards.Add(reward);
                }
            }

            if (blindbagRewards.Count > 0)
            {
                RewardManager.Instance.GiveBlindBags(blindbagRewards);
            }
        }
    }
}
