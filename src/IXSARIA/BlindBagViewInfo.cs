namespace IXSARIA
{
    using System.Collections.Generic;
    using Framework.UI;

    /// <summary>
    /// Carries the bag list for BlindBag; BlindBag removes entries from this same list as it opens
    /// them.
    /// </summary>
    public class BlindBagViewInfo : IViewInfo
    {
        public List<BlindBagReward> blindBags;

        public BlindBagViewInfo(List<BlindBagReward> blindBags)
        {
            this.blindBags = blindBags;
        }
    }
}
