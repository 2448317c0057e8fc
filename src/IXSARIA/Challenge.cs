/*
 * Asset describing one challenge: its target count, icon, type, text and either a Reward asset or
 * a token amount.
 */
using UnityEngine;
using Framework.Core;
using Framework;

namespace IXSARIA
{
	[CreateAssetMenu]
    public class Challenge : ScriptableObject
    {
		public int objective;

		public TextureReference challengeIcon;
		public ChallengeType challengeType;
		public Reward reward;
		public int tokenReward;
		public string description;

		public void GetReward()
		{
			if(reward != null)
			{
			}
			else
			{
				// With no Reward asset, the token amount goes to the user manager's XP call.
				Manager<UserManager>.Instance.GetXp(tokenReward);
			}
		}

		public enum ChallengeType
		{
			Reach,
            Collect,
            Defuse,
            Hoop,
            Target
		}
    }
}
