/*
 * Level-up reward carrying a blind bag group; GetReward hands it to
 * RewardManager.GiveLevelUpReward.
 */
using Framework;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	[CreateAssetMenu()]
	public class LevelReward : Reward
	{
		public LevelBlindBagGroup group;

		public override void GetReward()
		{
		    Manager<RewardManager>.Instance.GiveLevelUpReward(this);
		}
	}
}
