/*
 * Holds the asset data for a justice challenge and the saved per-player state that follows it.
 * JusticeData keeps the current justice level between 0 and 1 and owns one JusticeChallengeData.
 * Raising justice passes the new level on to the gates; crime lowers the level and moves
 * lastUpdate forward. JusticeChallengeData builds one JusticeGateData per gate on Init. After a
 * load, InitFromSave relinks the gates to their assets by id instead. Each status update breaks
 * gates whose minimum is above the level, then activates the remaining gate with the highest
 * minimum.
 */
using GridBasedRunner;
using Framework;
using Framework.Core;
using Framework.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class CrimeIncreaser : ScriptableObject
    {
        public Vector2 activeTime;
        public float increaseValue;
    }

    public class JusticeChallenge : ScriptableObject
    {
        [SerializeField] SerializableGuid id;
        /// <summary>
        /// The first read of an empty id creates and stores a new Guid, and later reads return that
        /// same value. Saves refer to challenges and gates by the ToString of these ids.
        /// </summary>
        public SerializableGuid Id
        {
            get
            {
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();
                return id;
            }
        }

        public string analyticTag;

        public float defaultJusticeLevel;
        public float duration;
        public List<JusticeGate> gates;
        public List<CrimeIncreaser> crimeIncreasers;
    }
    
    [Serializable]
    public class JusticeChallengeData
    {
        public string challengeId;
        public DateTime startDate;
        public List<JusticeGateData> gateData;
        public bool rewardAwarded;

        /// <summary>
        /// This field is not saved. After a load it stays null until InitFromSave sets it, and
        /// GetGate dereferences it.
        /// </summary>
        [NonSerialized] public JusticeChallenge challenge;

        public void Init(JusticeChallenge challenge)
        {
            this.challenge = challenge;
            challengeId = challenge.Id.ToString();

            startDate = DateTime.Now;
            rewardAwarded = false;
            
            gateData = new List<JusticeGateData>();
            for (int i = 0; i < challenge.gates.Count; ++i)
            {
                gateData.Add(new JusticeGateData(challenge.gates[i], i));
            }

            // Passing the top level 1 breaks no gate whose minimum is at most 1. The gate with the
            // highest minimum is activated straight away, which schedules its notification.
            UpdateGateSatus(1f);
        }

        public void InitFromSave(JusticeChallenge challenge)
        {
            this.challenge = challenge;

            for (int i = 0; i < gateData.Count; ++i)
            {
                // Each saved entry is matched to its asset by gateId. If no gate has that id,
                // GetGate returns null and the entry is given a null gate.
                gateData[i].InitFromSave(GetGate(gateData[i].gateId));
            }
        }

        public void End()
        {
            for (int i = 0; i < gateData.Count; ++i)
            {
                gateData[i].UnscheduleNotification();
            }
        }

        /// <summary>
        /// Example: gates with minimums 0.3, 0.6 and 0.9 at level 0.7. The 0.9 gate breaks, and 0.6
        /// is the highest remaining, so it is activated. A gate with minimum 0 is never chosen,
        /// because its minimum must exceed the starting 0.
        /// </summary>
        public void UpdateGateSatus(float justiceLevel)
        {
            float highestGate = 0f;
            int highestGateIndex = -1;

            for (int i = 0; i < gateData.Count; ++i)
            {
                gateData[i].UpdateStatus(justiceLevel);

                if (gateData[i].status == EGateStatus.Broken)
                    continue;

                if (gateData[i].gate.minJusticeLevel > highestGate)
                {
                    highestGate = gateData[i].gate.minJusticeLevel;
                    highestGateIndex = i;
                }
            }

            if (highestGateIndex != -1)
            {
                gateData[highestGateIndex].Activate();
            }
        }

        public void SetRewardAwarded()
        {
            rewardAwarded = true;
        }
        
        /// <summary>
        /// Returns the first gate in list order whose status is Active, or null if there is none.
        /// </summary>
        public JusticeGateData ActiveGateData
        {
            get
            {
                for (int i = 0; i < gateData.Count; ++i)
                {
                    if (gateData[i].status == EGateStatus.Active)
                        return gateData[i];
                }
                return null;
            }
        }

        public JusticeGate ActiveGate
        {
            get
            {
                if (ActiveGateData != null)
                    return ActiveGateData.gate;
                return null;
            }
        }
        
        public JusticeGate GetGate(string id)
        {
            for (int i = 0; i < challenge.gates.Count; ++i)
            {
                if (challenge.gates[i].Id.ToString() == id)
                    return challenge.gates[i];
            }
            return null;
        }
    }

    public class JusticeConfig : ScriptableObject
    {
        public List<TextID> prizeLoc;
        public float criticalNotificationTreshold;
        public float missionJusticeIncreaseValue;
        public float endlessJusticeIncreaseMultiplier;
        public float crimeIncreaseRate;
    }

    [Serializable]
    public class JusticeData
    {
        public DateTime lastUpdate;
        public float currentLevel;

        public float lastDisplayedLevel;

        public JusticeChallengeData challengeData;

        public void Init(JusticeChallenge challenge)
        {
            lastUpdate = DateTime.Now;

            SetNewChallenge(challenge);
            SetLastDisplayedLevel();
        }

        public void InitFromSave(JusticeChallenge challenge)
        {
            challengeData.InitFromSave(challenge);
        }

        /// <summary>
        /// Example: 0.8 plus 0.5 is clamped to 1 before the gates see it.
        /// </summary>
        public void IncreaseJustice(float value)
        {
            currentLevel += value;

            if (currentLevel > 1f)
                currentLevel = 1f;

            challengeData.UpdateGateSatus(currentLevel);
        }

        /// <summary>
        /// The level is clamped at 0. lastUpdate advances by the given hours rather than jumping to
        /// now, and the gates are not updated here.
        /// </summary>
        public void IncreaseCrime(float value, float hourSinceLastUpdate)
        {
            currentLevel -= value;

            if (currentLevel < 0f)
                currentLevel = 0;

            lastUpdate = lastUpdate.AddHours(hourSinceLastUpdate);
        }

        /// <summary>
        /// Ends the previous challenge first so its pending gate notifications are cancelled. The
        /// level is raised to the new challenge's default if below it, but never lowered.
        /// </summary>
        public void SetNewChallenge(JusticeChallenge challenge)
        {
            if (challengeData != null)
            {
                challengeData.End();
            }

            if (currentLevel < challenge.defaultJusticeLevel)
				currentLevel = challenge.defaultJusticeLevel;
            challengeData = new JusticeChallengeData();
            challengeData.Init(challenge);
        }

        public float LastDisplayedLevel { get{ return lastDisplayedLevel; } }

        public void SetLastDisplayedLevel()
        {
            lastDisplayedLevel = currentLevel;
        }
    }
}
