using System.Collections.Generic;
using Framework;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

// This is what the game knows about a In App Purchase
public class StoreItem : ScriptableObject
{
	[SerializeField]
	private string amazonBundleID, androidBundleID, iosBundleID;

	public string bundleId
	{
		get{
			#if UNITY_ANDROID
				return androidBundleID;
			#elif UNITY_IOS
				return iosBundleID;
			#else
				return androidBundleID;
			#endif
		}
	}

	public GameProducts product;
	public StoreItemCategory category;

	// Visual fields
	public TextureReference productIcon;

	// For blind bag
	public IXSARIA.LevelBlindBagGroup group;

	// For booster
	public int amount;

	public bool hasContent;
	public TextID contentTextId;

	private void OnDestroy ()
	{
		product = null;
	}

	public void Award ()
	{
		if(category == StoreItemCategory.REVIVES){

			Manager<IXSARIA.BoosterInventoryManager>.Instance.AddBooster (IXSARIA.BoostersType.REVIVES, amount);

		    GenericAlertScreen.Pop (LocalizationManager.GetText ("MissionResult", "Completed"),
		        LocalizationManager.GetText ("MissionResult", "Completed"), GenericAlertScreen.AlertType.GENERAL, false);
		}
		else if(category == StoreItemCategory.BLIND_BAG_PACKS)
		{
			List<IXSARIA.BlindBagReward> blindBags = new List<IXSARIA.BlindBagReward>();
			for(int i = 0; i < amount; i++)
			{
				var bb = Manager<IXSARIA.RewardManager>.Instance.GetBlindBagFromGroup(group, false);
				blindBags.Add(bb);
			}

			if(blindBags.Count > 0)
				Manager<IXSARIA.RewardManager>.Instance.GiveBlindBags(blindBags);
		}
	}

}

public class StoreProduct
{
	private VisualStoreItem storeItem;
}
