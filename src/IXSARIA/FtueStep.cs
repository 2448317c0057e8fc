namespace IXSARIA
{
    /// <summary>
    /// Names of the tutorial steps the mission selection screen waits for. The first step has
    /// the player pick the first mission and the second the boss; both are over once the step is
    /// done.
    /// </summary>
    public static class FtueStep
    {
        public const EFtueStep SELECT_FIRST_MISSION = EFtueStep.STEP_V2_1;
        public const EFtueStep MISSION_SELECTED_MISSION = EFtueStep.STEP_V2_DONE;
    }
}
