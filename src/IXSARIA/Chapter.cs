using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The content of one chapter: its missions in play order, the level it runs in, its look and
    /// its cinematics. ChapterGeneralInfo loads it on demand; the player's progress stays on the
    /// ChapterGeneralInfo.
    /// </summary>
    public class Chapter : MonoBehaviour
    {
        /// <summary>
        /// Chapters whose opening cinematic was played during this session.
        /// </summary>
        public static List<SerializableGuid> CinematicSeenIndex = new List<SerializableGuid>();

        [SerializeField]
        SerializableGuid id;
        public SerializableGuid Id
        {
            get
            {
                // Assigned on the first read while empty; ChapterGeneralInfo.ID holds the same
                // value as a string.
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();
                return id;
            }
        }

        public int Index;
        public string ChapterName;
        public TextureReference ChapterIcon;
        public EVillain VillainType;
        public EBossDifficulty bossDifficulty;
        public List<Mission> Missions;

        public LevelData LevelData;
        public Environement Environement;
        /// <summary>
        /// Lowest (x) and highest (y) pattern difficulty of the chapter's runs.
        /// </summary>
        public Vector2 DifficultyRange;
        /// <summary>
        /// True when the spawners may not use the generic (villain-less) objects.
        /// </summary>
        public bool NoGenericGPI;

        public Ambience Ambiance;
        public Ambience CinematicAmbience;
        public GameObjectRef CinematicPrefab;

        /// <summary>
        /// 1-based position of the end-cap cinematic in the villain's CinematicsDef.
        /// </summary>
        public int cinematicId;
        /// <summary>
        /// Loaded by LoadCinematicEndCap.
        /// </summary>
        [NonSerialized] public GameObject CinematicEndCap;

        /// <summary>
        /// Loads the end-cap cinematic named by cinematicId in the villain's list of cinematics.
        /// </summary>
        public void LoadCinematicEndCap()
        {
            VillainData villainData = Manager<VillainManager>.Instance.GetVillainDataFromType(VillainType);
            CinematicEndCap = Resources.Load(villainData.CinematicsDef[cinematicId - 1]) as GameObject;
        }

        /// <summary>
        /// Marks the owning chapter complete once every one of its missions is completed, and says
        /// whether it is.
        /// </summary>
        public bool CompleteChapter()
        {
            ChapterGeneralInfo chapterInfo = GetComponentInParent<ChapterGeneralInfo>();
            for (int i = 0; i < chapterInfo.missions.Length; i++)
            {
                if (!chapterInfo.missions[i].IsCompleted)
                    return false;
            }

            chapterInfo.IsComplete = true;
            return true;
        }
    }
}
