/*
 * Info passed to a view: a mission set by the constructor, and mission progression data assigned
 * separately.
 */
using UnityEngine;
using Framework.UI;
using GridBasedRunner;
using Framework.Localization;

namespace IXSARIA
{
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
