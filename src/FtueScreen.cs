/*
 * Tutorial overlay with a movable hitbox, a hand animation and an info popup, reachable through
 * the static Instance from Awake until Close. The hitbox only becomes interactable once UIManager
 * reports a view of this type shown. ShowInfo and the hand animation block the back button;
 * ShowInfo can arm tap-to-continue after one second, and OnContinue then fires OnInfoShowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GridBasedRunner;
using TMPro;
using Framework;
using Framework.Audio;
using Framework.UI;

public class FtueScreen : View
{
    [SerializeField] UButton hitbox;

    [SerializeField] GameObject handAnim;
    [SerializeField] GameObject infoPopup;
    [SerializeField] TMP_Text title;
    [SerializeField] TMP_Text desc;

	[SerializeField] IXSARIA.TapToContinue tapToContinueWrapper;

    public GenericEventHandler OnInfoShowed;

    public static FtueScreen Instance;

    void Awake()
    {
        Instance = this;

		tapToContinueWrapper.ToggleTapToContinue(false);

        hitbox.interactable = false;
		UIManager.OnShowedView += OnShowedView;
    }

    void OnShowedView(IView screen, IViewInfo viewInfo)
    {
        // Any shown view of this exact type enables the hitbox, and the handler unsubscribes so it
        // acts only once.
        if (screen.GetType() == GetType())
        {
            UIManager.OnShowedView -= OnShowedView;
            hitbox.interactable = true;
        }
    }

    public void Close ()
    {
        Instance = null;
        // Drops the click listeners callers attached through Hitbox before the view closes.
        hitbox.onClick.RemoveAllListeners();
        UIManager.CloseView (this);
    }

    public void SetPosition(Vector3 pos)
    {
        // The hand animation follows the hitbox so the pointer stays over the clickable area.
        hitbox.transform.position = pos;
        handAnim.transform.position = pos;
    }

	public void SetClickSound(AudioTag tag)
	{
		hitbox.audioToPlayOnClick = tag;
	}

    public void ShowHandAnim()
    {
        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = true;
        handAnim.SetActive(true);
    }

    public void HideHandAnim()
    {
        handAnim.SetActive(false);
		Manager<IXSARIA.FtueManager>.Instance.blockBackButton = false;
    }

    public void ShowInfo(string title, string desc,bool listenToInput = true)
    {
        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = true;

        this.title.text = title;
        this.desc.text = desc;            
        infoPopup.SetActive(true);

        // With listenToInput false, tap-to-continue never appears, so the caller must close the
        // popup with HideInfo.
        if (listenToInput)
        {
            StartCoroutine(WaitToContinue());
        }
    }

    public void HideInfo()
    {
        infoPopup.SetActive(false);
		Manager<IXSARIA.FtueManager>.Instance.blockBackButton = false;
    }


    IEnumerator WaitToContinue()
    {
        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = true;
        yield return new WaitForSeconds(1f);

        tapToContinueWrapper.ToggleTapToContinue(true);            
    }

    public void OnContinue()
    {
        tapToContinueWrapper.ToggleTapToContinue(false);            
        Manager<IXSARIA.FtueManager>.Instance.blockBackButton = false;

        if (OnInfoShowed != null)
        {
            OnInfoShowed();
        }
    }

    public UButton Hitbox
    {
        get { return hitbox; }
    }
}
