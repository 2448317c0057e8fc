using System.Collections.Generic;

namespace IXSARIA
{
    /// <summary>
    /// The analytics events of a run, sent under "mission_modes.story" or
    /// "mission_modes.endless" with the mission type in lower case.
    /// </summary>
    public static class SwrveMissionEventUtil
    {
        public static void SendSwrveEventStart(bool isEndless, Mission.MissionType missionType)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload["mission_type"] = missionType.ToString().ToLower();
            Swrve.Instance.SendEvent(GetModeEvent(isEndless) + ".start", payload);
        }

        /// <summary>
        /// Sent once the result is known, with the distance (whole units) and the amount collected.
        /// </summary>
        public static void SendSwrveEventEnd(bool isEndless, Mission.MissionType missionType, bool isCompleted, float distanceTraveled, int amountCollected)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload["mission_type"] = missionType.ToString().ToLower();
            payload["distance"] = ((int)distanceTraveled).ToString();
            payload["amount_collected"] = amountCollected.ToString();
            Swrve.Instance.SendEvent(GetModeEvent(isEndless) + (isCompleted ? ".win" : ".fail"), payload);
        }

        public static void SendSwrveEventRevive(bool isEndless)
        {
            Swrve.Instance.SendEvent(GetModeEvent(isEndless) + ".revive", null);
        }

        static string GetModeEvent(bool isEndless)
        {
            return "mission_modes." + (isEndless ? "endless" : "story");
        }
    }
}
