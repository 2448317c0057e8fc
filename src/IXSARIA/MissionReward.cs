/*
 * Reward that forwards itself to RewardManager.GiveMissionReward when GetReward is called.
 */
using Framework;
using UnityEngine;

namespace IXSARIA
{
	[CreateAssetMenu()]
	public class MissionReward : Reward
	{
		public override void GetReward()
		{
		    Manager<RewardManager>.Instance.GiveMissionReward(this);
		}
	}
}
