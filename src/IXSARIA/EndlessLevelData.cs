/*
 * Data assets for the endless mode. EndlessLevelData holds module counts per difficulty, the speed
 * ramp, per-mission data, XP weights, pattern pools by difficulty and tutorial pattern lists.
 * EndlessMissionData ties one mission type to its localized title, description and objective text.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Localization;
using GridBasedRunner;
using Framework;

namespace IXSARIA
{
    public class EndlessLevelData:ScriptableObject
    {
        
        public int SuperEasyModuleCount;
        public int EasyModuleCount;
        public int MediumModuleCount;

        public int ModuleNeededForSpeedIncrease;
        public float SpeedIncrease;
        public float SpeedMax;
        public List<IXSARIA.EndlessMissionData> missionData;
        /// <summary>
        /// The Collection attribute names the mission type enum for this list of XP values.
        /// </summary>
        [Framework.Collection(typeof(Mission.MissionType))]
        public List<float> xpPerPoints;

        public PatternPool SuoerEasyPool;
        public PatternPool EasyPool;
        public PatternPool MediumPool;
        public PatternPool HardPool;
        public PatternRef emptyPattern;
        public List<PatternRef> commonTutorial;
        public List<PatternRef> targetTutorial;
        public List<PatternRef> defuseTutorial;
        public List<PatternRef> hoopsTutorial;
    }

    /// <summary>
    /// One asset of this type exists per listed mission entry and holds only text identifiers, with
    /// no logic.
    /// </summary>
    public class EndlessMissionData:ScriptableObject
    {
        public  Mission.MissionType type;
        public TextID title;
        public TextID desc;
        public TextID obj;
    }
}
