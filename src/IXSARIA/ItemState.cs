namespace IXSARIA
{
    /// <summary>
    /// The state an ability or costume entry shows.
    /// </summary>
    public enum ItemState
    {
        LOCKED,
        UNLOCKED,
        EQUIPPED
    }
}
