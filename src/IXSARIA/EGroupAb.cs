namespace IXSARIA
{
    /// <summary>
    /// The A/B test groups of the daily calendar, as numbered by the analytics service (the
    /// calendar's tiles test group B as 2); 0 is a user in neither group.
    /// </summary>
    public enum EGroupAb
    {
        Group_A = 1,
        Group_B = 2
    }
}
