using System;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// An entry of the procedural mission pool: the mission's ID and type, and the Resources path
    /// of the mission asset, which is loaded only when drawn.
    /// </summary>
    [Serializable]
    public class MissionGeneralInfo
    {
        public string ID;
        public Mission.MissionType Mission_Type;

        [SerializeField]
        string missionPath;

        /// <summary>
        /// Null until LoadMission, and again after ReleaseMission.
        /// </summary>
        [NonSerialized]
        public Mission Mission;

        public void LoadMission()
        {
            if (Mission == null)
                Mission = Resources.Load(missionPath) as Mission;
        }

        public void ReleaseMission()
        {
            Mission = null;
        }
    }
}
