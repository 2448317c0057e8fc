using System;
using System.Collections.Generic;

namespace IXSARIA
{
    /// <summary>
    /// The generated chapter in progress, saved in the profile: its ID and the IDs of the missions
    /// drawn for it, in order, so the same chapter can be built again.
    /// </summary>
    [Serializable]
    public class ProceduralChapterData
    {
        public string chapterId;
        public List<string> missionsId = new List<string>();
    }
}
