/*
 * Modal alert whose contents travel through static fields: Pop closes any open alert, stores
 * title, message, icon type and whether cancel is allowed, then shows a new screen whose Start
 * copies those values into its widgets. The static onSelection event reports the outcome, true
 * from HandleConfirm and false from HandleCancel, and is cleared after each report. Destroying the
 * screen reports a cancel.
 */
using UnityEngine;

using Framework.UI;
using Framework.Core;
using TMPro;

public class GenericAlertScreen : View
{
    public enum AlertType
    {
        NONE = 0,
        GENERAL = 1,
        NETWORK = 2
    }

    public enum CannedMessage
    {
        NONE = 0,
        EXTERNAL_LINK = 1,
        NETWORK_UNAVAILABLE = 2,
        UNAVAILABLE_CONTENT = 3
    }

    [SerializeField] GameObject xButtonWrapper;
    [SerializeField] UnityEngine.UI.RawImage popupIcon;
    [SerializeField] TextMeshProUGUI displayedConfirmText;
    [SerializeField] TextMeshProUGUI displayedMessage;
    [SerializeField] TextMeshProUGUI displayedTitle;
    [SerializeField] TextureReference generalIcon;
    [SerializeField] TextureReference networkIcon;

    static AlertType alertType;
    static bool allowCancel;
    static string message;
    static string title;

    public static UEventHandler<object, bool> onSelection = new UEventHandler<object, bool>();

    public override void Start ()
    {
        base.Start ();

        IXSARIA.GameManager.Instance.AndroidBackButtonPressed += CloseView;
        displayedMessage.text = message;
        displayedTitle.text = title;

        // NONE leaves whatever texture the RawImage already has.
        switch (alertType) {
        case AlertType.GENERAL:
            popupIcon.texture = generalIcon;
            break;
        case AlertType.NETWORK:
            popupIcon.texture = networkIcon;
            break;
        }

        xButtonWrapper.SetActive (allowCancel);
        // Cancellable alerts label their main button with the confirm text, others with the ok
        // text.
        displayedConfirmText.text = allowCancel ? (string)Framework.Manager<IXSARIA.TextManager>.Instance.confirmTextID : (string)Framework.Manager<IXSARIA.TextManager>.Instance.okTextID;
    }

    private void CloseView()
    {
        UIManager.CloseView (this);
    }

    public override void OnDestroy() {
        IXSARIA.GameManager.Instance.AndroidBackButtonPressed -= CloseView;

        // HandleConfirm clears the event first, so closing after a confirm does not also report a
        // cancel.
        HandleCancel();
        base.OnDestroy();
    }

    /// <summary>
    /// Triggered by a UButton.
    /// </summary>
    public void HandleCancel()
    {
        if(onSelection != null)
        {
            onSelection.Invoke(this, false);
            onSelection.Clear();
        }
    }

    /// <summary>
    /// Triggered by a UButton.
    /// </summary>
    public void HandleConfirm()
    {
        if(onSelection != null)
        {
            onSelection.Invoke(this, true);
            onSelection.Clear();
        }
    }

    public static void Pop(string title, string message, AlertType alertType = AlertType.GENERAL, bool allowCancel = false)
    {
        // Closing earlier alerts first keeps a single screen reading the shared statics.
        UIManager.CloseAllViewOfType<GenericAlertScreen> ();
        GenericAlertScreen.alertType = alertType;
        GenericAlertScreen.message = message;
        GenericAlertScreen.title = title;
        GenericAlertScreen.allowCancel = allowCancel;

        // The statics must be set before this call, since the new screen reads them in Start.
        UIManager.ShowView<GenericAlertScreen> (ViewLayers.Modal);
    }

    /// <summary>
    /// Convenience method for a few predefined & usual alerts.
    /// </summary>
    /// <param name="message">Message.</param>
    public static void Pop(CannedMessage message)
    {
        // NONE and any unlisted value show nothing.
        switch (message) {
            case CannedMessage.EXTERNAL_LINK:
                Pop (Framework.Manager<IXSARIA.TextManager>.Instance.leavingAppTitle, Framework.Manager<IXSARIA.TextManager>.Instance.leavingAppDesc, AlertType.GENERAL, false);
                // Overrides the false passed just above; Start reads the statics only after Pop
                // has returned, so the external-link alert still offers cancel.
                allowCancel = true;
                return;
            case CannedMessage.NETWORK_UNAVAILABLE:
                Pop (Framework.Manager<IXSARIA.TextManager>.Instance.networkUnavailableTitle, Framework.Manager<IXSARIA.TextManager>.Instance.networkUnavailableDesc, AlertType.NETWORK);
                return;
            case CannedMessage.UNAVAILABLE_CONTENT :
                Pop (Framework.Manager<IXSARIA.TextManager>.Instance.unavailableContentTitle, Framework.Manager<IXSARIA.TextManager>.Instance.unavailableContentDesc, AlertType.GENERAL);
                return;
        }
    }
}
