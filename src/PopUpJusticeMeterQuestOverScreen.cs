/*
 * Popup for a justice quest that ended without a prize; it logs the quest end as "no_reward".
 */
using UnityEngine;
using Framework.UI;
public class PopUpJusticeMeterQuestOverScreen : View {

	// Use this for initialization
	void Start ()
    {
        SwrveQuestEventUtil.SendSwrveEventEnd("no_reward");
	}

    public void Close()
    {
        UIManager.CloseView(this);
    }
}
