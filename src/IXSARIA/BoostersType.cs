namespace IXSARIA
{
    /// <summary>
    /// The boosters a run can carry. ANY and NONE only serve challenges that count boosters; a
    /// booster box that draws one of them gives nothing.
    /// </summary>
    public enum BoostersType
    {
        SHIELD,
        DOUBLE_JUMP,
        LEAGUE_FURY,
        REVIVES,
        ANY,
        NONE
    }
}
