namespace IXSARIA
{
	/// <summary>
	/// None is 0, then values rise from Tier_D 1 to GOD_TIER 5. God is another name for GOD_TIER.
	/// </summary>
	public enum ELeaderboardTier
	{
		None = 0,
		Tier_D,
		Tier_C,
		Tier_B,
		Tier_A,
		GOD_TIER,
		God = GOD_TIER
	}
}
