namespace IXSARIA
{
    /// <summary>
    /// The A/B test groups of the daily calendar, as numbered by the analytics service.
    /// </summary>
    public enum EGroupAb
    {
        Group_A,
        Group_B
    }
}
