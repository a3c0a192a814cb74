/*
 * Runs the store popup. On entry it refreshes the coins, and once the ad-free purchase is recorded
 * it hides bankItems[5] and shortens the scroll content from 16 to 14. Each purchase button locks
 * the scene and asks the store to buy the item's price ID. The callback then unlocks the scene,
 * credits the wallet and stops the banner if one is active. Restore re-grants non-consumables the
 * wallet lacks, and leaving the popup asks the main scene to update its coins.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dUIScrollableArea scroll;

	public List<GameObject> bankItems;

	public CoinInfo coinInfo;

	void Awake ()
	{
		Director.InspectPublicField (this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		coinInfo.UpdateCoin();
		if (DataContainer<Data.Root>.Data.gameData.record.PurchaseAdfree)
		{
			// bankItems needs at least six entries here, or the list index throws.
			bankItems[5].gameObject.SetActive(false);
			scroll.ContentLength = 14f;
		}
		else
		{
			scroll.ContentLength = 16f;
		}

		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		Scene.SendMessage<MainSceneHandler>("UpdateCoin");
		BMSoundHelper.Play("popdown");
	}

	void OnEscape()
	{
		Scene.ClosePopup("StorePopup");
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("StorePopup");
	}
	
	void OnClickStoreItem(tk2dUIItem item)
	{
		// The StoreItem sits on the parent of the clicked UI item, and its storeKey selects the
		// shop item.
		StoreItem itm = item.transform.parent.GetComponent<StoreItem>();
		
		ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID(itm.storeKey);
		
		Scene.Lock("Loading...");
		PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (success) => 
		{
			// Unlock comes first in the callback, so the loading lock is released whether or not
			// the purchase succeeded.
			Scene.Unlock();

			if(success)
			{
				Wallet.Gain(itm.ItemKey, itm.RewardCount, "iap");
				Wallet.Save();
	
				// Only store keys containing "coin" play the coin sound and animate the coin
				// count.
				if(itm.storeKey.Contains("coin"))
				{
					BMSoundHelper.Play("coin2");
					coinInfo.UpdateCoinWithAni();
				}

				if(BannerAnchor.BannerActive) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
		});
		BMSoundHelper.Play("button");
	}
	void OnClickAdfree(tk2dUIItem item)
	{
		StoreItem itm = item.transform.parent.GetComponent<StoreItem>();
		
		string key = "adfree";
		ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID(key);
		
		Scene.Lock("Loading...");
		PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (success) => 
		{
			Scene.Unlock();

			if(success)
			{
				Wallet.Gain("adfree", shopItem.rewards[0].count, "iap");
				Wallet.Save();
				
				// Saving this flag is what makes OnEnterPopup hide the ad-free entry on later
				// visits.
				DataContainer<Data.Root>.Data.gameData.record.PurchaseAdfree = true;
				DataContainer<Data.Root>.Data.gameData.SaveContext();
				
				itm.gameObject.SetActive(false);

				// 배너 끄기~
				if(BannerAnchor.BannerActive){
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
		});
		BMSoundHelper.Play("button");
	}
	
	void OnClickRestore(tk2dUIItem item)
	{
		Scene.Lock("Loading");
		PriveLio.Store.UncleBill.RestoreAllPurchases((items)=>{
			Scene.Unlock();

			if(items != null)
			{
				foreach (var i in items)
				{
					ShopItem shop = PriveLio.Context.UncleBill.GetShopItemByPriceID(i);
					// Unknown price IDs and consumables are skipped, so only non-consumable items
					// are restored.
					if (shop == null || shop.consumable)
					{
						Debug.Log("UncleBill.UpdateInventory Skipping Item : " + i);
						continue;
					}
					
					//		현물은 하나만 있어야 한다.
					ShopItem.Package package = shop.rewards[0];
					InventoryItem inv = Wallet.Get(package.itemId);
					// The item is granted only when the wallet has no entry or a zero count for
					// the first reward, so restoring twice does not add it again.
					if (inv == null || inv.count == 0)
					{
						Wallet.Gain(shop, "restore");
						Wallet.Save();
					}	
				}
			}

			// This is set even when items is null, so it records that a restore callback ran, not
			// that anything was restored.
			PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
		});
	}
}
