namespace IXSARIA
{
    /// <summary>
    /// The moves the run tutorial teaches. FtueHudActionInfo keeps one hand animation per value,
    /// indexed by the value, so the order is part of the data.
    /// </summary>
    public enum EFtueActionType
    {
        CHANGE_LANE,
        JUMP,
        SLIDE,
        ABILITY,
        POWER,
        FURY,
        SWAP,
        FLY,
        FLY_SWAP_LEFT,
        FLY_SWAP_RIGHT,
        BOSS
    }
}
