using System.Collections.Generic;
using Framework;
using IXSARIA;

/// <summary>
/// The analytics events of the justice challenges ("quests"), tagged with the current
/// challenge's analytic tag.
/// </summary>
public static class SwrveQuestEventUtil
{
    public static void SendSwrveEventStart()
    {
        Dictionary<string, string> payload = new Dictionary<string, string>();
        payload["quest"] = GetQuestTag();
        Swrve.Instance.SendEvent("justice_quest.start", payload);
    }

    /// <summary>
    /// The reward tag names what the challenge ended with, such as a reward's analytic tag or
    /// "no_reward".
    /// </summary>
    public static void SendSwrveEventEnd(string rewardTag)
    {
        Dictionary<string, string> payload = new Dictionary<string, string>();
        payload["quest"] = GetQuestTag();
        payload["reward"] = rewardTag;
        Swrve.Instance.SendEvent("justice_quest.end", payload);
    }

    static string GetQuestTag()
    {
        return Manager<VillainManager>.Instance.JusticeData.challengeData.challenge.analyticTag;
    }
}
