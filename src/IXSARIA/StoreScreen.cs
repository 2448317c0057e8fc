/*
 * Builds one store tile per product that StoreManager returns, matching each product to a
 * serialized StoreItem by bundle id. Clicking a tile's button opens the buy panel for that item.
 * Init receives settings view info and decides where Back returns to and whether blind-bag packs
 * are listed. The static Instance lets the buy panel look items up after a purchase. The static
 * OnValueChanged event, raised on Back, tells booster buttons to recount. Analytics events go to
 * Swrve when the store opens, when an item is selected and when the view is destroyed.
 */
using Framework;
using Framework.UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace IXSARIA
{
	public class StoreScreen: View
	{
		[SerializeField]
		private GameObject revivesContainer;
		[SerializeField]
		private GameObject blindBagsContainer;
		[SerializeField]
		private GameObject storeItemTemplate;
		[SerializeField]
		private StoreBuyPanel buyPanel;

		[SerializeField]
		private GameObject justicePacksHeader;

		// Data Pool
		[SerializeField]
		private List<StoreItem> storeItems;

		// Identify which screen open the store
		private System.Type viewType;

		/// <summary>
		/// Only set when Init receives no viewType, because Init assigns one or the other.
		/// </summary>
		private bool hideJusticePacks;
		
		public bool buyPanelShown;

		static public event GenericEventHandler OnValueChanged;

		private static StoreScreen instance = null;
		public static StoreScreen Instance
		{
			get 
			{
				return instance;
			}
		}

		public RectTransform background;
		public RectTransform backButton;
		public RectTransform title;

		/// <summary>
		/// Also marks the first store session as over, so later purchase events report
		/// first_session as False.
		/// </summary>
		public override void OnDestroy()
		{
			Swrve.Instance.SendEvent("store.exit");
			Framework.Manager<FtueManager>.Instance.IsFirstStoreSession = false;

			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;

			instance = null;

			base.OnDestroy();
		}

		/// <summary>
		/// Instance is assigned on construction and cleared in OnDestroy, so it is null while no
		/// store view exists.
		/// </summary>
		public StoreScreen()
		{
			instance = this;
		}


		public void Awake()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
				return;
			}
		}

		public override void Start()
		{
			base.Start();
			// Tall layouts stretch the background to 2436 units high, move the back button to -100
			// and enlarge the title to 150.
			if (Framework.UI.UIManager.isTallLayout)
			{
				background.sizeDelta = new Vector2(background.sizeDelta.x, 2436f);
				backButton.anchoredPosition = new Vector2(backButton.anchoredPosition.x, -100f);
				title.GetComponent<LayoutElement>().preferredHeight = 150f;
			}

			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

			// Products with no matching StoreItem are skipped inside CreateVisualItem.
			List<GameProducts> allProducts = Framework.Manager<StoreManager>.Instance.GetAllProducts();
			for(int i = 0; i < allProducts.Count; i++)
			{
				CreateVisualItem(allProducts[i]);
			}

			Swrve.Instance.SendEvent ("store.open");
		}

		/// <summary>
		/// vInfo is cast to SettingsViewInfo. A non-null viewType takes precedence, and
		/// hideJusticePacks then keeps its default of false.
		/// </summary>
		public override void Init(IViewInfo vInfo)
		{
			if(vInfo != null)
			{
				if((vInfo as SettingsViewInfo).viewType != null)
				{
					viewType = (vInfo as SettingsViewInfo).viewType;
				}
				else
				{
					hideJusticePacks = (vInfo as SettingsViewInfo).hideJusticePacks;
				}
			}
		}

		private void CreateVisualItem(GameProducts product, StoreItem storeItem = null)
		{
			StoreItem si = null;

			if (storeItem == null)
			{
				si = GetStoreItemByBundleId(product._bundleID);
			}
			else
			{
				si = storeItem;
			}

			if (si == null)
			{
				return;
			}

			GameObject visStoreItem = null;

			// Only revive items get a tile, plus blind-bag packs unless they are hidden. Any other
			// item that is skipped while hiding is on also turns off the packs header.
			if (si.category == StoreItemCategory.REVIVES || (si.category == StoreItemCategory.BLIND_BAG_PACKS && !hideJusticePacks))
			{
				// Attaching the product here lets the buy panel and the purchase handlers read its
				// title, price and ids.
				si.product = product;
				visStoreItem = GameObject.Instantiate(storeItemTemplate, Vector3.zero, Quaternion.identity) as GameObject;
				
				if (si.category == StoreItemCategory.REVIVES)
				{
					visStoreItem.transform.SetParent(revivesContainer.transform);
				}
				else if(si.category == StoreItemCategory.BLIND_BAG_PACKS)
				{
					visStoreItem.transform.SetParent(blindBagsContainer.transform);
				}

				visStoreItem.transform.ResetLocalPosition();
				visStoreItem.transform.ResetLocalScale();
				visStoreItem.GetComponent<VisualStoreItem>().Init(si);
				
				// The lambda captures this call's si, so each tile opens the panel for its own
				// item.
				visStoreItem.GetComponentInChildren<UButton>().onClick.AddListener(() => {ShowBuyPanel(si);});	
			}
			else if (hideJusticePacks)
			{
				justicePacksHeader.SetActive(false);
			}
		}

		/// <summary>
		/// Linear scan that returns the first item whose bundle id matches, or null when none does.
		/// </summary>
		public StoreItem GetStoreItemByBundleId(string bundleId)
		{
			for(int i = 0; i < storeItems.Count; i++)
			{
				if(storeItems[i].bundleId == bundleId)
				{
					return storeItems[i];
				}
			}

			return null;
		}

		private void ShowBuyPanel(StoreItem si)
		{
			SendSwrveItemSelectEvent(si.product._title);

			buyPanelShown = true;
			buyPanel.Init(si);
			buyPanel.gameObject.SetActive(true);
		}

		private void SendSwrveItemSelectEvent(string title)
		{
			string eventName = title;

			// Drops the last "(" and the one character before it, then replaces spaces with
			// underscores. For "Gold Pack (Game)", "(" is at index 10, Substring(0, 9) gives "Gold
			// Pack", and the event sent is "store.select_Gold_Pack".
			if (eventName.LastIndexOf("(", System.StringComparison.Ordinal) != -1)
			{
				eventName = eventName.Substring(0, eventName.LastIndexOf("(", System.StringComparison.Ordinal) - 1);
			}
			eventName = eventName.Replace(" ", "_");
			Swrve.Instance.SendEvent ("store.select_" + eventName);
		}

	#region Back Button

		/// <summary>
		/// Ignored while the buy panel is up. When the store was opened from another screen, it
		/// transitions back only if this is the sole listener. Otherwise it closes itself only when
		/// at least two listeners are registered.
		/// </summary>
		void OnAndroidBackButtonPressed ()
		{
			if (buyPanelShown)
				return;

			if (viewType != null)
			{
				if (GameManager.Instance.AndroidBackButtonListeners <= 1)
				{
					LoadingScreen.TransitionTo(viewType, ViewLayers.Main);
				}
			}
			else
			{
				if (GameManager.Instance.AndroidBackButtonListeners >= 2)
				{
					UIManager.CloseView(this);
				}
			}
		}

	#endregion

		/// <summary>
		/// OnValueChanged is raised first so booster counts refresh before leaving. The view then
		/// returns to the opening screen, or just closes the prompt.
		/// </summary>
		public void Back()
		{
			if (OnValueChanged != null)
			{
				OnValueChanged();
			}

			if (viewType != null)
			{
				LoadingScreen.TransitionTo(viewType, ViewLayers.Main);
			}
			else
			{
				UIManager.CloseView(this);
			}
		}
	}
}
