/*
 * Pairs a gate asset, which has a minimum justice level and a reward, with saved per-gate state
 * that moves from Inactive to Active to Broken. Breaking happens when the level drops below the
 * minimum, and it cancels the gate's local notification. Activation schedules a notification at a
 * time GetAlertTime predicts by stepping through the VillainManager crime increasers. While the
 * gate is active, each status update reschedules the notification if that predicted time has
 * moved. DisplayAlert tells callers when the in-game alert is due.
 */
using Framework;
using Framework.Localization;
using System;
using UnityEngine;

namespace IXSARIA
{
    public class JusticeGate : ScriptableObject
    {
        [SerializeField] SerializableGuid id;
        public SerializableGuid Id
        {
            get
            {
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();
                return id;
            }
        }

        public float minJusticeLevel;
        public JusticeReward reward;
    }
    
    [Serializable]
    public class JusticeGateData
    {
        public string gateId;
        public EGateStatus status;
        public int index;
        public DateTime notificationDate;
        public bool notificationShowed;

        [NonSerialized] public bool alertShowed;
        [NonSerialized] public JusticeGate gate;

        public JusticeGateData() { }

        public JusticeGateData(JusticeGate gate, int index)
        {
            this.gate = gate;
            this.index = index;
            gateId = gate.Id.ToString();
            
            status = EGateStatus.Inactive;
            notificationShowed = false;
            alertShowed = false;
        }

        public void InitFromSave(JusticeGate gate)
        {
            this.gate = gate;

            // set shown instead of schedule when load save
            if (DateTime.Now > notificationDate)
            {
                notificationShowed = true;
            }

            // don't cache, have to show alert after MainScreen is loaded
            alertShowed = false;
        }

        public void UpdateStatus(float justiceLevel)
        {
            if (status == EGateStatus.Broken)
                return;

            // Mathf.Approximately stops a level equal to the minimum, within float error, from
            // breaking the gate. A gate that breaks here is no longer Active, so its notification
            // is not updated.
            if (!Mathf.Approximately(justiceLevel, gate.minJusticeLevel) && justiceLevel < gate.minJusticeLevel)
            {
                Break();
            }

            if (status == EGateStatus.Active)
            {
                UpdateNotification();
            }
        }

        void Break()
        {
            if (status == EGateStatus.Broken)
                return;

            UnscheduleNotification();

            status = EGateStatus.Broken;
        }

        public void Activate()
        {
            if (status != EGateStatus.Inactive)
                return;

            status = EGateStatus.Active;
            ScheduleNotification(GetAlertTime());
        }

        void ScheduleNotification(DateTime date)
        {
            notificationShowed = false;
            alertShowed = false;

            notificationDate = date;

            string text = LocalizationManager.GetText("Crime_Meter", "CriticalGate_Notif");
            PushNotificationWrapper.ShowLocalNotification(date, text, NotificationId);
        }

        public void UnscheduleNotification()
        {
            PushNotificationWrapper.CancelLocalNotification(NotificationId);
        }

        void UpdateNotification()
        {
            DateTime date = GetAlertTime();

            if (date == notificationDate)
                return;

            // If the earlier notification already counts as shown, a new one is scheduled only for
            // a future time. Otherwise the pending notification is cancelled and replaced.
            if (notificationShowed)
            {
                // display another alert if changed
                if (date > DateTime.Now)
                {
                    ScheduleNotification(date);
                }
            }
            else
            {
                UnscheduleNotification();
                ScheduleNotification(date);
            }
        }

        /// <summary>
        /// Steps forward by crimeIncreaseRate hours, subtracting each step's increaser. It stops
        /// when the level falls below the minimum or no increaser exists for that hour. Example:
        /// level 0.55, minimum 0.3, rate 1, steps of 0.1 give 0.45, 0.35 and then 0.25. The result
        /// is lastUpdate plus 3 hours, minus criticalNotificationTreshold.
        /// </summary>
        DateTime GetAlertTime()
        {
            JusticeData justiceData = VillainManager.Instance.JusticeData;

            float hourSinceLastUpdate = 0f;
            float level = justiceData.currentLevel;

            // get the hour at which alert should show
            while(level >= gate.minJusticeLevel)
            {
                hourSinceLastUpdate += VillainManager.Instance.justiceConfig.crimeIncreaseRate;
                
                CrimeIncreaser crimeIncreaser = VillainManager.Instance.GetCrimeIncreaser(hourSinceLastUpdate);
                if (crimeIncreaser == null)
                    break;

                level -= crimeIncreaser.increaseValue;
            }
            
            return justiceData.lastUpdate.AddHours(hourSinceLastUpdate).AddHours(-VillainManager.Instance.justiceConfig.criticalNotificationTreshold);
        }
        
        public void SetAlertShown()
        {
            alertShowed = true;
            notificationShowed = true;

            UnscheduleNotification();
        }
        
        /// <summary>
        /// alertShowed is not saved, so after a load the alert can be reported again once
        /// notificationDate has passed.
        /// </summary>
        public bool DisplayAlert()
        {
            if (!alertShowed && DateTime.Now >= notificationDate)
            {
                return true;
            }
            return false;
        }

        int NotificationId
        {
            get
            {
                // The id is 100 plus the gate's index, so gates within one challenge get distinct
                // ids.
                return 100 + index;
            }
        }
    }
}
