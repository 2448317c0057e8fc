using System;
using Framework;

namespace IXSARIA
{
    /// <summary>
    /// The saved form of an unlockable given for a time: the unlockable's Id and when the time
    /// started.
    /// </summary>
    [Serializable]
    public class UnlockablePP
    {
        public SerializableGuid Id;
        public DateTime startTime;
    }
}
