namespace IXSARIA
{
    /// <summary>
    /// The group a blind bag is drawn from: the level-up groups, the challenge groups I to L, the
    /// early-access bag and the justice reward bag. NONE means no group.
    /// </summary>
    public enum LevelBlindBagGroup
    {
        NONE,
        GROUP_H,
        GROUP_I,
        GROUP_J,
        GROUP_K,
        GROUP_L,
        EARLY_ACCESS,
        CrimeReward
    }
}
