using System;
using Framework;

namespace IXSARIA
{
    /// <summary>
    /// The saved form of an unlockable given for a time: the unlockable's Id and when the time
    /// started. A value: one never saved reads as an empty Id, which names no unlockable.
    /// </summary>
    [Serializable]
    public struct UnlockablePP
    {
        public SerializableGuid Id;
        public DateTime startTime;
    }
}
