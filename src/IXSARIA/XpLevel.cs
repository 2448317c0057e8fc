using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// One player level: the XP needed to leave it and the reward given when it is left.
    /// </summary>
    [CreateAssetMenu]
    public class XpLevel : ScriptableObject
    {
        public int XpRequired;
        public Reward Reward;

        /// <summary>
        /// Hands out the level's reward.
        /// </summary>
        public void Unlock()
        {
            if (Reward != null)
                Reward.GetReward();
        }
    }
}
