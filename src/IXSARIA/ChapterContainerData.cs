using System;

namespace IXSARIA
{
    /// <summary>
    /// Which chapter (by ID) sits in each villain's container on the chapter selection screen, so
    /// a chapter keeps its place from one visit to the next. Saved in the profile.
    /// </summary>
    [Serializable]
    public class ChapterContainerData
    {
        public string jokerContainerId;
        public string darkseidContainerId;
        public string lexContainerId;
        public string harleyContainerId;
    }
}
