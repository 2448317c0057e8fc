/*
 * Purchase popup for one StoreItem. Init fills in the icon, title, description and price.
 * BuyProduct checks that payments are possible and shows a parental gate. Passing the gate
 * subscribes the panel to StoreManager's static transaction events and starts the purchase. The
 * first success callback awards the item, reports the purchase to Swrve and closes the panel; a
 * failure shows a generic error. A 15-second unscaled timer hides the input blocker if no callback
 * arrives, and completingTransaction stops a purchase from being awarded twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework.Localization;
using UnityEngine.UI;
using IXSARIA;
using Framework;
using Framework.UI;
using Prime31;
using System;
using System.Globalization;

public class StoreBuyPanel : MonoBehaviour
{
	/// <summary>
	/// Seconds of unscaled time that the blocker stays up after a purchase starts.
	/// </summary>
	private const float TIMEOUT = 15f;
	private bool hasStarted = false;

	[SerializeField]
	private RawImage productIcon;
	[SerializeField]
	private TMPro.TextMeshProUGUI txtTitle;
	[SerializeField]
	private TMPro.TextMeshProUGUI txtDescription;
	[SerializeField]
	private TMPro.TextMeshProUGUI txtPrice;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private GameObject productBlocker;

	private StoreItem storeItem;

	private List<GooglePurchase> androidProducts = new List<GooglePurchase>();

	/// <summary>
	/// Reset by Init and set by the first success callback, so the other success callback, or a
	/// repeat delivery, returns early instead of awarding again.
	/// </summary>
	private bool completingTransaction;
	private float remainingTime = TIMEOUT;

	public delegate void AnimDone();

	[HideInInspector]
	public static System.Action OnTransactionComplete;

	[HideInInspector]
	public static System.Action<string,string> OnTransactionCompleteForValidation;

	public void Init(StoreItem si)
	{
		completingTransaction = false;
		storeItem = si;
		productIcon.texture = si.productIcon;
		txtTitle.text = si.product._title;
		txtDescription.text = si.product._description;

		// Appends the item's content text on a new line under the product description.
		if(si.hasContent)
		{
			txtDescription.text += "\n"+si.contentTextId.ToString();
		}

		txtPrice.text = si.product._price;

		animator.SetTrigger("Intro");
		// Subscribed on each Init so that pressing back closes the panel.
		GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
	}

	void OnAndroidBackButtonPressed ()
	{
		ClosePanel();
	}

	public void BuyProduct()
	{
		// After a completed purchase, the buy button only closes the panel.
		if(completingTransaction)
		{
			ClosePanel();
			return;
		}

		if(Framework.Manager<StoreManager>.Instance.CanMakePayment())
		{
			ShowParentalGate();
		}
		else
		{
			productBlocker.SetActive(false);
			GenericAlertScreen.Pop(LocalizationManager.GetText("Error", "Title"), LocalizationManager.GetText("Error", "Generic"), GenericAlertScreen.AlertType.GENERAL);
		}
	}
	private void ShowAgeGate()
	{
		UIManager.OnClosedView += OnAgeGateClosed;
		UIManager.ShowView<IXSARIA.AgeGateScreen>(ViewLayers.Prompt, null);
	}

	/// <summary>
	/// OnClosedView fires for every view, so the handler unsubscribes only when the closed view is
	/// the age gate, then moves on to the parental gate.
	/// </summary>
	private void OnAgeGateClosed(IView screen, IViewInfo viewInfo)
	{
		if (screen.GetType() == typeof(IXSARIA.AgeGateScreen))
		{
			UIManager.OnClosedView -= OnAgeGateClosed;
			ShowParentalGate();
		}
	}

	/// <summary>
	/// Handlers are attached before PurchaseProduct so that a callback raised during the call is
	/// not missed; the blocker and timer start afterwards.
	/// </summary>
	private void ParentalGateSucceeded()
	{
		StoreManager.OnTransactionCompleteForValidation += TransactionCompleteForValidation;
		StoreManager.OnTransactionComplete += TransactionComplete;
		StoreManager.OnTransactionFailed += TransactionFailed;
		Framework.Manager<StoreManager>.Instance.PurchaseProduct(storeItem.bundleId, 1);
		productBlocker.SetActive(true);
		remainingTime = TIMEOUT;
		hasStarted = true;
	}

	private void ShowParentalGate()
	{
		UIManager.OnClosedView += OnParentalGateClosed;
		ParentalViewInfo vInfo = new ParentalViewInfo();
		UIManager.ShowView<ParentalGateScreen>(ViewLayers.Prompt, vInfo);
	}

	private void OnParentalGateClosed(IView screen, IViewInfo viewInfo)
	{
		if (screen.GetType() == typeof(IXSARIA.ParentalGateScreen))
		{
			UIManager.OnClosedView -= OnParentalGateClosed;
			// If the gate closes without being passed, the panel stays open and no purchase
			// starts.
			if ((viewInfo as ParentalViewInfo).IsPassed)
			{
				ParentalGateSucceeded();
			}
		}
	}

	public void Update()
	{
		// While counting, each frame subtracts unscaled time, so pausing the game does not stretch
		// the timeout. Once the timer reaches zero, or whenever no purchase is running, the
		// blocker is hidden every frame.
		if (hasStarted && remainingTime > 0f)
		{
			remainingTime -= Time.unscaledDeltaTime;
		}
		else
		{
			hasStarted = false;
			productBlocker.SetActive(false);
		}
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}

	IEnumerator WaitForAnimationDone(string animState, AnimDone callback)
	{
		while(!animator.GetCurrentAnimatorStateInfo(0).IsName(animState))
		{
			yield return null;
		}

		callback();
	}


	#region StoreManager Events

	void TransactionCompleteForValidation(string purchaseData, string signature)
	{
		if(completingTransaction)
		{
			return;
		}

		completingTransaction = true;
		// The item is re-resolved from StoreManager's current purchase rather than taken from the
		// panel's own field, which requires StoreScreen.Instance to exist.
		storeItem = StoreScreen.Instance.GetStoreItemByBundleId(Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._bundleID);
		storeItem.Award();

		// Receipt and signature are read before ReleaseCurrent so they come from this purchase's
		// data.
		string receipt = Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._androidReceipt;
		string sign = Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._signature;
		Framework.Manager<StoreManager>.Instance.ReleaseCurrent();

		// Devices whose model name contains "amazon" use the IAP overload without receipt and
		// signature; all others pass both. The price is parsed with the current culture's currency
		// rules, so "$0.99" under en-US gives 0.99.
		if (SystemInfo.deviceModel.ToLower().Contains("amazon"))
		{
			Swrve.Instance.IAP(1, storeItem.product._productID, double.Parse(storeItem.product._price, NumberStyles.Currency), storeItem.product._currencyCode);
			SendSwrveEventPurchase(storeItem.product._productID);
		}
		else
		{
			Swrve.Instance.IAP(storeItem.product._productID, double.Parse(storeItem.product._price, NumberStyles.Currency), storeItem.product._currencyCode, receipt, sign);
			SendSwrveEventPurchase(storeItem.product._productID);
		}

		// All three handlers are removed so a later purchase does not call back into this panel.
		StoreManager.OnTransactionFailed -= TransactionFailed;
		StoreManager.OnTransactionComplete -= TransactionComplete;
		StoreManager.OnTransactionCompleteForValidation -= TransactionCompleteForValidation;

		productBlocker.SetActive(false);
		ClosePanel();
	}

	/// <summary>
	/// Follows the same award and reporting path as the validation callback and shares its flag, so
	/// only one of the two runs for a purchase.
	/// </summary>
	void TransactionComplete()
	{
		if(completingTransaction)
		{
			return;
		}

		completingTransaction = true;

		Debug.Log("StoreManager.Instance.CurrentPurchasedData : " + Framework.Manager<StoreManager>.Instance.CurrentPurchasedData);
		Debug.Log("StoreManager.Instance.CurrentPurchasedData._bundleID : " + Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._bundleID);

		storeItem = StoreScreen.Instance.GetStoreItemByBundleId(Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._bundleID);
		Debug.Log("storeItem : " + storeItem);
		storeItem.Award();

		string receipt = Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._androidReceipt;
		Debug.Log("receipt : " + receipt);
		string sign = Framework.Manager<StoreManager>.Instance.CurrentPurchasedData._signature;
		Debug.Log("sign : " + sign);
		Framework.Manager<StoreManager>.Instance.ReleaseCurrent();

		if (SystemInfo.deviceModel.ToLower().Contains("amazon"))
		{
			Swrve.Instance.IAP(1, storeItem.product._productID, double.Parse(storeItem.product._price, NumberStyles.Currency), storeItem.product._currencyCode);
			SendSwrveEventPurchase(storeItem.product._productID);
		}
		else
		{
			Swrve.Instance.IAP(storeItem.product._productID, double.Parse(storeItem.product._price, NumberStyles.Currency), storeItem.product._currencyCode, receipt, sign);
			SendSwrveEventPurchase(storeItem.product._productID);
		}

		Debug.Log("productBlocker : " + productBlocker);
		productBlocker.SetActive(false);
		StoreManager.OnTransactionFailed -= TransactionFailed;
		StoreManager.OnTransactionComplete -= TransactionComplete;
		StoreManager.OnTransactionCompleteForValidation -= TransactionCompleteForValidation;

		ClosePanel();
	}

	/// <summary>
	/// Has no completingTransaction guard: it hides the blocker, shows the generic error alert,
	/// drops all three handlers and closes the panel.
	/// </summary>
	void TransactionFailed(string error)
	{
		Debug.Log("productBlocker : " + productBlocker);
		productBlocker.SetActive(false);
		GenericAlertScreen.Pop(LocalizationManager.GetText("Error", "Title"), LocalizationManager.GetText("Error", "Generic"), GenericAlertScreen.AlertType.GENERAL, false);

		StoreManager.OnTransactionFailed -= TransactionFailed;
		StoreManager.OnTransactionComplete -= TransactionComplete;
		StoreManager.OnTransactionCompleteForValidation -= TransactionCompleteForValidation;

		ClosePanel();
	}

	/// <summary>
	/// Adds product_id and first_session ("True" or "False", from bool.ToString) to the
	/// store.purchase event.
	/// </summary>
	private void SendSwrveEventPurchase(string productId)
	{
		Dictionary<string, string> attributions = new Dictionary<string, string> ();
		attributions["product_id"] = productId;
		attributions["first_session"] = Framework.Manager<FtueManager>.Instance.IsFirstStoreSession.ToString();

		Swrve.Instance.SendEvent ("store.purchase", attributions);
	}
	#endregion

	/// <summary>
	/// Clears the store's buyPanelShown flag so back presses reach the store again, and removes
	/// this panel's back-button handler.
	/// </summary>
	void HidePanel()
	{
		StoreScreen.Instance.buyPanelShown = false;

		GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;

		gameObject.SetActive(false);
	}
}
