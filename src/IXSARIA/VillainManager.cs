using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Gives each villain's data, and runs the justice meter: a level between 0 and 1 that won
    /// missions raise and crime lowers as time passes, within a timed challenge whose gates hold
    /// the reward. The meter is kept in the active profile and brought up to date by UpdateCrime.
    /// </summary>
    public class VillainManager : Manager<VillainManager>
    {
        const string JUSTICE_DATA = "justiceData";
        const string JUSTICE_ONBOARDING_SHOWN = "justiceOnboardingShown";

        [Serializable]
        public class VillainDataDictionary : UDictionary<EVillain, VillainData> { }

        [SerializeField]
        VillainDataDictionary villainsData = new VillainDataDictionary();

        /// <summary>
        /// Challenges in the order they follow one another.
        /// </summary>
        [SerializeField]
        List<JusticeChallenge> justiceChallenges;

        public JusticeConfig justiceConfig;

        /// <summary>
        /// Raised with the justice level each time it changes.
        /// </summary>
        public event Action<object, float> OnJusticeMeterUpdated;
        public event Action OnJusticeRewardAwarded;
        /// <summary>
        /// Raised when the chapter selection screen's lost-prize animation is over.
        /// </summary>
        public event Action OnGateLostAnimDone;

        bool onboardingShown;

        public JusticeData JusticeData { get; private set; }

        /// <summary>
        /// The justice tutorial is shown until SetOnboardingShown.
        /// </summary>
        public bool ShowOnboarding
        {
            get { return !onboardingShown; }
        }

        /// <summary>
        /// Seconds left in the current challenge; negative once it is over.
        /// </summary>
        public float JusticeChallengeTimeLeft
        {
            get
            {
                JusticeChallengeData challengeData = JusticeData.challengeData;
                DateTime end = challengeData.startDate.AddHours(challengeData.challenge.duration);
                return (float)(end - DateTime.Now).TotalSeconds;
            }
        }

        /// <summary>
        /// Reads the meter from the profile, or starts the first challenge when there is none.
        /// </summary>
        public override void Deserialize()
        {
            onboardingShown = Preference.ActiveProfile.GetValue<bool>(JUSTICE_ONBOARDING_SHOWN);

            if (Preference.ActiveProfile.HasKey(JUSTICE_DATA))
            {
                // Set before relinking: the gates read the meter through this manager.
                JusticeData = Preference.ActiveProfile.GetValue<JusticeData>(JUSTICE_DATA);
                JusticeChallenge challenge = GetChallenge(JusticeData.challengeData.challengeId);
                if (challenge != null)
                    JusticeData.InitFromSave(challenge);
                else
                    JusticeData.SetNewChallenge(justiceChallenges[0]);
            }
            else
            {
                JusticeData = new JusticeData();
                JusticeData.Init(justiceChallenges[0]);
            }

            Save();
        }

        public VillainData GetVillainDataFromType(EVillain type)
        {
            VillainData data;
            villainsData.TryGetValue(type, out data);
            return data;
        }

        /// <summary>
        /// The crime increaser of the current challenge that applies at lastUpdate plus the given
        /// hours, its activeTime being counted in hours from the challenge start; null when none
        /// applies.
        /// </summary>
        public CrimeIncreaser GetCrimeIncreaser(float hourSinceLastUpdate)
        {
            JusticeChallengeData challengeData = JusticeData.challengeData;
            float hourInChallenge = (float)(JusticeData.lastUpdate.AddHours(hourSinceLastUpdate) - challengeData.startDate).TotalHours;

            List<CrimeIncreaser> crimeIncreasers = challengeData.challenge.crimeIncreasers;
            for (int i = 0; i < crimeIncreasers.Count; i++)
            {
                if (hourInChallenge >= crimeIncreasers[i].activeTime.x && hourInChallenge < crimeIncreasers[i].activeTime.y)
                    return crimeIncreasers[i];
            }
            return null;
        }

        /// <summary>
        /// Applies the crime of the time passed since the last update, one crimeIncreaseRate step
        /// at a time, then updates the gates. Time shorter than one step waits for the next call.
        /// </summary>
        public void UpdateCrime()
        {
            float step = justiceConfig.crimeIncreaseRate;
            if (step <= 0f)
                return;

            bool updated = false;
            while ((DateTime.Now - JusticeData.lastUpdate).TotalHours >= step)
            {
                CrimeIncreaser crimeIncreaser = GetCrimeIncreaser(step);
                JusticeData.IncreaseCrime(crimeIncreaser != null ? crimeIncreaser.increaseValue : 0f, step);
                updated = true;
            }

            if (!updated)
                return;

            JusticeData.challengeData.UpdateGateSatus(JusticeData.currentLevel);
            MeterUpdated();
        }

        /// <summary>
        /// A won mission raises justice by missionJusticeIncreaseValue; an endless run raises it
        /// by the distance traveled times endlessJusticeIncreaseMultiplier. The crime of the time
        /// passed is applied first.
        /// </summary>
        public void IncreaseJustice(bool isEndless, float distance)
        {
            UpdateCrime();

            if (isEndless)
                JusticeData.IncreaseJustice(distance * justiceConfig.endlessJusticeIncreaseMultiplier);
            else
                JusticeData.IncreaseJustice(justiceConfig.missionJusticeIncreaseValue);

            MeterUpdated();
        }

        /// <summary>
        /// Gives the reward of the active gate, once per challenge.
        /// </summary>
        public void GiveJusticeReward()
        {
            JusticeChallengeData challengeData = JusticeData.challengeData;
            if (challengeData.rewardAwarded)
                return;

            JusticeGate gate = challengeData.ActiveGate;
            if (gate == null)
                return;

            gate.reward.Award();
            challengeData.SetRewardAwarded();
            Save();

            if (OnJusticeRewardAwarded != null)
                OnJusticeRewardAwarded();
        }

        /// <summary>
        /// Starts the challenge that follows the current one, back to the first after the last.
        /// </summary>
        public void SetNewChallenge()
        {
            int index = justiceChallenges.IndexOf(JusticeData.challengeData.challenge);
            StartChallenge((index + 1) % justiceChallenges.Count);
        }

        public void SetLastDisplayedJusticeLevel()
        {
            JusticeData.SetLastDisplayedLevel();
            Save();
        }

        public void SetOnboardingShown()
        {
            onboardingShown = true;
            Preference.ActiveProfile.SetValue(JUSTICE_ONBOARDING_SHOWN, onboardingShown);
            Preference.Save();
        }

        /// <summary>
        /// Marks the active gate's alert as shown.
        /// </summary>
        public void SetGateAlertShown()
        {
            JusticeGateData gateData = JusticeData.challengeData.ActiveGateData;
            if (gateData != null)
                gateData.SetAlertShown();
            Save();
        }

        /// <summary>
        /// Called at the end of the chapter selection screen's lost-prize animation.
        /// </summary>
        public void GateLostAnimDone()
        {
            if (OnGateLostAnimDone != null)
                OnGateLostAnimDone();
        }

        #region Cheats
        /// <summary>
        /// Raises justice as much as a won mission does.
        /// </summary>
        public static void ForceIncreaseJustice()
        {
            Instance.JusticeData.IncreaseJustice(Instance.justiceConfig.missionJusticeIncreaseValue);
            Instance.MeterUpdated();
        }

        /// <summary>
        /// Lowers justice as much as a won mission raises it, without moving the time of the last
        /// update.
        /// </summary>
        public static void ForceIncreaseCrime()
        {
            JusticeData justiceData = Instance.JusticeData;
            justiceData.IncreaseCrime(Instance.justiceConfig.missionJusticeIncreaseValue, 0f);
            justiceData.challengeData.UpdateGateSatus(justiceData.currentLevel);
            Instance.MeterUpdated();
        }

        public static void ForceJusticeChallenge(int index)
        {
            Instance.StartChallenge(index);
        }

        /// <summary>
        /// Moves the start of the current challenge so that the given hours are left.
        /// </summary>
        public static void ForceJusticeChallengeTimeLeft(float hours)
        {
            JusticeChallengeData challengeData = Instance.JusticeData.challengeData;
            challengeData.startDate = DateTime.Now.AddHours(hours - challengeData.challenge.duration);
            Instance.Save();
        }
        #endregion

        void StartChallenge(int index)
        {
            JusticeData.SetNewChallenge(justiceChallenges[index]);
            MeterUpdated();
        }

        JusticeChallenge GetChallenge(string id)
        {
            for (int i = 0; i < justiceChallenges.Count; i++)
            {
                if (justiceChallenges[i].Id.ToString() == id)
                    return justiceChallenges[i];
            }
            return null;
        }

        /// <summary>
        /// Saves the meter and tells the listeners its level.
        /// </summary>
        void MeterUpdated()
        {
            Save();
            if (OnJusticeMeterUpdated != null)
                OnJusticeMeterUpdated(this, JusticeData.currentLevel);
        }

        void Save()
        {
            Preference.ActiveProfile.SetValue(JUSTICE_DATA, JusticeData);
            Preference.Save();
        }
    }
}
