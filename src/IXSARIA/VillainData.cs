using System;
using System.Collections.Generic;
using Framework.Audio;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Everything tied to one villain: name and icon, the boss and its environment, the boss
    /// tuning per EBossDifficulty (in enum order), the newspaper pages, the level music, the
    /// end-cap cinematics of generated chapters and the mission icons per mission type.
    /// </summary>
    [CreateAssetMenu]
    public class VillainData : ScriptableObject
    {
        public TextID VillainName;
        public TextureReference ChapterIcon;

        public GameObject BossPrefab;
        public GameObject BossEnvironement;
        public List<BossData> bossData;

        public NewspaperDataDictionary NewspaperData = new NewspaperDataDictionary();
        public AudioTag LevelMusic;

        /// <summary>
        /// Resources paths of the end-cap cinematics; Chapter.cinematicId counts from 1 in it.
        /// </summary>
        public List<string> CinematicsDef;

        public MissionDataDictionary MissionsData = new MissionDataDictionary();
    }

    /// <summary>
    /// Closed subclasses so Unity can serialize the maps.
    /// </summary>
    [Serializable]
    public class NewspaperDataDictionary : UDictionary<NewspaperData.NewspaperItems, NewspaperData> { }

    [Serializable]
    public class MissionDataDictionary : UDictionary<Mission.MissionType, MissionData> { }
}
