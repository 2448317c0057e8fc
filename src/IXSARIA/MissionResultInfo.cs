using UnityEngine;
using Framework.UI;
using Framework.UI.Data;
using GridBasedRunner;
using SC.XML;
using SC;
using Framework.Localization;
using Framework.DesignPattern;

namespace IXSARIA
{
    /// <summary>
    /// View info carrying the finished mission. The constructor leaves missionData unset.
    /// </summary>
    public class MissionResultInfo : IViewInfo
    {
        public Mission Mission;

        public MissionProgressionData missionData;

        public MissionResultInfo(Mission mission)
        {
            Mission = mission;
        }

    }
}
