namespace IXSARIA
{
    /// <summary>
    /// The sections of the main menu, in the order of its buttons: MainMenuPanel casts a button's
    /// index to this enum.
    /// </summary>
    public enum MainMenuState
    {
        VIDEOS,
        NEWS,
        MISSIONS,
        BIOS,
        COMIC
    }
}
