/*
 * Popup announcing a started justice quest. It shows the active gate's reward and counts down the
 * remaining challenge time. It closes itself when the time runs out. Opening it sends the
 * quest-start analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.UI;
using Framework;

public class PopUpJusticeMeterQuestStartedScreen : View
{
    public TextMeshProUGUI timerTxt;
    public TextMeshProUGUI prizeTxt;
    public TextMeshProUGUI rewardTxt;
    public RawImage rewardIcon;

    private float timeLeft;

	// Use this for initialization
	void Start ()
    {
        var justiceGate = Manager<IXSARIA.VillainManager>.Instance.JusticeData.challengeData.ActiveGate;
        // Always uses the first prize label, unlike the other justice popups, which use the active
        // gate's index.
        prizeTxt.text = (string)Manager<IXSARIA.VillainManager>.Instance.justiceConfig.prizeLoc[0] + ":";
        rewardTxt.text = justiceGate.reward.displayedAmount + "x " + justiceGate.reward.name;
        rewardIcon.texture = justiceGate.reward.icon;

        // Read once. The countdown afterwards is local and follows scaled frame time.
        timeLeft = Manager<IXSARIA.VillainManager>.Instance.JusticeChallengeTimeLeft;

        SwrveQuestEventUtil.SendSwrveEventStart();
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        
        if (timeLeft < 0) { Close(); }
        else
        {
            timerTxt.text = FormatJusticeMeterTime((int)timeLeft);
        }
    }

    /// <summary>
    /// Splits seconds into days, hours, minutes and seconds, padding the last three. 90061 becomes
    /// 1 day, remainder 3661, then 1 hour, remainder 61, then 1 minute and 1 second: "1d 01:01:01".
    /// </summary>
    string FormatJusticeMeterTime(int seconds)
    {
        int quotient = seconds;

        int day = quotient / (60 * 60 * 24);
        quotient -= day * (60 * 60 * 24);

        int hour = quotient / (60 * 60);
        quotient -= hour * (60 * 60);

        int minute = quotient / (60);
        quotient -= minute * (60);

        int sec = quotient;

        string timeString = string.Empty;
        timeString += day + "d";
        timeString += " ";
        timeString += hour >= 10 ? hour.ToString() : "0" + hour;
        timeString += ":";
        timeString += minute >= 10 ? minute.ToString() : "0" + minute;
        timeString += ":";
        timeString += sec >= 10 ? sec.ToString() : "0" + sec;
        
        return timeString;
    }

    public void Close()
    {
        UIManager.CloseView(this);
    }
}
