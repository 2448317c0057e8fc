namespace IXSARIA
{
    /// <summary>
    /// How an obstacle stops the runner, which picks the death animation: Leg and Slam have their
    /// own, a Trip has none.
    /// </summary>
    public enum BlockingType
    {
        Leg,
        Slam,
        Trip
    }
}
