/*
 * Shows coin-pack prices and turns shop buttons into coin and doubler grants, saving
 * SingletonManager data after each change. Each Buy method starts a store purchase on iOS or
 * Android, where AppEventHandler calls the matching Purchase or Grant method once the store
 * confirms; on other platforms it grants at once. Start registers this instance with
 * SingletonManager so those callbacks can reach it.
 */
using UnityEngine;

public class CoinPurchasesManager : MonoBehaviour
{
	/// <summary>
	/// Indexes 0, 1 and 2 are the stack, pile and vault packs, matching
	/// PurchaseFirst/Second/ThirdPackCoins and the id order in SetPrices.
	/// </summary>
	public ItemPurchase[] coins;
	public ItemPurchase X2;
	public int freeCoins;
	public int socialCoins = 200;

	public AudioClip purchaseSound;
	public GameObject GUISceneController;

	private void Start()
	{
		SingletonManager.Instance.coinsPurchasesManager = this;
		
		SetPrices();
	}
	
	/// <summary>
	/// Three label paths: store ready shows localized prices; store not ready shows "BUY" and
	/// starts loading it, and AppEventHandler calls this again once product details arrive; off
	/// mobile it shows the inspector price with a euro sign.
	/// </summary>
	public void SetPrices()
	{
		if (AppEventHandler.isiOSorAndroid)
		{
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
			{
				string[] productIdList = { AppEventHandler.StackOfCoinsId, AppEventHandler.PileOfCoinsId, AppEventHandler.VaultOfCoinsId };
				
				// On this path coins may hold at most three entries, one per id in productIdList.
				for (int i = 0; i < coins.Length; i++)
				{
					coins[i].priceLabel.text = AlleTro.Bridge.getProductLocalizedPrice(productIdList[i]);
					coins[i].numItemsLabel.text = coins[i].numItems.ToString();
				}
			}
			else
			{
				for (int i = 0; i < coins.Length; i++)
				{
					coins[i].priceLabel.text = "BUY";
					coins[i].numItemsLabel.text = coins[i].numItems.ToString();
				}
				
				AlleTro.Bridge.loadStore();
			}
		}				
		else
		{				
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i].priceLabel.text = coins[i].price.ToString() + "€";
				coins[i].numItemsLabel.text = coins[i].numItems.ToString();			
			}
		}
	}	
	
	public void BuyX2Coins()
	{
		if(AppEventHandler.isiOSorAndroid)
		{			
			// PlayerBuying is set before the store call; the doubler arrives later through
			// AppEventHandler.
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppEventHandler.DoubleCoinsId);
		}
		else
		{			
			PurchaseX2Coins();
		}			
	}	
	
	public void PurchaseX2Coins()
	{
		// Only raises 1 to 2, so a repeat purchase or store sync leaves it at 2; the sound and the
		// "DONE!" button update still run.
		if (SingletonManager.Instance.X2Multiplier == 1)
		{
			SingletonManager.Instance.X2Multiplier = SingletonManager.Instance.X2Multiplier + 1;
		}

		SingletonManager.Instance.SaveData();

		PlayPurchaseSound();
		
		if (SingletonManager.Instance.upgradeManager)
		{
			SingletonManager.Instance.upgradeManager.x2_Button.enabled = false;
			SingletonManager.Instance.upgradeManager.x2_Button.defaultColor = Color.grey;
			SingletonManager.Instance.upgradeManager.x2_Price.text = "DONE!";
		}
	}
	
	public void RefundX2Coins()
	{
		SingletonManager.Instance.X2Multiplier = 1;
		
		SingletonManager.Instance.SaveData();
	}
	
	public void PurchaseFreeCoins()
	{
		if(AppEventHandler.isiOSorAndroid)
		{			
			AlleTro.Bridge.showHZIncentivizedAd("free-coins");
		}
		else
		{			
			GrantFreeCoins();
		}			
	}
	
	public void GrantFreeCoins()
	{
		SingletonManager.Instance.CoinsEarned = SingletonManager.Instance.CoinsEarned + freeCoins;
		SingletonManager.Instance.SaveData();
		
		PlayPurchaseSound();

		// SendMessage calls SetCoins by name on that object so the coin display refreshes.
		GUISceneController.SendMessage("SetCoins");
	}
	
	public void GrantSocialCoins()
	{
		SingletonManager.Instance.CoinsEarned = SingletonManager.Instance.CoinsEarned + socialCoins;
		SingletonManager.Instance.SaveData();
		
		PlayPurchaseSound();
		
		GUISceneController.SendMessage("SetCoins");
	}	
	
	public void BuyFirstPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid)
		{			
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppEventHandler.StackOfCoinsId);
		}
		else
		{			
			PurchaseFirstPackCoins();
		}			
	}	
	
	public void PurchaseFirstPackCoins()
	{
		SingletonManager.Instance.CoinsEarned = SingletonManager.Instance.CoinsEarned + coins[0].numItems;
		SingletonManager.Instance.SaveData();
		
		PlayPurchaseSound();
		
		GUISceneController.SendMessage("SetCoins");
	}	
	
	public void BuySecondPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid)
		{			
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppEventHandler.PileOfCoinsId);
		}
		else
		{			
			PurchaseSecondPackCoins();
		}			
	}		
	
	public void PurchaseSecondPackCoins()
	{
		SingletonManager.Instance.CoinsEarned = SingletonManager.Instance.CoinsEarned + coins[1].numItems;
		SingletonManager.Instance.SaveData();
		
		PlayPurchaseSound();
		
		GUISceneController.SendMessage("SetCoins");
	}
	
	public void BuyThirdPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid)
		{			
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct(AppEventHandler.VaultOfCoinsId);
		}
		else
		{			
			PurchaseThirdPackCoins();
		}			
	}		
	
	public void PurchaseThirdPackCoins()
	{
		SingletonManager.Instance.CoinsEarned = SingletonManager.Instance.CoinsEarned + coins[2].numItems;
		SingletonManager.Instance.SaveData();
		
		PlayPurchaseSound();
		
		GUISceneController.SendMessage("SetCoins");
	}	
	
	void PlayPurchaseSound()
	{
		SingletonManager.Instance.audioManager.Play(purchaseSound, Vector3.zero, false);
	}		
}
