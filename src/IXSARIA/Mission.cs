using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The objective of one run and its live counters. The asset holds the settings; the counters
    /// (tokens, amount collected, distance traveled, the attempt flag) are not serialized and are
    /// set back to zero by ResetMission at every start.
    /// A mission with an amount to collect is cleared as soon as that amount is reached. At
    /// DistanceToTravel a story mission is cleared, unless it still misses its amount, in which
    /// case it fails. Endless missions only count, timing missions end on their timer, and boss
    /// missions end through the boss fight.
    /// </summary>
    [CreateAssetMenu]
    public class Mission : ScriptableObject
    {
        /// <summary>
        /// Procedural chapters take one mission per value in this order for their first six
        /// missions. None and NONE are one value.
        /// </summary>
        public enum MissionType
        {
            Reach,
            Collect,
            Defuse,
            Hoop,
            Target,
            ReSpark,
            Boss,
            None,
            NONE = None
        }

        /// <summary>
        /// Length of one module, the same 150 that closes a run in RunnerGameManager.
        /// </summary>
        const int MODULE_LENGTH = 150;

        [SerializeField]
        SerializableGuid id;
        public SerializableGuid Id
        {
            get
            {
                // Assigned on the first read while empty, like the other assets; progression data
                // matches missions by its string form.
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();
                return id;
            }
        }

        public string Name;
        public string Description;
        public MissionType Mission_Type;
        public bool isEndless;
        public bool isFtue;
        public bool IsQuest;

        public int DistanceToTravel;
        public int AmounToCollect;
        public int ModuleCount;
        /// <summary>
        /// Seconds on the mission timer; 0 for a mission without one.
        /// </summary>
        public float Time;

        public TextureReference MissionIcon;
        public TextureReference SilhouetteIcon;

        public int MissionBonusTokens;
        public int FirstTryBonusTokens;
        public MissionReward Reward;

        public PatternRef LoboPattern;
        public List<PatternRef> PatternOverride;
        public bool showCinematicEndCap;

        /// <summary>
        /// Set when the chapter holding this mission is loaded.
        /// </summary>
        [NonSerialized] public Chapter Chapter;

        [NonSerialized] public bool EmblemSpawned;
        [NonSerialized] public bool SuperHeroEmblemSpawned;
        [NonSerialized] public bool SpawnedAtLeastOneLobo;
        /// <summary>
        /// True once the mission is cleared or failed, until the next ResetMission.
        /// </summary>
        [NonSerialized] public bool CurrentAttemptFinished;

        public event GenericEventHandler OnMissionComplete;
        public event GenericEventHandler OnMissionFailed;
        /// <summary>
        /// Raised with the amount collected and the amount to collect.
        /// </summary>
        public event Action<int, int> OnMissionCollected;
        /// <summary>
        /// Raised with the run's token total.
        /// </summary>
        public event IntEventHandler OnTokenCollected;

        [NonSerialized] int tokens;
        [NonSerialized] int amountCollected;
        [NonSerialized] float distanceTraveled;

        public int Tokens
        {
            get { return tokens; }
            set
            {
                tokens = value;
                if (OnTokenCollected != null)
                    OnTokenCollected(this, tokens);
            }
        }

        public int AmountCollected
        {
            get { return amountCollected; }
            set
            {
                amountCollected = value;
                if (OnMissionCollected != null)
                    OnMissionCollected(amountCollected, AmounToCollect);

                if (isEndless || CurrentAttemptFinished)
                    return;

                if (AmounToCollect > 0 && amountCollected >= AmounToCollect)
                    MissionCleared();
            }
        }

        public float DistanceTraveled
        {
            get { return distanceTraveled; }
            set
            {
                distanceTraveled = value;

                if (isEndless || CurrentAttemptFinished || IsTimingMission() || Mission_Type == MissionType.Boss)
                    return;

                if (distanceTraveled < DistanceToTravel)
                    return;

                // The end of the track: an amount still missing fails the mission, otherwise the
                // distance was the objective.
                if (AmounToCollect > 0 && amountCollected < AmounToCollect)
                    MissionFailed();
                else
                    MissionCleared();
            }
        }

        public bool IsTimingMission()
        {
            return Time > 0f;
        }

        /// <summary>
        /// The distance covered by ModuleCount modules: 4 modules give 600.
        /// </summary>
        public int GetDistanceToTravelFromModuleCount()
        {
            return ModuleCount * MODULE_LENGTH;
        }

        /// <summary>
        /// Marks this mission completed in the current chapter's progression, then raises
        /// OnMissionComplete. A finished attempt ignores the call.
        /// </summary>
        public void MissionCleared()
        {
            if (CurrentAttemptFinished)
                return;

            CurrentAttemptFinished = true;

            MissionProgressionData missionData = GetProgressionData();
            if (missionData != null)
                missionData.IsCompleted = true;

            if (OnMissionComplete != null)
                OnMissionComplete();
        }

        /// <summary>
        /// Raises OnMissionFailed once per attempt.
        /// </summary>
        public void MissionFailed()
        {
            if (CurrentAttemptFinished)
                return;

            CurrentAttemptFinished = true;

            if (OnMissionFailed != null)
                OnMissionFailed();
        }

        /// <summary>
        /// Clears the counters of the last attempt. The emblem flags are left to
        /// RunnerGameManager, which clears them when the mission is set.
        /// </summary>
        public void ResetMission()
        {
            tokens = 0;
            amountCollected = 0;
            distanceTraveled = 0f;
            CurrentAttemptFinished = false;
            SpawnedAtLeastOneLobo = false;
        }

        MissionProgressionData GetProgressionData()
        {
            if (GameManager.Instance == null || GameManager.Instance.CurrentChapter == null)
                return null;

            MissionProgressionData[] missions = GameManager.Instance.CurrentChapter.missions;
            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i].ID == Id.ToString())
                    return missions[i];
            }
            return null;
        }
    }
}
