using System;
using System.Collections.Generic;

namespace IXSARIA
{
    /// <summary>
    /// The player's progress on one chapter as saved in the profile: its state and one entry per
    /// mission.
    /// </summary>
    [Serializable]
    public class ChapterProgressionData
    {
        public string ID;
        public bool IsComplete;
        public bool IsLocked;
        public List<MissionProgressionData> missions = new List<MissionProgressionData>();
    }
}
