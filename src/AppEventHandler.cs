/*
 * Runs for the whole session as the hub between the game and the AlleTro.Bridge native layer: it
 * sets the frame rate, signs the player in, answers billing, ad and notification events, and shows
 * interstitials on a timer. Awake wires the Bridge events and marks the object to survive scene
 * loads, and Start then loads the main menu, so the handlers keep running in later scenes. State
 * is shared through SingletonManager.Instance (saved data, flags, UI holders) and through the
 * statics here, which CoinPurchasesManager also reads. Store state is reconciled in one chain:
 * billing connected, product details retrieved, prices set, then owned products synced.
 */
using UnityEngine;

public class AppEventHandler : MonoBehaviour
{
	/// <summary>
	/// Seconds of menu time, summed from Time.deltaTime in Update, before the next timed
	/// interstitial.
	/// </summary>
	public float TimeBetweenAds = 45;

	public enum Account
	{
		AlleTro,
		Wellanor,
		Dradarel,
		JalviTra
	}

	public static string gameName = "Rumble Racing";

	public static readonly string LeaderboardId = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Order matters: OnGameCenterAuth unlocks indexes 0 and 1 from the two coin flags and indexes
	/// 2 to 4 from the three points flags.
	/// </summary>
	public static readonly string[] Achievements = { "achievement_the_coins_collector", "achievement_the_king_of_coins", "achievement_slow_superbike", "achievement_regular_superbike", "achievement_fast_superbike" };

	/// <summary>
	/// The coin packs are consumables, paid out only after Consume succeeds; the doubler and car
	/// products are checked for ownership in UpdateStoreData and granted or revoked to match.
	/// </summary>
	public const string DoubleCoinsId = "com.rumbleracing.doublecoins";
	public const string StackOfCoinsId = "com.rumbleracing.stackofcoins";
	public const string PileOfCoinsId = "com.rumbleracing.pileofcoins";
	public const string VaultOfCoinsId = "com.rumbleracing.vaultofcoins";
	
	public const string SecondCarId = "com.rumbleracing.secondcar";
	public const string ThirdCarId = "com.rumbleracing.thirdcar";
	public const string FourthCarId = "com.rumbleracing.fourthcar";

	public const string UnLockAllId = "com.rumbleracing.unlockall";

	private const string PlayhavenAppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
	private const string PlayhavenAppSecret = "YOUR_PLAYHAVEN_APP_SECRET";

	public static int GamesBetweenAds = 2;

	private readonly int[] NotificationsTime = { 172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000 }; //2 days, 5 days, 7 days, 15 days, 24 days, 1 month, 2 month
	
	/// <summary>
	/// Paired with NotificationsTime by index; both loops run to NotificationsTime.Length, so the
	/// two arrays must keep the same length (seven each).
	/// </summary>
	private readonly string[] NotificationsText = { "This is crazy! What is going on?", "What?! Someone just beat your high score!", "WOOOW! There is some heavy competition, Can you handle it?!", "OMG! How did you do that?! Show me your skills!", "How is this possible?! Check out!", "Hey! Its time to play!", "OMG?! Someone just beat your high score!" };
	
	/// <summary>
	/// Menu ad timer shared by Update and every handler that shows or skips an ad; setting it to 0
	/// restarts the full TimeBetweenAds wait.
	/// </summary>
	public static float totalTime = 0;
	/// <summary>
	/// Set in Awake and read here and in CoinPurchasesManager to choose between native store and ad
	/// calls and direct grants.
	/// </summary>
	public static bool isiOSorAndroid = false;
	
	public static Account account = Account.Wellanor;
	/// <summary>
	/// Limit on sign-in starts counted in SingletonManager.PlayerConnectionAttemps; see
	/// InitAndroid.
	/// </summary>
	private int maxConnectionAttemps = 3;

	private void Awake()
	{
		Application.targetFrameRate = 60;

		// InitAndroid is called on every platform and before isiOSorAndroid is set; it does not
		// read that flag.
		InitAndroid();		
		InitiOS();

		isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.ProductPurchased);
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.ProductConsumed);

		// Coin packs reach the player through OnProductConsumed, every other product through
		// OnTransactionComplete.
		AlleTro.Bridge.OnProductConsumed += OnProductConsumed;
		AlleTro.Bridge.OnTransactionComplete += OnTransactionComplete;

		AlleTro.Bridge.addEventListener(AlleTro.Bridge.BillingSetupFinished);
		// OnBillingConnected removes itself on its first call, so the store sync chain starts once
		// per subscription.
		AlleTro.Bridge.OnBillingConnected += OnBillingConnected;
		
		AlleTro.Bridge.OnShowMoreAppFailed += OnMoreAppsClosed;
		AlleTro.Bridge.OnProductViewDismissed += OnMoreAppsClosed;

		// Keeps this object, its Bridge subscriptions and its pending Invoke alive when Start
		// loads MainMenu.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Start()
	{
		if (isiOSorAndroid)
		{
			// Clears leftover reminders and the icon badge at launch; OnApplicationPause schedules
			// them again when the app is paused.
			AlleTro.Bridge.RequestNotificationPermissions();
			
			AlleTro.Bridge.CancelAllLocalNotifications();
			AlleTro.Bridge.ApplicationIconBadgeNumber(0);
			
			AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", AlleTro.Bridge.FlagNoOptions);
			// Both listener kinds are registered with the Bridge, and each C# delegate below
			// routes one kind to its handler.
			AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.InterstitialAdDisplayListenerHeyzap);
			AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.IncentivizedAdDisplayListenerHeyzap);
			
			AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
		}

		// Invoke finds the method by name, so renaming ShowPromotion stops this five-second
		// delayed interstitial without a compile error.
		this.Invoke("ShowPromotion", 5);
		
		// Loading MainMenu leaves this scene; the object survives because of DontDestroyOnLoad in
		// Awake.
		Application.LoadLevel("MainMenu");
	}
	
	void InitAndroid()
	{
		AlleTro.Bridge.EnableImmersiveMode();

		AlleTro.Bridge.addEventListener(AlleTro.Bridge.GameCenterPlayerAuthenticated);
		AlleTro.Bridge.OnGameCenterAuth += OnGameCenterAuth;

		AlleTro.Bridge.addEventListener(AlleTro.Bridge.PlayerDisconnected);
		AlleTro.Bridge.OnPlayerDisconnected += OnPlayerDisconnected;

		AlleTro.Bridge.addEventListener(AlleTro.Bridge.GameCenterLeaderboardScoreLoaded);
		AlleTro.Bridge.OnScoreLoaded += OnScoreLoaded;
		
		//If Player is already connected, only execute the GameCenterAuth event, dont init again.
		if(AlleTro.Bridge.IsPlayerConnected)
		{
			OnGameCenterAuth(true);
		}
		
		//If GameCenterAuth is true continue trying to connect player in background
		if(SingletonManager.Instance.GameCenterAuth || SingletonManager.Instance.PlayerConnectionAttemps < maxConnectionAttemps)
		{
			// Sign-in starts while the saved auth flag is true, or else only while fewer than
			// maxConnectionAttemps starts have been counted: with 2 counted it becomes 3 and
			// starts; with 3 counted and the flag false it is skipped.
			SingletonManager.Instance.PlayerConnectionAttemps++;
			AlleTro.Bridge.initGameCenterManager();		
		}
	}
	
	void InitiOS()
	{
		//not do anything here
	}
	
	void OnEnable()
	{		
		if(isiOSorAndroid)
		{
			
		}
	}
	
	void OnDisable()
	{
		if(isiOSorAndroid)
		{
			
		}
	}
	
	void OnApplicationQuit()
	{
		SingletonManager.Instance.SaveData();
	}

	void OnApplicationPause(bool paused)
	{
		// On pause: save, schedule the seven reminders, and open the pause menu unless a score,
		// shop, pause or continue screen is already up. On resume: pay a pending social reward
		// once, then clear reminders and badge.
		if(paused)
		{
			SingletonManager.Instance.SaveData();
			
			if (isiOSorAndroid)
			{			
				for (int i = 0; i < NotificationsTime.Length; i++)
				{
					AlleTro.Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
				}
			}

			// When no guiController is registered, the check stops at the first test and no pause
			// menu is opened.
			if (SingletonManager.Instance.guiController && !SingletonManager.Instance.guiController.scoreMenuRoot.activeSelf && !SingletonManager.Instance.guiController.shopMenuRoot.activeSelf && !SingletonManager.Instance.guiController.pauseMenuRoot.activeSelf && !SingletonManager.Instance.guiController.continueGameRoot.activeSelf)
			{
				SingletonManager.Instance.guiController.EnablePauseMenu_Button();
			}
		}
		else
		{
			if (MainMenuManager.instance && MainMenuManager.instance.socialNetworkReward)
			{
				// The flag is cleared before the grant, so a later resume cannot pay the social
				// reward twice.
				MainMenuManager.instance.socialNetworkReward = false;
				SingletonManager.Instance.coinsPurchasesManager.GrantSocialCoins();
			}

			if(isiOSorAndroid)
			{
				AlleTro.Bridge.CancelAllLocalNotifications();
				AlleTro.Bridge.ApplicationIconBadgeNumber(0);
			}
		}		
	}
	
	void OnPlayerDisconnected()
	{
		SingletonManager.Instance.GameCenterAuth = false;
		SingletonManager.Instance.SaveData();
	}

	void ShowPromotion()
	{
		AlleTro.Bridge.showHZInterstitialAd("main-menu");
	}

	/// <summary>
	/// For the "cross" or "more_games" placement after the player has played, it falls back to the
	/// menu interstitial and restarts the ad timer; any other case only clears ShowingMoreGames.
	/// </summary>
	void contentRequestFailedEvent(string placement, string error)
	{
		if(placement == "cross" && SingletonManager.Instance.PlayerHasPlayed)
		{
			AlleTro.Bridge.showHZInterstitialAd("main-menu");
			
			totalTime = 0f;
		}
		else if(placement == "more_games" && SingletonManager.Instance.PlayerHasPlayed)
		{
			AlleTro.Bridge.showHZInterstitialAd("main-menu");
			
			SingletonManager.Instance.ShowingMoreGames = false;
			
			totalTime = 0f;
		}
		else
		{
			SingletonManager.Instance.ShowingMoreGames = false;
		}
	}
	
	/// <summary>
	/// Falls back to the menu interstitial only for a "NoContentTriggeredDismiss" on "cross" or
	/// "more_games" after the player has played; the "cross" branch leaves ShowingMoreGames as it
	/// was.
	/// </summary>
	void contentDismissedEvent(string placement, string dismissType)
	{
		if(placement == "cross" && dismissType == "NoContentTriggeredDismiss" && SingletonManager.Instance.PlayerHasPlayed)
		{
			AlleTro.Bridge.showHZInterstitialAd("main-menu");
			
			totalTime = 0f;
		}
		else if(placement == "more_games" && dismissType == "NoContentTriggeredDismiss" && SingletonManager.Instance.PlayerHasPlayed)
		{
			AlleTro.Bridge.showHZInterstitialAd("main-menu");
			
			SingletonManager.Instance.ShowingMoreGames = false;
			
			totalTime = 0f;
		}
		else
		{
			SingletonManager.Instance.ShowingMoreGames = false;
		}
	}
	
	// The more-apps page of Bridge.showMoreApps was closed or failed: the menu interstitial counts again from zero.
	void OnMoreAppsClosed()
	{
		SingletonManager.Instance.ShowingMoreGames = false;
		
		totalTime = 0f;
	}
	
	void badgeCountRequestSucceededEvent(int badgeCount)
	{
		// Stores the count, then refreshes each of the three UI holders that is registered;
		// missing holders are skipped.
		SingletonManager.Instance.Badge = badgeCount;
		
		if (SingletonManager.Instance.mainMenu)
		{
			SingletonManager.Instance.mainMenu.UpdateBadge();
		}
		
		if (SingletonManager.Instance.upgradeManager)
		{
			SingletonManager.Instance.upgradeManager.UpdateBadge();
		}
		
		if (SingletonManager.Instance.guiController)
		{
			SingletonManager.Instance.guiController.UpdateBadge();
		}
	}
	
	void badgeCountRequestFailedEvent(string error)
	{
		// badge count request failed.
	}		
	
	void Update()
	{
		// The timer stops while the more-games page is showing and counts only in the MainMenu,
		// SelectLevel and CarUpgrades scenes.
		if (isiOSorAndroid && !SingletonManager.Instance.ShowingMoreGames)
		{			
			if (Application.loadedLevelName == "MainMenu" || Application.loadedLevelName == "SelectLevel" || Application.loadedLevelName == "CarUpgrades")
			{
				totalTime += Time.deltaTime;
					
				// The ad fires only while the main menu panel is active; until then totalTime
				// keeps growing, so with the default 45 s a timer that reached 60 s while the
				// panel was hidden fires on the first frame it shows.
				if (totalTime >= TimeBetweenAds && SingletonManager.Instance.mainMenu && SingletonManager.Instance.mainMenu.mainMenuRoot.activeSelf)
				{
					AlleTro.Bridge.showHZInterstitialAd("main-menu");
				
					totalTime = 0;
				}
			}					
		}
		
		if (isiOSorAndroid && Input.GetKeyUp(KeyCode.Escape))
		{
			// A new dialog is created on each Escape key-up; the app quits only in
			// OnQuitDialogComplete on "Yes".
			AlleTro.Dialog dialog = AlleTro.Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
			
			dialog.OnComplete += OnQuitDialogComplete;
		}		
	}
	
	void OnQuitDialogComplete(bool result)
	{
		if (result)
		{
			// The quit path schedules the same reminders as a pause before Application.Quit ends
			// the app.
			for (int i = 0; i < NotificationsTime.Length; i++)
			{
				AlleTro.Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
			}
			
			Application.Quit();
		}
	}	
	
	void OnGameCenterAuth(bool resultIsSucceeded)
	{
		// Stores the result first; the pending leaderboard request and the achievement unlocks
		// below run whether or not sign-in succeeded.
		SingletonManager.Instance.GameCenterAuth = resultIsSucceeded;

		if (resultIsSucceeded)
		{
			// The result arrives in OnScoreLoaded.
			AlleTro.Bridge.loadCurrentPlayerScore(LeaderboardId);
		}
		
		if (SingletonManager.Instance.ShouldShowLeaderboard)
		{
			SingletonManager.Instance.ShouldShowLeaderboard = false;
			
			AlleTro.Bridge.showLeaderboards();
		}
		
		// Achievements earned earlier are kept as saved flags and unlocked again on each sign-in.
		if (SingletonManager.Instance.Coins01Achieve)
		{
			AlleTro.Bridge.UnlockAchievement(Achievements[0]);
		}
		
		if (SingletonManager.Instance.Coins02Achieve)
		{
			AlleTro.Bridge.UnlockAchievement(Achievements[1]);
		}
		
		if (SingletonManager.Instance.Points01Achieve)
		{
			AlleTro.Bridge.UnlockAchievement(Achievements[2]);
		}
		
		if (SingletonManager.Instance.Points02Achieve)
		{
			AlleTro.Bridge.UnlockAchievement(Achievements[3]);
		}
		
		if (SingletonManager.Instance.Points03Achieve)
		{
			AlleTro.Bridge.UnlockAchievement(Achievements[4]);
		}
		
		SingletonManager.Instance.SaveData();
	}	

	public void OnScoreLoaded(bool resultIsSucceeded, int loadedScore) 
	{
		if (resultIsSucceeded)
		{
			Debug.Log("Score: " + loadedScore);
			
			// Keeps the higher of local and remote bests. Local 120, remote 100: local kept, then
			// reported. Local 80, remote 100: local raised to 100 and saved; 100 > 100 is false,
			// so nothing is reported.
			if (loadedScore > SingletonManager.Instance.BestScore)
			{
				SingletonManager.Instance.BestScore = loadedScore;
				
				SingletonManager.Instance.SaveData();
			}

			// Reporting is skipped when the local best is 0 or below.
			if (SingletonManager.Instance.BestScore > 0 && SingletonManager.Instance.BestScore > loadedScore)
			{
				AlleTro.Bridge.reportScore(SingletonManager.Instance.BestScore, LeaderboardId);
			}
		}
	}
	
	void OnTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
	{
		if (isSuccess)
		{
			// Success is handled by product id; coin packs are only consumed here and paid in
			// OnProductConsumed.
			OnProcessingPurchasedProduct(productIdentifier);
		}
		else
		{			
			// Only the listed Bridge error codes show a message; any other failed transaction
			// shows nothing.
			if (error == AlleTro.Bridge.BillingResponseResultBillingUnavailable) 
			{
				AlleTro.Message.Create("Purchase Failed", "In App Purchases are not enabled on this device.");
			}
			else if (error == AlleTro.Bridge.BillingResponseResultItemAlreadyOwned)
			{
				AlleTro.Message.Create("Purchase Failed", "There is a purchase of this product in progress. Please connect the device to the network and restart the game.");		 
			}
			else if (error == AlleTro.Bridge.BillingResponseResultItemUnavailable || error == AlleTro.Bridge.BillingResponseResultDeveloperError || error == AlleTro.Bridge.BillingResponseResultError || error == AlleTro.Bridge.BillingResponseResultItemNotOwned)
			{
				AlleTro.Message.Create("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
			}
		}
	}
	
	void OnRestoreComplete(bool resultIsSucceeded)
	{
		if (resultIsSucceeded)
		{
			AlleTro.Bridge.showMessage("Restore Succeeded", "Your purchase has been restored successfully.");
		}
		else
		{
			AlleTro.Bridge.showMessage("Restore Failed", "An error occurred while restoring your purchase. Please try again later.");
		}
	}
	
	void OnBillingConnected(bool isSuccess)
	{
		// Unsubscribed first so later connection events do not restart product retrieval.
		AlleTro.Bridge.OnBillingConnected -= OnBillingConnected;
					
		if (isSuccess)
		{			
			AlleTro.Bridge.addEventListener(AlleTro.Bridge.RetrieveProductFinished);
			AlleTro.Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
			AlleTro.Bridge.RetrieveProducDetails();
		}
	}
	
	void OnRetriveProductsFinised(bool isSuccess)
	{
		// Removes itself so each retrieval runs its follow-up once.
		AlleTro.Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;
		
		if (isSuccess)
		{
			// SetPrices fills the labels now that product details are loaded; UpdateStoreData then
			// syncs ownership.
			SingletonManager.Instance.coinsPurchasesManager.SetPrices();
			UpdateStoreData();
		}
		else
		{			
			AlleTro.Message.Create("Connection Failed", "An error ocurred while connecting to the network.");
		}	
	}
	
	/// <summary>
	/// Makes saved local ownership match what the store reports. Coin packs still marked purchased
	/// are consumed, which pays them through OnProductConsumed. Each permanent product is applied
	/// if owned and not yet applied, and revoked if applied but not owned; single-car refunds are
	/// skipped while the unlock-all product is owned.
	/// </summary>
	void UpdateStoreData()
	{
		if (AlleTro.Bridge.IsProductPurchased(StackOfCoinsId))
		{
			AlleTro.Bridge.Consume(StackOfCoinsId);
		}
		
		if (AlleTro.Bridge.IsProductPurchased(PileOfCoinsId))
		{
			AlleTro.Bridge.Consume(PileOfCoinsId);
		}

		if (AlleTro.Bridge.IsProductPurchased(VaultOfCoinsId))
		{
			AlleTro.Bridge.Consume(VaultOfCoinsId);
		}
		
		if (AlleTro.Bridge.IsProductPurchased(DoubleCoinsId))
		{			
			// X2Multiplier 1 means the doubler is not applied; any value above 1 counts as
			// applied.
			if (SingletonManager.Instance.X2Multiplier == 1)
			{
				SingletonManager.Instance.coinsPurchasesManager.PurchaseX2Coins();
			}
		}
		else
		{
			if (SingletonManager.Instance.X2Multiplier > 1)
			{
				SingletonManager.Instance.coinsPurchasesManager.RefundX2Coins();
			}
		}		
		
		if (AlleTro.Bridge.IsProductPurchased(SecondCarId))
		{
			if (SingletonManager.Instance.Car01Purchased == 0)
			{
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(1);
			}
		}
		else
		{
			// Without the UnLockAllId test, a player owning only the unlock-all product would lose
			// this car here.
			if (SingletonManager.Instance.Car01Purchased == 1 && !AlleTro.Bridge.IsProductPurchased(UnLockAllId))
			{
				SingletonManager.Instance.carPurchasesManager.RefundCar(1);
			}
		}
		
		if (AlleTro.Bridge.IsProductPurchased(ThirdCarId))
		{
			if (SingletonManager.Instance.Car02Purchased == 0)
			{
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(2);
			}
		}
		else
		{
			if (SingletonManager.Instance.Car02Purchased == 1 && !AlleTro.Bridge.IsProductPurchased(UnLockAllId))
			{
				SingletonManager.Instance.carPurchasesManager.RefundCar(2);
			}
		}
		
		if (AlleTro.Bridge.IsProductPurchased(FourthCarId))
		{
			if (SingletonManager.Instance.Car03Purchased == 0)
			{
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(3);
			}
		}
		else
		{
			if (SingletonManager.Instance.Car03Purchased == 1 && !AlleTro.Bridge.IsProductPurchased(UnLockAllId))
			{
				SingletonManager.Instance.carPurchasesManager.RefundCar(3);
			}
		}	
		
		if (AlleTro.Bridge.IsProductPurchased(UnLockAllId))
		{
			// Example: unlock-all owned, no single-car product owned, flags 0,1,0: the single-car
			// checks change nothing, and PurchaseCar(-1) runs because a flag is 0.
			if (SingletonManager.Instance.Car01Purchased == 0 || SingletonManager.Instance.Car02Purchased == 0 || SingletonManager.Instance.Car03Purchased == 0)
			{
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(-1);
			}
		}		
		else
		{
			// The full revoke runs only when all three flags are 1 and none of the single-car
			// products is owned, after the single-car checks above have already run.
			if (SingletonManager.Instance.Car01Purchased == 1 && SingletonManager.Instance.Car02Purchased == 1 && SingletonManager.Instance.Car03Purchased == 1 && !AlleTro.Bridge.IsProductPurchased(SecondCarId) && !AlleTro.Bridge.IsProductPurchased(ThirdCarId) && !AlleTro.Bridge.IsProductPurchased(FourthCarId))
			{
				SingletonManager.Instance.carPurchasesManager.RefundCar(-1);
			}
		}
	}
	
	void OnProductConsumed(bool isSuccess, string productIdentifier, string error)
	{
		if (isSuccess)
		{
			// Coins are paid only after a successful consume, and only for the three pack ids.
			OnProcessingConsumeProduct(productIdentifier);
		}
		else
		{
			// Same error codes and messages as OnTransactionComplete.
			if (error == AlleTro.Bridge.BillingResponseResultBillingUnavailable) 
			{
				AlleTro.Message.Create("Purchase Failed", "In App Purchases are not enabled on this device.");
			}
			else if (error == AlleTro.Bridge.BillingResponseResultItemAlreadyOwned)
			{
				AlleTro.Message.Create("Purchase Failed", "There is a purchase of this product in progress. Please connect the device to the network and restart the game.");		 
			}
			else if (error == AlleTro.Bridge.BillingResponseResultItemUnavailable || error == AlleTro.Bridge.BillingResponseResultDeveloperError || error == AlleTro.Bridge.BillingResponseResultError || error == AlleTro.Bridge.BillingResponseResultItemNotOwned)
			{
				AlleTro.Message.Create("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
			}
		}
	}	
	
	void OnProcessingPurchasedProduct(string productIdentifier)
	{
		switch (productIdentifier)
		{
			// Permanent products apply at once; the car cases also refresh the main menu's car
			// display.
			case DoubleCoinsId :
				SingletonManager.Instance.coinsPurchasesManager.PurchaseX2Coins();
			break;
			
			case SecondCarId :
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(1);
				SingletonManager.Instance.mainMenu.CheckCarProperties();
			break;
			
			case ThirdCarId :
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(2);
				SingletonManager.Instance.mainMenu.CheckCarProperties();
			break;
			
			case FourthCarId :
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(3);
				SingletonManager.Instance.mainMenu.CheckCarProperties();
			break;
			
			case UnLockAllId :
				SingletonManager.Instance.carPurchasesManager.PurchaseCar(-1);
				SingletonManager.Instance.mainMenu.CheckCarProperties();
			break;
			
			case StackOfCoinsId :
			case PileOfCoinsId :
			case VaultOfCoinsId :
				// Coin packs are consumed first; coins are added in OnProcessingConsumeProduct
				// once OnProductConsumed reports success.
				AlleTro.Bridge.Consume(productIdentifier);
			break;
		}		
	}
	
	void OnProcessingConsumeProduct(string productIdentifier)
	{
		switch (productIdentifier)
		{			
			case StackOfCoinsId :
				SingletonManager.Instance.coinsPurchasesManager.PurchaseFirstPackCoins();
			break;
			
			case PileOfCoinsId :
				SingletonManager.Instance.coinsPurchasesManager.PurchaseSecondPackCoins();
			break;
			
			case VaultOfCoinsId :
				SingletonManager.Instance.coinsPurchasesManager.PurchaseThirdPackCoins();
			break;
		}
	}
	
	/// <summary>
	/// Pauses all audio while the ad is shown and resumes on "hide"; with audio muted the pause
	/// flag is left untouched.
	/// </summary>
	void InterstitialAdDisplayListener(string state, string tag)
	{
		Debug.LogWarning("InterstitialAdDisplayListener, state: " + state + ", tag: " + tag);
		
		if (state.Equals("show"))
		{			
			if (!SingletonManager.Instance.audioManager.AudioMute)
			{
				AudioListener.pause = true;
			}
		}
		else if (state.Equals("hide"))
		{		
			if (!SingletonManager.Instance.audioManager.AudioMute)
			{
				AudioListener.pause = false;
			}
		}
	}
	
	void IncentivizedAdDisplayListener(string state, string tag)
	{
		Debug.LogWarning("IncentivizedAdDisplayListener, state: " + state + ", tag: " + tag);
		
		if (state.Equals("show"))
		{
			if (!SingletonManager.Instance.audioManager.AudioMute)
			{
				AudioListener.pause = true;
			}
			
			// ShowingAd is set for rewarded ads only, not for interstitials.
			SingletonManager.Instance.ShowingAd = true;
		}
		else if (state.Equals("hide"))
		{
			if (!SingletonManager.Instance.audioManager.AudioMute)
			{
				AudioListener.pause = false;
			}
			
			SingletonManager.Instance.ShowingAd = false;
		}
		else if (state.Equals("failed"))
		{
			AlleTro.Bridge.showMessage("No videos available", "We are currently out of videos to show you. Please try again later.");
		}
		else if (state.Equals("incentivized_result_complete"))
		{
			// Payout depends on the tag the rewarded ad was requested with: "free-coins" is the
			// tag PurchaseFreeCoins uses, and "check-point" restarts the level through ResetLevel.
			if (tag.Equals("free-coins"))
			{
				SingletonManager.Instance.coinsPurchasesManager.GrantFreeCoins();
			}
			else if (tag.Equals("check-point"))
			{
				SingletonManager.Instance.levelController.ResetLevel();
			}
		}
		else if (state.Equals("incentivized_result_incomplete"))
		{
			// A skipped "check-point" video ends the level as lost; a skipped "free-coins" video
			// grants nothing.
			if (tag.Equals("check-point"))
			{
				SingletonManager.Instance.levelController.EndLoseLevel(true);
			}
		}
	}	
}
