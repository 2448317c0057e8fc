/*
 * Shows the hub navigation tutorial card: Init sets localized texts, blocks the back button and
 * starts a coroutine that turns on every icon animation, then after one second enables
 * tap-to-continue. OnContinue unblocks the back button, marks the hub tutorial as seen and closes
 * the view.
 */
using UnityEngine;
using Framework.UI;
using Framework;
using Framework.Localization;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class FtueNavScreen : View
{
    [SerializeField]
    List<Texture> iconList;

    [SerializeField]
    List<GameObject> iconAnimList;

    [SerializeField]
    List<TextID> descLocIdList;

    [SerializeField]
    TMP_Text title;

    [SerializeField]
    TMP_Text desc;

	[SerializeField]
	UnityEngine.UI.RawImage icon;

    [SerializeField]
    IXSARIA.TapToContinue tapToContinueWrapper;

	public override void Init (IViewInfo viewInfo)
	{
		// Tap-to-continue stays off until the coroutine's one-second wait ends.
		tapToContinueWrapper.ToggleTapToContinue(false);

		title.text = LocalizationManager.GetText("FTUE", "Main_Nav_Title");
		desc.text = LocalizationManager.GetText("FTUE", "Main_Nav_Desc");

        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = true;
        StartCoroutine(ShowIconAnim());
    }

    IEnumerator ShowIconAnim()
    {
        for (int i = 0; i < iconAnimList.Count;i++)
        {
            iconAnimList[i].SetActive(true);
        }

        yield return new WaitForSeconds(1);

		tapToContinueWrapper.ToggleTapToContinue(true);
    }

    public void OnContinue()
    {
        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = false;
        Manager<IXSARIA.FtueManager>.Instance.IsHubTutoShowed = true;

        UIManager.CloseView(this);
    }
}
