/*
 * Popup shown when the active justice gate's prize is won. On start it plays the prize sound and
 * fills the prize label and reward line. It also sends the quest-end analytics event with the
 * reward's tag. The reward is granted only when Claim is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.UI;
using Framework;
using Framework.Audio;

public class PopUpJusticeMeterQuestCompletedScreen : View
{
    public TextMeshProUGUI prizeDescTxt;
    public TextMeshProUGUI rewardTxt;
    public RawImage rewardIcon;

	// Use this for initialization
	void Start ()
    {
        AudioManager.Play(AudioTag.SFX_JUSTICE_METER_PRIZE_WON, false);
        var justiceData = Manager<IXSARIA.VillainManager>.Instance.JusticeData.challengeData.ActiveGateData;

        // The prize label is indexed by the active gate's index, so prizeLoc needs an entry for
        // each gate.
        string prizeText = (string)Manager<IXSARIA.VillainManager>.Instance.justiceConfig.prizeLoc[justiceData.index];
        prizeDescTxt.text = prizeText + "!";
        // Displays the amount then the name, for example 3 and "Gems" give "3x Gems".
        rewardTxt.text = justiceData.gate.reward.displayedAmount + "x " + justiceData.gate.reward.name;
        rewardIcon.texture = justiceData.gate.reward.icon;

        SwrveQuestEventUtil.SendSwrveEventEnd(justiceData.gate.reward.analyticTag);
    }

    public void Claim()
    {
        // Grants the reward before closing.
        Manager<IXSARIA.VillainManager>.Instance.GiveJusticeReward();
        UIManager.CloseView(this);
    }
}
