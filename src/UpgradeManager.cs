/*
 * Runs a garage screen that switches between an upgrades panel and a shop panel and shows four
 * upgrade tracks for the currently selected car. Progress, coins, badge count and price table all
 * live in SingletonManager. This component reads them and writes back only upgrade levels, the
 * badge count and a more-games flag. Start registers the component with SingletonManager, then
 * opens the upgrades panel, and CheckCarProperties rebuilds every level marker, price and coin
 * label from that shared state. Every upgrade button handler ends by calling CheckCarProperties,
 * so the view is redrawn after each attempt. Scene changes go through a ScreenFadeInOut found in
 * the scene.
 */
using UnityEngine;
using AlleTro;

public class UpgradeManager : MonoBehaviour {

	/// <summary>
	/// The shop panel and the upgrades panel are toggled as a pair: opening one hides the other.
	/// </summary>
	public GameObject shopMenuRoot;
	public GameObject upgradesRoot;
	public GameObject topBarRoot;

	public GameObject MoreGamesBadgeLabel;
	public GameObject MoreGamesBadgeSprite;

	/// <summary>
	/// Each upgrade track has a button, a price label and a sprite array indexed by level minus
	/// one. CheckCarProperties shows the sprite for the current level only.
	/// </summary>
	public UIButton torqueOnAirUpgradeButton;
	public GameObject[] torqueOnAirUpgradeSprites;

	public UIButton powerUpgradeButton;
	public GameObject[] powerUpgradeSprites;

	public UIButton fuelUpgradeButton;
	public GameObject[] fuelUpgradeSprites;

	public UIButton controlUpgradeButton;
	public GameObject[] controlUpgradeSprites;

	/// <summary>
	/// SetCoins writes only the _No_Purchases label, and the _Purchase/_No_Purchase object pairs
	/// below are always set to their no-purchase variant.
	/// </summary>
	public UILabel coinsLabel_Purchases;
	public UILabel coinsLabel_No_Purchases;

	public UILabel torqueOnAirUpgrade_Price;
	public UILabel powerUpgrade_Price;
	public UILabel fuelUpgrade_Price;
	public UILabel controlUpgrade_Price;
	public UILabel x2_Price;

	public GameObject topBarButton;

	public UIButton x2_Button; 
	/// <summary>
	/// Indexed by upgrade slot: 0 torque on air, 1 power, 2 fuel, 3 control. These match the
	/// indexUpgrade values passed to DisableButton.
	/// </summary>
	public GameObject[] upgradeCoinSprite;

	public GameObject topBar_Purchase;
	public GameObject topBar_No_Purchase;
	public GameObject x2_Go;
	public GameObject freeCoins_Purchase;
	public GameObject freeCoins_No_Purchase;



	void OnDestroy()
	{
		// Removes the handler so Bridge's event keeps no reference to this component after it is
		// destroyed.
		Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
	}

    private void Start()
    {
		// Registers this instance first so other managers can reach it before the upgrades panel
		// and its prices are built below.
		SingletonManager.Instance.upgradeManager = this;
		SingletonManager.Instance.coinsPurchasesManager.GUISceneController = gameObject;
		EnableUpgrades_Button();
		EnablePurchases();
		SingletonManager.Instance.audioManager.SceneNeedsMute();
    }

	public void SetCoins()
	{
		coinsLabel_No_Purchases.text = (SingletonManager.Instance.CoinsEarned).ToString();
	}

	/// <summary>
	/// Hides the double-coins object and the purchase variant of the free-coins object, leaving
	/// only the no-purchase variant visible.
	/// </summary>
	private void EnablePurchases()
	{
		x2_Go.SetActive(false);
		freeCoins_Purchase.SetActive(false);
		freeCoins_No_Purchase.SetActive(true);
	}

	public void EnableShop_Button()
	{
		shopMenuRoot.gameObject.SetActive(true);
		SingletonManager.Instance.RefreshPanelNGUI(shopMenuRoot);
		// With false, only the top bar button is hidden, and the top bar root stays visible over
		// the shop.
		DisableTopBar(false);
		upgradesRoot.gameObject.SetActive(false);
	}

	public void EnableUpgrades_Button()
	{
		upgradesRoot.gameObject.SetActive(true);

		// A badge of zero or less hides both badge objects. Otherwise the label shows the count.
		if(SingletonManager.Instance.Badge > 0)
		{
			MoreGamesBadgeLabel.SetActive(true);
			MoreGamesBadgeSprite.SetActive(true);
			MoreGamesBadgeLabel.GetComponent<UILabel>().text = SingletonManager.Instance.Badge.ToString();
		}
		else
		{
			MoreGamesBadgeLabel.SetActive(false);
			MoreGamesBadgeSprite.SetActive(false);
		}

		EnableTopBar();

		// A multiplier above 1 marks double coins as already bought, so the button is disabled,
		// greyed and labelled as done.
		if(SingletonManager.Instance.X2Multiplier > 1)
		{
			x2_Button.enabled = false;
			x2_Button.defaultColor = Color.grey;
			x2_Price.text = "DONE!";
		}
		else
		{
			// Off mobile, x2_Price keeps whatever text it already had.
			if(AppEventHandler.isiOSorAndroid)
			{
				// If the store is not loaded yet, a placeholder label is shown and loadStore is
				// requested. The localized price appears only on a later call to this method.
				if(Bridge.IsStoreLoaded)
					x2_Price.text = Bridge.getProductLocalizedPrice(AppEventHandler.DoubleCoinsId);
				else
				{
					x2_Price.text = "BUY";
					Bridge.loadStore();
				}
			}
		}

		// The panel is refreshed after the badge, top bar and double-coins label are set, so the
		// refresh covers those changes.
		SingletonManager.Instance.RefreshPanelNGUI(upgradesRoot);
		shopMenuRoot.gameObject.SetActive(false);

		// Runs last, after the upgrades panel is active, so the level markers and prices are built
		// on the visible panel.
		CheckCarProperties();
	}

	public void UpdateBadge()
	{
		// Shows the badge regardless of its value, unlike EnableUpgrades_Button, which hides it at
		// zero.
		MoreGamesBadgeLabel.SetActive(true);
		MoreGamesBadgeSprite.SetActive(true);
		MoreGamesBadgeLabel.GetComponent<UILabel>().text = SingletonManager.Instance.Badge.ToString();
	}

	void EnableTopBar()
	{
		topBarButton.SetActive(true);
		topBarRoot.SetActive(true);

		topBar_Purchase.SetActive(false);
		topBar_No_Purchase.SetActive(true);

		SingletonManager.Instance.RefreshPanelNGUI(topBarRoot);
	}

	void DisableTopBar(bool complete = true)
	{
		// The default true hides the whole top bar root. False hides only its button.
		if(complete)
		{
			topBarRoot.SetActive(false);
		}
		else
		{
			topBarButton.SetActive(false);
		}
	}

	void CheckCarProperties()
	{
		// Every marker and coin sprite is hidden first, so at most one level sprite per track ends
		// up visible after the switch.
		for(int i = 0; i < upgradeCoinSprite.Length; i++)
		{
			upgradeCoinSprite[i].SetActive(false);
		}

		for(int i = 0; i < torqueOnAirUpgradeSprites.Length; i++)
		{
			torqueOnAirUpgradeSprites[i].SetActive(false);
		}

		for (int i = 0; i < powerUpgradeSprites.Length; i++)
		{
			powerUpgradeSprites[i].SetActive(false);
		}

		for (int i = 0; i < fuelUpgradeSprites.Length; i++)
		{
			fuelUpgradeSprites[i].SetActive(false);
		}


		for (int i = 0; i < controlUpgradeSprites.Length; i++)
		{
			controlUpgradeSprites[i].SetActive(false);
		}

		// All four cases follow one pattern. A level n above 0 lights sprite n-1, and a level
		// below 8 shows prices[n]. For example, power level 3 lights powerUpgradeSprites[2] and
		// shows prices[3]. Level 8 lights index 7, so each sprite array needs at least eight
		// entries and prices needs indices 0 to 7.
		switch(SingletonManager.Instance.indexSelectedCar)
		{
		    case 0 : //UPGRADES CAR 01
					if(SingletonManager.Instance.Car00TorqueOnAir > 0)
						torqueOnAirUpgradeSprites[(SingletonManager.Instance.Car00TorqueOnAir-1)].SetActive(true);
					if(SingletonManager.Instance.Car00Power > 0)
						powerUpgradeSprites[(SingletonManager.Instance.Car00Power-1)].SetActive(true);
					if(SingletonManager.Instance.Car00Fuel > 0)
						fuelUpgradeSprites[SingletonManager.Instance.Car00Fuel-1].SetActive(true);
					if(SingletonManager.Instance.Car00Control > 0)
						controlUpgradeSprites[SingletonManager.Instance.Car00Control-1].SetActive(true);


					// Coins are shown for all four slots before the price checks, because
					// DisableButton hides the coin of any maxed track. Reversing the order would
					// bring a maxed track's coin back.
					upgradeCoinSprite[0].SetActive(true);
					upgradeCoinSprite[1].SetActive(true);
					upgradeCoinSprite[2].SetActive(true);
					upgradeCoinSprite[3].SetActive(true);

					// At level 8 or above the track is treated as maxed: no price lookup is made
					// and the button is disabled instead.
					if(SingletonManager.Instance.Car00TorqueOnAir < 8)
			 			torqueOnAirUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car00TorqueOnAir)]).ToString();
					else
						DisableButton(torqueOnAirUpgradeButton, torqueOnAirUpgrade_Price, 0);  
						
					if(SingletonManager.Instance.Car00Power < 8)
			 			powerUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car00Power)]).ToString();
					else
						DisableButton(powerUpgradeButton, powerUpgrade_Price, 1);

					if(SingletonManager.Instance.Car00Fuel < 8)
			 			fuelUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car00Fuel)]).ToString();
					else
						DisableButton(fuelUpgradeButton, fuelUpgrade_Price, 2);

					if(SingletonManager.Instance.Car00Control < 8) 
			 			controlUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car00Control)]).ToString();
					else
						DisableButton(controlUpgradeButton, controlUpgrade_Price, 3);


		         break;
		    case 1 : //UPGRADES CAR 02

					if(SingletonManager.Instance.Car01TorqueOnAir > 0)
						torqueOnAirUpgradeSprites[(SingletonManager.Instance.Car01TorqueOnAir-1)].SetActive(true);
					if(SingletonManager.Instance.Car01Power > 0)
						powerUpgradeSprites[(SingletonManager.Instance.Car01Power-1)].SetActive(true);
					if(SingletonManager.Instance.Car01Fuel > 0)
						fuelUpgradeSprites[SingletonManager.Instance.Car01Fuel-1].SetActive(true);
					if(SingletonManager.Instance.Car01Control > 0)
						controlUpgradeSprites[SingletonManager.Instance.Car01Control-1].SetActive(true);


					upgradeCoinSprite[0].SetActive(true);
					upgradeCoinSprite[1].SetActive(true);
					upgradeCoinSprite[2].SetActive(true);
					upgradeCoinSprite[3].SetActive(true);

					if(SingletonManager.Instance.Car01TorqueOnAir < 8)
			 			torqueOnAirUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car01TorqueOnAir)]).ToString();
					else
						DisableButton(torqueOnAirUpgradeButton, torqueOnAirUpgrade_Price, 0);  
						
					if(SingletonManager.Instance.Car01Power < 8)
			 			powerUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car01Power)]).ToString();
					else
						DisableButton(powerUpgradeButton, powerUpgrade_Price, 1);

					if(SingletonManager.Instance.Car01Fuel < 8)
			 			fuelUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car01Fuel)]).ToString();
					else
						DisableButton(fuelUpgradeButton, fuelUpgrade_Price, 2);

					if(SingletonManager.Instance.Car01Control < 8) 
			 			controlUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car01Control)]).ToString();
					else
						DisableButton(controlUpgradeButton, controlUpgrade_Price, 3);

		         break;
			case 2 : //UPGRADES CAR 03

					if(SingletonManager.Instance.Car02TorqueOnAir > 0)
						torqueOnAirUpgradeSprites[(SingletonManager.Instance.Car02TorqueOnAir-1)].SetActive(true);
					if(SingletonManager.Instance.Car02Power > 0)
						powerUpgradeSprites[(SingletonManager.Instance.Car02Power-1)].SetActive(true);
					if(SingletonManager.Instance.Car02Fuel > 0)
						fuelUpgradeSprites[SingletonManager.Instance.Car02Fuel-1].SetActive(true);
					if(SingletonManager.Instance.Car02Control > 0)
						controlUpgradeSprites[SingletonManager.Instance.Car02Control-1].SetActive(true);


					upgradeCoinSprite[0].SetActive(true);
					upgradeCoinSprite[1].SetActive(true);
					upgradeCoinSprite[2].SetActive(true);
					upgradeCoinSprite[3].SetActive(true);

					if(SingletonManager.Instance.Car02TorqueOnAir < 8)
			 			torqueOnAirUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car02TorqueOnAir)]).ToString();
					else
						DisableButton(torqueOnAirUpgradeButton, torqueOnAirUpgrade_Price, 0);  
						
					if(SingletonManager.Instance.Car02Power < 8)
			 			powerUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car02Power)]).ToString();
					else
						DisableButton(powerUpgradeButton, powerUpgrade_Price, 1);

					if(SingletonManager.Instance.Car02Fuel < 8)
			 			fuelUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car02Fuel)]).ToString();
					else
						DisableButton(fuelUpgradeButton, fuelUpgrade_Price, 2);

					if(SingletonManager.Instance.Car02Control < 8) 
			 			controlUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car02Control)]).ToString();
					else
						DisableButton(controlUpgradeButton, controlUpgrade_Price, 3);

		         break;
			case 3: //UPGRADES CAR 04

				if(SingletonManager.Instance.Car03TorqueOnAir > 0)
					torqueOnAirUpgradeSprites[(SingletonManager.Instance.Car03TorqueOnAir-1)].SetActive(true);
				if(SingletonManager.Instance.Car03Power > 0)
					powerUpgradeSprites[(SingletonManager.Instance.Car03Power-1)].SetActive(true);
				if(SingletonManager.Instance.Car03Fuel > 0)
					fuelUpgradeSprites[SingletonManager.Instance.Car03Fuel-1].SetActive(true);
				if(SingletonManager.Instance.Car03Control > 0)
					controlUpgradeSprites[SingletonManager.Instance.Car03Control-1].SetActive(true);


				upgradeCoinSprite[0].SetActive(true);
				upgradeCoinSprite[1].SetActive(true);
				upgradeCoinSprite[2].SetActive(true);
				upgradeCoinSprite[3].SetActive(true);

				if(SingletonManager.Instance.Car03TorqueOnAir < 8)
		 			torqueOnAirUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car03TorqueOnAir)]).ToString();
				else
					DisableButton(torqueOnAirUpgradeButton, torqueOnAirUpgrade_Price, 0);  
					
				if(SingletonManager.Instance.Car03Power < 8)
		 			powerUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car03Power)]).ToString();
				else
					DisableButton(powerUpgradeButton, powerUpgrade_Price, 1);

				if(SingletonManager.Instance.Car03Fuel < 8)
		 			fuelUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car03Fuel)]).ToString();
				else
					DisableButton(fuelUpgradeButton, fuelUpgrade_Price, 2);

				if(SingletonManager.Instance.Car03Control < 8) 
		 			controlUpgrade_Price.text = (SingletonManager.Instance.upgradeController.prices[(SingletonManager.Instance.Car03Control)]).ToString();
				else
					DisableButton(controlUpgradeButton, controlUpgrade_Price, 3);
		        break;
		    default:
				// With an unknown car index, all markers and coins stay hidden, the price labels
				// keep their previous text, and SetCoins still runs.
				Debug.LogWarning("Error al upgradear coche, indexCarSelected Erroneo");
				break;
		}

		// Called for every car index, so the coin total is refreshed after each upgrade attempt.
		SetCoins();
	}

	/// <summary>
	/// indexUpgrade selects the slot in upgradeCoinSprite and must be 0 to 3.
	/// </summary>
	void DisableButton(UIButton button, UILabel label, int indexUpgrade)
	{
		label.text = "---";
		button.enabled = false;
		button.defaultColor = Color.grey;
		// Sets the anchor's horizontal relative offset to zero and enables the anchor, so the
		// label's position is recalculated for the dash text.
		label.GetComponent<UIAnchor>().relativeOffset.x = 0f;
		label.GetComponent<UIAnchor>().enabled = true;
		upgradeCoinSprite[indexUpgrade].SetActive(false);
	}

	public void UpgradeTorqueOnAir()
	{
		// CanUpgrade gets the current level of the selected car's track. Only when it returns true
		// is the level raised by one and saved, so a refused upgrade changes nothing.
		if(SingletonManager.Instance.indexSelectedCar == 0)
		{
			//Si es posible upgradear
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car00TorqueOnAir))
			{
				SingletonManager.Instance.Car00TorqueOnAir++;
				SingletonManager.Instance.SaveData();
			}
		}
		else if(SingletonManager.Instance.indexSelectedCar == 1)
		{
			//Si es posible upgradear
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car01TorqueOnAir))
			{
				SingletonManager.Instance.Car01TorqueOnAir++;
				SingletonManager.Instance.SaveData();
			}	
		}
		else if(SingletonManager.Instance.indexSelectedCar == 2)
		{
			//Si es posible upgradear
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car02TorqueOnAir))
			{
				SingletonManager.Instance.Car02TorqueOnAir++;
				SingletonManager.Instance.SaveData();
			}
		}
		else if(SingletonManager.Instance.indexSelectedCar == 3)
		{
			//Si es posible upgradear
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car03TorqueOnAir))
			{
				SingletonManager.Instance.Car03TorqueOnAir++;
				SingletonManager.Instance.SaveData();
			}	
		}

		// Runs whether or not the upgrade happened, and also for a car index outside 0 to 3, where
		// no level changes.
		CheckCarProperties();
		
	}

	public void UpgradePower()
	{
		// Same flow as UpgradeTorqueOnAir, applied to the power level of the selected car.
		if(SingletonManager.Instance.indexSelectedCar == 0)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car00Power))
			{
				SingletonManager.Instance.Car00Power++;
				SingletonManager.Instance.SaveData();
			}	
		}
		else if(SingletonManager.Instance.indexSelectedCar == 1)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car01Power))
			{
				SingletonManager.Instance.Car01Power++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 2)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car02Power))
			{
				SingletonManager.Instance.Car02Power++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 3)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car03Power))
			{
				SingletonManager.Instance.Car03Power++;
				SingletonManager.Instance.SaveData();
			}		
		}

		// Redraws the screen after the attempt, whether or not the level changed.
		CheckCarProperties();
	}

	public void UpgradeFuel()
	{

		// Same flow as UpgradeTorqueOnAir, applied to the fuel level of the selected car.
		if(SingletonManager.Instance.indexSelectedCar == 0)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car00Fuel))
			{
				SingletonManager.Instance.Car00Fuel++;
				SingletonManager.Instance.SaveData();
			}	
		}
		else if(SingletonManager.Instance.indexSelectedCar == 1)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car01Fuel))
			{
				SingletonManager.Instance.Car01Fuel++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 2)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car02Fuel))
			{
				SingletonManager.Instance.Car02Fuel++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 3)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car03Fuel))
			{
				SingletonManager.Instance.Car03Fuel++;
				SingletonManager.Instance.SaveData();
			}		
		}

		CheckCarProperties();
	}

	/// <summary>
	/// Same flow as UpgradeTorqueOnAir, applied to the control level of the selected car.
	/// </summary>
	public void UpgradeControl()
	{
		if(SingletonManager.Instance.indexSelectedCar == 0)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car00Control))
			{
				SingletonManager.Instance.Car00Control++;
				SingletonManager.Instance.SaveData();
			}	
		}
		else if(SingletonManager.Instance.indexSelectedCar == 1)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car01Control))
			{
				SingletonManager.Instance.Car01Control++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 2)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car02Control))
			{
				SingletonManager.Instance.Car02Control++;
				SingletonManager.Instance.SaveData();
			}		
		}
		else if(SingletonManager.Instance.indexSelectedCar == 3)
		{
			if(SingletonManager.Instance.upgradeController.CanUpgrade(SingletonManager.Instance.Car03Control))
			{
				SingletonManager.Instance.Car03Control++;
				SingletonManager.Instance.SaveData();
			}		
		}

		CheckCarProperties();
	}

    public void LoadSingleplayerLevel()
    {
        // Without a ScreenFadeInOut in the scene, only a warning is logged and no level is loaded.
        ScreenFadeInOut s = FindObjectOfType<ScreenFadeInOut>();

		if(s == null)
		{
			Debug.LogWarning("No se encuentra el ScreenFadeInOut añadido a la escena");
			return;
		}

		// Passes the level index stored in SingletonManager to the fade.
		s.FadeOut(SingletonManager.Instance.indexSelectedLevel);
    }

	public void LoadMultiplayerLevel()
	{
		// Off mobile this method does nothing. On mobile it opens the more-apps view rather than
		// loading a level.
		if (AppEventHandler.isiOSorAndroid)
		{
			// Removing the handler before adding it keeps a single subscription when this is
			// called more than once.
			Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
			Bridge.OnShowMoreAppFailed += OnFailedShowMoreApps;
			Bridge.showMoreApps();

			MoreGamesBadgeLabel.SetActive(false);
			MoreGamesBadgeSprite.SetActive(false);

			// The badge is cleared in shared state as well as hidden, so EnableUpgrades_Button
			// keeps it hidden until the count rises again.
			SingletonManager.Instance.ShowingMoreGames = true;
			SingletonManager.Instance.Badge = 0;
		}
	}

	public void OnFailedShowMoreApps()
	{
		// The handler unsubscribes itself, so one failure leads to one fallback call.
		// LoadMultiplayerLevel subscribes it again on its next call.
		Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
		// Falls back to showHZInterstitialAd with the "main-menu" string argument.
		Bridge.showHZInterstitialAd("main-menu");
	}
   
    public void LoadPreviousScene()
    {
		// Same guard as LoadSingleplayerLevel: a missing ScreenFadeInOut logs a warning and
		// cancels the scene change.
		ScreenFadeInOut s = FindObjectOfType<ScreenFadeInOut>();
		
		if(s == null)
		{
			Debug.LogWarning("No se encuentra el ScreenFadeInOut añadido a la escena");
			return;
		}
		
		// This overload takes a scene name instead of the level index used in
		// LoadSingleplayerLevel.
		s.FadeOut("MainMenu");
    }
}
