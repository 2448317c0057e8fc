using System;

namespace IXSARIA
{
    /// <summary>
    /// The player's progress on one mission, saved in the profile and matched to the mission by
    /// the string form of its Id.
    /// </summary>
    [Serializable]
    public class MissionProgressionData
    {
        public string ID;
        /// <summary>
        /// Runs started on this mission, the winning one included.
        /// </summary>
        public int Attemps;
        public bool IsCompleted;
        public bool IsLocked;
    }
}
