/*
 * Pairs a challenge's SerializableGuid with an integer progress value.
 */
using Framework;

namespace IXSARIA
{
    public class SavedChallenge
    {
        public SerializableGuid guid;
        public int progress;
    }
}
