namespace IXSARIA
{
    /// <summary>
    /// The side of a hero button on the run screen.
    /// </summary>
    public enum ESide
    {
        LEFT,
        RIGHT
    }
}
