/*
 * An asset holding a list of required scores, tied to ELeaderboardTier through the Collection
 * attribute.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA.Procedural
{
    public class LeaderboardTierConfig : ScriptableObject
    {
        [Collection(typeof(ELeaderboardTier))]
        public List<int> scoreRequired;
    }
}
