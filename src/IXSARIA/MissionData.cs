using System;
using Framework.Core;

namespace IXSARIA
{
    /// <summary>
    /// A villain's icons for one mission type: the objective icon and its silhouette.
    /// </summary>
    [Serializable]
    public class MissionData
    {
        public TextureReference MissionIcon;
        public TextureReference SilhouetteIcon;
    }
}
