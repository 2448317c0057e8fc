/*
 * Warning popup that shows the active justice gate's prize label and reward, with a close button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.UI;
using Framework;

public class PopUpJusticeMeterWarningScreen : View
{
    public TextMeshProUGUI prizeTxt;
    public TextMeshProUGUI rewardTxt;
    public RawImage rewardIcon;

	// Use this for initialization
	void Start ()
    {
        var justiceData = Manager<IXSARIA.VillainManager>.Instance.JusticeData.challengeData.ActiveGateData;
        prizeTxt.text = (string)Manager<IXSARIA.VillainManager>.Instance.justiceConfig.prizeLoc[justiceData.index] + ":";
        rewardTxt.text = justiceData.gate.reward.displayedAmount + "x " + justiceData.gate.reward.name;
        rewardIcon.texture = justiceData.gate.reward.icon;
    }

    public void Close()
    {
        UIManager.CloseView(this);
    }
}
