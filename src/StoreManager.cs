/*
 * Wraps Google Play in-app billing through the Prime31 GoogleIAB plugin. Start subscribes to its
 * events and initializes billing; billing support triggers an inventory query for androidStoreId,
 * and the query result fills the product list and consumes owned purchases. PurchaseProduct starts
 * one purchase at a time, guarded by the Processing flag and a two-second timeout, and records it
 * in currentPurchasedData. Results come back through the event handlers, which invoke the static
 * callbacks and then clear them, so callers must set them again for each transaction.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System;


public class StoreManager : Framework.Manager<StoreManager>
{
	/// <summary>
	/// Cleared after a purchase success, a purchase failure or an inventory failure, together with
	/// OnTransactionFailed.
	/// </summary>
	[HideInInspector]
	public static Action OnTransactionComplete;
	[HideInInspector]
	public static Action<string>  OnTransactionFailed;
	/// <summary>
	/// Receives the purchase data and signature of a purchase awaiting verification; it is cleared
	/// right after.
	/// </summary>
	[HideInInspector]
	public static Action< string, string >  OnTransactionCompleteForValidation;

	public string[] appStoreId;
	/// <summary>
	/// SKU list passed to GoogleIAB.queryInventory once billing is supported.
	/// </summary>
	public string[] androidStoreId;
	public string[] amazonStoreId;

	public Color notEnoughCurrencyColor;
	public Color canBuyProductColor;
	public Color ownedProductColor;
	
	public   bool autoConfirmTransaction = true;
	private string waitingForServerResponse = string.Empty;
	/// <summary>
	/// Appended to by each successful inventory query and never cleared, so a repeated query adds
	/// its SKUs again.
	/// </summary>
	private List<GameProducts>		products		  		= new List<GameProducts>();
	
	private List<GameProducts>		purchasedProducts		= new List<GameProducts>();
	
	/// <summary>
	/// Owned purchases from the latest inventory query, replaced on each success.
	/// </summary>
	private List<GooglePurchase>	androidProducts			= new List<GooglePurchase>();

	private bool isProcessing;
	/// <summary>
	/// Handle of the running TimeOutForAndroid coroutine, kept so a new purchase or a verification
	/// event can stop it.
	/// </summary>
	private Coroutine timeOutAndroid = null;


	private CurrentPurchasedData 	currentPurchasedData	= new CurrentPurchasedData();

	/// <summary>
	/// True only after the billing-supported event; gates product queries, prices and purchases.
	/// </summary>
	private bool canMakePaiement = false;
	
	
	
	// ***************    GETTERS    ************************
	
	
	
	public CurrentPurchasedData CurrentPurchasedData
	{
		get
		{
			return currentPurchasedData;
		}
	}
	
	public bool Processing
	{
		get
		{
			return isProcessing;
		}
		set
		{
			if (isProcessing != value)
			{
				isProcessing = value;
			}
		}
	}
	// ***************************************************
	
	
	
	bool hasBeenTrackByBackend = false;
	
	
	public void RestoreTransactionFromBackEnd()
	{
		Debug.Log("RestoreTransactionFromBackEnd");
		StartCoroutine(RestoreTransactionFromBackendRoutine());
		
	}
	
	/// <summary>
	/// For each owned product, replaces currentPurchasedData with a consumable entry for that SKU,
	/// then yields one frame at a time until hasBeenTrackByBackend is true again. With no owned
	/// products it ends at once, leaving the flag true.
	/// </summary>
	IEnumerator RestoreTransactionFromBackendRoutine()
	{
		hasBeenTrackByBackend = true;
		Debug.Log("RestoreTransactionFromBackendRoutine : " + androidProducts.Count);
		
		for (int i = 0; i < androidProducts.Count; i++)
		{
			hasBeenTrackByBackend = false;
			
			currentPurchasedData = new CurrentPurchasedData();
			currentPurchasedData.isConsumable = true;
			currentPurchasedData._bundleID = androidProducts[i].productId;
			Debug.Log("currentPurchasedData._bundleID : " + currentPurchasedData._bundleID);
			
			
			while (!hasBeenTrackByBackend)
			{
				yield return null;
				
			}
		}
	}
	
	
	// ***************************************************
	
	
	
	void PromptClosed(bool _success)
	{
		Processing = false;
	}
	
	public void ReleaseCurrent()
	{
		if (currentPurchasedData != null)
		{
			
			// Consumes the current SKU, then frees Processing and drops the record.
			GoogleIAB.consumeProduct(currentPurchasedData._bundleID);
		}
		Processing = false;
		currentPurchasedData = null;
	}

	/// <summary>
	/// Generate your public key at this url = http://support.google.com/googleplay/android-developer/answer/1706286#pubkey
	/// </summary>
	public void Init()
	{
		string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		GoogleIAB.init( publicKey );
	}

	
	public bool CanMakePayment()
	{
			
			return canMakePaiement;

	}


	public void RequestProduct()
	{
		
		// Queries only once billing support has been reported.
		if (CanMakePayment())
		{
			GoogleIAB.queryInventory(androidStoreId );
		}
	}
	
	// ======================================================================================================================================================
	// 		PUBLIC METHODS
	// ======================================================================================================================================================
	
	public void ReleaseCurrentTransaction()
	{
		
	}
	
	public void SetConsumable( string _bundleID , bool _isConsumable )
	{
		// Changes only the first product with that bundle id; unknown ids are ignored.
		for( int i = 0 ; i < products.Count ; ++i )
		{
			if ( products[i]._bundleID == _bundleID )
			{
				products[i].isConsumable = _isConsumable;
				break;
			}
		}
	}
	
	public string GetPriceForID( string _bundleID )
	{
		// Returned when billing is unavailable or nothing matches; with several matches, the last
		// one's price wins.
		string price = "0,00$";
		
		if (CanMakePayment())
		{
			for( int i = 0 ; i < products.Count ; ++i )
			{
				if ( products[i]._bundleID == _bundleID )
				{
					price = products[i]._price;
				}
			}
		}
		
		return price;
	}
	
	
	
	public GameProducts GetProductForID( string productId )
	{
		GameProducts product = null;
		
		for (int i = 0; i < products.Count; i++)
		{

			// The inventory handler sets _productID to the same SKU as _bundleID.
			if (products[i]._productID == productId)
			{
				product = products[i];
				break;
			}
		}
		
		return product;
	}


	public GameProducts GetProductForBundle( string bundleId )
	{
		GameProducts product = null;
		// Find returns null when no product matches; GetProductForBundleId does the same lookup.
		product = products.Find(p => p._bundleID == bundleId);
		return product;
	}

	public GameProducts GetProductForBundleId( string bundleId )
	{
		GameProducts product = null;
		product = products.Find(p => p._bundleID == bundleId);
		return product;
	}

	public List<GameProducts> GetAllProducts()
	{
		Debug.Log("GABB: GetAllProducts : " +products.Count);
		return products;
	}
	
	public void PurchaseProduct( string _bundleID , int _qte )
	{
		
		Debug.Log("Purchase PRODUCT : " + _bundleID);
		Debug.Log("PURCHASE CHECK : " + CanMakePayment() + " et " + isProcessing);
		
		// Ignored unless billing is supported and no purchase is running; an id not in products
		// still replaces currentPurchasedData but starts no purchase.
		if ( CanMakePayment() && !isProcessing)
		{
			currentPurchasedData = new CurrentPurchasedData();
			currentPurchasedData._bundleID = _bundleID;
			
			for( int i = 0 ; i < products.Count ; ++i )
			{
				if ( products[i]._bundleID == _bundleID )
				{
					
					currentPurchasedData.isConsumable = products[i].isConsumable;
					currentPurchasedData.nonFormatedPrice = products[i].nonFormatedPrice;
					
					{
						GoogleIAB.purchaseProduct( _bundleID );
						// Set after the request, so later purchases are refused until the timeout
						// or a result event clears it.
						isProcessing = true;
						if (timeOutAndroid != null)
							StopCoroutine(timeOutAndroid);
						timeOutAndroid = null;
						timeOutAndroid = StartCoroutine(TimeOutForAndroid());
					}
				}
			}
		}
	}


	private IEnumerator TimeOutForAndroid() {
		
		// Frees Processing after two seconds even if the store has not answered.
		yield return new WaitForSeconds(2f);
		isProcessing = false;
	}

	#region ANDROID IN APP PURCHASE

	// Use this for initialization
	void Start () {
		// Listen to all billing events so we can process the transaction
		GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
		
		// Runs after every handler is attached, so the billing events raised during setup reach
		// them.
		Init();
	}
	
	public void OnBillingSupportedEvent ()
	{
		canMakePaiement = true;
		RequestProduct();

	}
	public void OnBillingNotSupportedEvent ( string _error )
	{
		canMakePaiement = false;
	}
	public void OnQueryInventorySucceededEvent ( List<GooglePurchase> _products , List<GoogleSkuInfo> _skuInfo )
	{	
		if (_products.Count > 0) {
			
			List<string> consumeProducts = new List<string> (_products.Count);
					
			foreach ( var i_product in _products )
			{
				consumeProducts.Add(i_product.productId);
			}

			//consume all product
			GoogleIAB.consumeProducts(consumeProducts.ToArray());

		}
		
		androidProducts = _products;
		Debug.Log("queryInventorySucceededEvent : " + _skuInfo.Count );
		for( int i = 0 ; i < _skuInfo.Count ; ++i )
		{
			GameProducts product = new GameProducts();
			product._productID = _skuInfo[i].productId;
			product._title = _skuInfo[i].title;
			product._bundleID = _skuInfo[i].productId;
			product._description = _skuInfo[i].description;
			product._price = _skuInfo[i].price;
			// Both the display price and nonFormatedPrice get the store's formatted price string.
			product.nonFormatedPrice = _skuInfo[i].price;
			product._currencyCode = _skuInfo[i].priceCurrencyCode;
			
			products.Add( product );
		}
	}
	public void OnQueryInventoryFailedEvent ( string _error )
	{
		if( OnTransactionFailed != null ) OnTransactionFailed.Invoke( _error );
		OnTransactionComplete = null; OnTransactionFailed = null;
	}
	public void OnPurchaseCompleteAwaitingVerificationEvent ( string _purchaseData , string _signature  )
	{
		{
			// Stops the timeout so it cannot clear Processing during validation; Processing ends
			// true.
			if (timeOutAndroid != null)
				StopCoroutine(timeOutAndroid);
			timeOutAndroid = null;
			isProcessing = false;
		}
		Processing = true;
		// Attaches the receipt and signature to the record begun in PurchaseProduct.
		currentPurchasedData._androidReceipt = _purchaseData;
		currentPurchasedData._signature = _signature;
		
		GameProducts product = GetProductForBundleId( currentPurchasedData._bundleID );
		
		if( OnTransactionCompleteForValidation != null) OnTransactionCompleteForValidation( _purchaseData, _signature );
		OnTransactionCompleteForValidation = null;
	}
	
	public void OnPurchaseSucceededEvent ( GooglePurchase _purchase )
	{
		if( OnTransactionComplete != null ) OnTransactionComplete.Invoke();
		OnTransactionComplete = null; OnTransactionFailed = null;
	}
	
	public void OnPurchaseFailedEvent ( string _error , int _id )
	{
		if( OnTransactionFailed != null ) OnTransactionFailed.Invoke( _error );
		OnTransactionComplete = null; OnTransactionFailed = null;
		// After a failure, the callbacks are cleared and Processing is false, so a new purchase
		// can start.
		Processing = false;


	}
	public void OnConsumePurchaseSucceededEvent ( GooglePurchase _purchase )
	{
		// Consumption frees Processing whether it succeeds or fails.
		Processing = false;
	}
	
	public void OnConsumePurchaseFailedEvent ( string _error )
	{
		Processing = false;
	}
	#endregion

}
/// <summary>
/// Product built from one SKU by the inventory handler; isConsumable defaults to true and
/// SetConsumable changes it.
/// </summary>
public class GameProducts
{
	public string _productID;
	public string _bundleID;
	public string _title;
	public string _description;
	public string _price;
	public string _currencyCode;
	public string waitingForServerResponse;
	public string nonFormatedPrice;
	public bool isConsumable = true;
}
/// <summary>
/// Record of the purchase in progress, filled by PurchaseProduct and the verification event.
/// </summary>
public class CurrentPurchasedData
{
	public string _bundleID;
	public string _appleReceipt;
	public string _androidReceipt;
	public string _signature;
	
	public bool isConsumable;
	public string nonFormatedPrice;
	
	
	
}
