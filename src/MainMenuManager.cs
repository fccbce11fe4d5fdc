/*
 * Drives the main menu scene. It switches among the main, options and shop panels and the top bar,
 * and lets the player step through cars while the camera glides to each car's viewpoint. It also
 * shows the selected car's upgrade levels and either its price or a play arrow. Start reads the
 * stored car index and sound settings from SingletonManager and captures the camera pose; Update
 * then eases the camera toward nextCamPosition and, once it arrives with the main panel open,
 * re-enables the arrows and play button and refreshes the car display. canMove blocks a car change
 * while a glide is under way, and play either fades to the next scene or tries to buy the locked
 * car.
 */
using System;
using UnityEngine;
using AlleTro;

public class MainMenuManager : MonoBehaviour
{
	[Header("NGUI - Panels")]
	public GameObject optionsMenuRoot;
	public GameObject mainMenuRoot;
	public GameObject shopMenuRoot;
	public GameObject backgroundRoot;
	public GameObject topBarRoot;

	public GameObject MoreGamesBadgeLabel;
	public GameObject MoreGamesBadgeSprite;

	/// <summary>
	/// One sprite per upgrade level in each of the four arrays; CheckCarProperties shows only the
	/// sprite at index level−1, so each array needs at least as many entries as the highest stored
	/// level.
	/// </summary>
	public Transform[] lifeUpgradeSprites;
	public Transform[] powerUpgradeSprites;
	public Transform[] fuelUpgradeSprites;
	public Transform[] controlUpgradeSprites;

	/// <summary>
	/// Index of the car on display; it also indexes cameraPositions and chooses which Car0N fields
	/// CheckCarProperties reads.
	/// </summary>
	int indexSelectedCar;

	/// <summary>
	/// Set in Awake so other objects can reach the live menu; a later instance replaces it.
	/// </summary>
	public static MainMenuManager instance = null;

	[Space(10)]

	public UILabel coinsLabeliOS;
	public UILabel coinsLabelAndroid;
	public GameObject topBarButton;
	public UILabel carPrice;
	public GameObject playArrow;
	public UIButton playButton;
	public GameObject soundOn;
	public GameObject soundOff;

	/// <summary>
	/// One viewpoint per car, in the same order as the car indices; NextCar and PreviusCar wrap
	/// around its length.
	/// </summary>
	public Transform[] cameraPositions;
	Transform nextCamPosition;
	/// <summary>
	/// Working camera pose: Update copies it onto the main camera, then moves it a step toward
	/// nextCamPosition.
	/// </summary>
	Vector3 camPosition;
	Quaternion camRotation;
	/// <summary>
	/// False while the camera is gliding or another panel is open; NextCar and PreviusCar do
	/// nothing until Update sets it back to true.
	/// </summary>
	public bool canMove;
	float currTime;
	/// <summary>
	/// Interpolation factor that grows each frame of a glide and is reset to 0 when the camera
	/// arrives.
	/// </summary>
	float timeStopNormalize = 0;

	public UIButton unlockAllButton;
	public UISprite unlockLabel;
	public GameObject unlockAll;

	/// <summary>
	/// True until the first glide ends, which makes the opening glide ten times slower than later
	/// ones.
	/// </summary>
	bool	intro = true;

	private MainMenuSoundController mMSController;
	CarsPurchasesManager cPurchases;
	/// <summary>
	/// Whether the selected car is owned; set by CheckIfCanPlay and read by LoadSelectLevelMenu to
	/// choose between playing and buying.
	/// </summary>
	bool canPlay;

	public UIButton leftArrow;
	public UIButton rigthArrow;

	public GameObject facebookButton;
	public GameObject twitterButton;
	public GameObject googlePlusButton;

	[HideInInspector]
	public bool socialNetworkReward;

	public UISprite optionsButton;
	public UISprite homeButton;

	public GameObject topBar_Purchase;
	public GameObject topBar_No_Purchase;

	/// <summary>
	/// Filled by checkPackageInstalled; when true, the Facebook and Twitter click handlers open the
	/// installed app rather than the web page.
	/// </summary>
	static bool twitterInstalled, facebookInstalled, googlePlusInstalled;

	public GameObject restoreButton;

	/// <summary>
	/// Android package names passed to the install check and compared in checkPackageInstalled.
	/// </summary>
	static string facebookURL = "com.facebook.katana";
	static string twitterURL = "com.twitter.android";
	static string googlePlusURL = "com.google.android.apps.plus";

    void Awake()
    {
        instance = this;
    }

	void OnDestroy(){
		// Removes the more-games failure handler so the bridge does not call back into a destroyed
		// menu.
		AlleTro.Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
	}
    void Start()
    {
    	// Sets up the Android layout: the Android coin label is shown, the iOS one and the restore
    	// button are hidden.
    	restoreButton.SetActive(false);
    	googlePlusButton.SetActive(true);
    	coinsLabelAndroid.transform.parent.gameObject.SetActive(true);
    	coinsLabeliOS.transform.parent.gameObject.SetActive(false);
		Purchases();

		// Resets the time scale in case an earlier scene left the game paused.
		Time.timeScale = 1;
		timeStopNormalize = 0;
    	
    	SingletonManager.Instance.mainMenu = this;
    	EnableMainMenu_Button();

    	// The stored car index must be loaded before CheckCarProperties and before nextCamPosition
    	// is picked, since both index with it.
    	indexSelectedCar = SingletonManager.Instance.indexSelectedCar;
		CheckCarProperties();

		// The glide starts from wherever the camera sits in the scene, so the first frames ease
		// from that pose to the stored car's viewpoint.
		camPosition = Camera.main.transform.position;
		camRotation = Camera.main.transform.rotation;

		canMove = true;

		nextCamPosition = cameraPositions [indexSelectedCar];

		//gameObject that has the script where we construct our car
		cPurchases = GameObject.Find("CarPurchasesManager").GetComponent<CarsPurchasesManager>();

		// The engine sound matches the stored car from the start; NextCar and PreviusCar change it
		// afterwards.
		mMSController = GetComponent<MainMenuSoundController>();
		mMSController.ChangeCarEngineSound(SingletonManager.Instance.indexSelectedCar);

		SingletonManager.Instance.audioManager.SceneNeedsMute();
		CheckInitAudio();

		EnableSocialNetworksButtons();

		DisableUnlockAllButton();
    }

    void Update()
    {
        // Glides while the real camera is more than 0.1 units from the target. The camera gets
        // last frame's pose, then the pose moves by a factor that keeps growing: 0.01 per second
        // in the intro, about 0.00017 a frame at 60 frames per second, and 0.1 per second
        // afterwards. Each step covers that fraction of the remaining gap, so steps speed up as
        // the factor rises.
        if ((nextCamPosition.position - Camera.main.transform.position).magnitude > 0.1f)
        {
            Camera.main.transform.position = camPosition;
            Camera.main.transform.rotation = camRotation;

            if (intro)
            {
            	timeStopNormalize += Time.deltaTime * 0.01f;
            }
            else
            {
            	timeStopNormalize += Time.deltaTime * 0.1f;
            }

            camPosition.x = Mathf.Lerp(camPosition.x, nextCamPosition.position.x, timeStopNormalize);
            camPosition.y = Mathf.Lerp(camPosition.y, nextCamPosition.position.y, timeStopNormalize);
            camPosition.z = Mathf.Lerp(camPosition.z, nextCamPosition.position.z, timeStopNormalize);
            camRotation = Quaternion.Slerp(camRotation, nextCamPosition.rotation, timeStopNormalize);
        }
        else if(mainMenuRoot.activeSelf)
        {
			leftArrow.enabled = true;
			rigthArrow.enabled = true;
			playButton.enabled = true;
			intro = false;

			CheckCarProperties();
	        
	        canMove = true;
	        timeStopNormalize = 0;
	        currTime = 0;
        }

    }

    /// <summary>
    /// Only the Android label is filled, matching the layout chosen in Start.
    /// </summary>
    void SetCoins()
    {
    	coinsLabelAndroid.text = SingletonManager.Instance.CoinsEarned.ToString();
    }

    /// <summary>
    /// Shows the options panel, hides the other panels and the whole top bar, and blocks car
    /// changes while it is open.
    /// </summary>
    public void EnableOptions_Button()
    {
    	optionsMenuRoot.SetActive(true);
    	SingletonManager.Instance.RefreshPanelNGUI(optionsMenuRoot);
    	homeButton.color = Color.white;

    	SingletonManager.Instance.audioManager.SwitchSoundSprites(soundOn, soundOff);

    	mainMenuRoot.SetActive(false);
    	shopMenuRoot.SetActive(false);

    	DisableTopBar();

    	canMove = false;
    }

    void Purchases()
    {
    	unlockAll.SetActive(false);

    }

    /// <summary>
    /// Shows the main panel and top bar, refreshes coins, and shows the more-games badge only when
    /// the stored count is above zero. It does not set canMove; Update does that once the camera is
    /// at rest.
    /// </summary>
    public void EnableMainMenu_Button()
    {
    	mainMenuRoot.SetActive(true);
    	SingletonManager.Instance.RefreshPanelNGUI(mainMenuRoot);
    	optionsButton.color = Color.white;

    	optionsMenuRoot.SetActive(false); 
    	shopMenuRoot.SetActive(false);

    	backgroundRoot.SetActive(false);

    	EnableTopBar();
    	SetCoins();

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
    }

    /// <summary>
    /// Shows the badge and its count without checking whether the count is above zero.
    /// </summary>
    public void UpdateBadge()
	{
		MoreGamesBadgeLabel.SetActive(true);
		MoreGamesBadgeSprite.SetActive(true);
		MoreGamesBadgeLabel.GetComponent<UILabel>().text = SingletonManager.Instance.Badge.ToString();
	}

    /// <summary>
    /// Prices are set before the shop panel is shown. DisableTopBar(false) keeps the top bar but
    /// hides its button.
    /// </summary>
    public void EnableShop_Button()
    {
    	SingletonManager.Instance.coinsPurchasesManager.SetPrices();

    	shopMenuRoot.SetActive(true);
    	backgroundRoot.SetActive(true);
    	SingletonManager.Instance.RefreshPanelNGUI(shopMenuRoot);

    	mainMenuRoot.SetActive(false);
    	optionsMenuRoot.SetActive(false);

    	DisableTopBar(false);

    	canMove = false;
    }

    void EnableTopBar()
    {
    	topBarRoot.SetActive(true);
    	topBarButton.SetActive(true);
    	topBar_Purchase.SetActive(false);
    	topBar_No_Purchase.SetActive(true);
  		SingletonManager.Instance.RefreshPanelNGUI(topBarRoot);
    }

    /// <summary>
    /// With complete true the whole top bar is hidden; with false only topBarButton is hidden.
    /// </summary>
    void DisableTopBar(bool complete = true)
    {
    	if (complete)
    	{
    		topBarRoot.SetActive(false);
    	}
    	else
    	{
    		topBarButton.SetActive(false);
    	}
    }

    public void LoadSelectLevelMenu()
    {
        //Si en la escena hay un objeto ScreenFadeInOut
        //Le decimos que cargue lo que esté puesto en los campos de indexSelectedCar y indexSelectedLevel
        //Si no, lo cargamos directamente
        ScreenFadeInOut screenFade = FindObjectOfType<ScreenFadeInOut>();

        // Without a fade object only a warning is logged, so neither playing nor buying happens.
        if (screenFade == null)
        {
            Debug.LogWarning("No se encuentra el ScreenFadeInOut añadido a la escena");
		}
		else
		{   
			// An owned car saves its index to SingletonManager and fades out; a locked car goes to
			// a purchase attempt instead.
			if(canPlay)
			{
	            canMove = false;

				SingletonManager.Instance.indexSelectedCar = indexSelectedCar;

	            // A first-time player fades to level 1 by build index; others fade to the
	            // CarUpgrades scene by name. Both paths store level 1.
	            if (SingletonManager.Instance.IsFirstTimePlaying == 1)
				{
	            	SingletonManager.Instance.indexSelectedLevel = 1;
					screenFade.FadeOut(SingletonManager.Instance.indexSelectedLevel);
				}
				else
				{
					// It's not the first time, so play will take to the CarUpgrades Level (SelectLevel has been deleted)
					SingletonManager.Instance.indexSelectedLevel = 1;
					screenFade.FadeOut("CarUpgrades");
				}
			}
			else
			{
				// On success the coins are refreshed and CheckIfCanPlay(-1) marks the car
				// playable, since any value other than 0 counts as owned.
				if(cPurchases.TryToPurchase(indexSelectedCar)){
					SetCoins();
					CheckIfCanPlay(-1);
				}
			}
		}
    }

    public void UnlockAllCars()
    {
    	// Passes -1 to TryToPurchase instead of a car index; what that buys is decided in the
    	// purchase manager.
    	SingletonManager.Instance.carPurchasesManager.TryToPurchase(-1);
    }

    public void DisableUnlockAllButton()
    {
    	// Greys out and disables the button only when the Car01, Car02 and Car03 flags are all 1;
    	// Car00 is not checked.
    	if (SingletonManager.Instance.Car01Purchased == 1 && SingletonManager.Instance.Car02Purchased == 1 && SingletonManager.Instance.Car03Purchased == 1)
    	{
    		unlockAllButton.state = UIButtonColor.State.Disabled;
       		unlockAllButton.collider.enabled = false;
    		unlockLabel.color = new Color(.5f,.5f,.5f,.8f);
    	}
    }

    public void CheckCarProperties()
    {
		// All level sprites are hidden first, so only the current car's levels remain visible.
		for (int i = 0; i < lifeUpgradeSprites.Length; i++)
		{
			lifeUpgradeSprites[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < powerUpgradeSprites.Length; i++)
		{
			powerUpgradeSprites[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < fuelUpgradeSprites.Length; i++)
		{
			fuelUpgradeSprites[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < controlUpgradeSprites.Length; i++)
		{
			controlUpgradeSprites[i].gameObject.SetActive(false);
		}

    	// Each case reads one car's purchase flag and four levels. A level of 0 shows no sprite
    	// and a level n shows sprite n−1, so Car01Power 3 shows powerUpgradeSprites[2]. An index
    	// outside 0–3 matches no case, leaving every sprite hidden and canPlay unchanged.
    	switch (indexSelectedCar)
    	{
    		case 0:
				CheckIfCanPlay(SingletonManager.Instance.Car00Purchased);

	    		// TorqueOnAir is shown in the lifeUpgradeSprites row.
	    		if (SingletonManager.Instance.Car00TorqueOnAir > 0)
	    		{
	    			lifeUpgradeSprites[SingletonManager.Instance.Car00TorqueOnAir - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car00Power > 0)
	    		{
	    			powerUpgradeSprites[SingletonManager.Instance.Car00Power - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car00Fuel > 0)
	    		{
	    			fuelUpgradeSprites[SingletonManager.Instance.Car00Fuel - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car00Control > 0)
	    		{
	    			controlUpgradeSprites[SingletonManager.Instance.Car00Control - 1].gameObject.SetActive(true);
	    		}

    		break;

    		case 1:
				CheckIfCanPlay(SingletonManager.Instance.Car01Purchased);

	    		if (SingletonManager.Instance.Car01TorqueOnAir > 0)
	    		{
	    			lifeUpgradeSprites[SingletonManager.Instance.Car01TorqueOnAir - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car01Power > 0)
	    		{
	    			powerUpgradeSprites[SingletonManager.Instance.Car01Power - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car01Fuel > 0)
	    		{
	    			fuelUpgradeSprites[SingletonManager.Instance.Car01Fuel - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car01Control > 0)
	    		{
	    			controlUpgradeSprites[SingletonManager.Instance.Car01Control - 1].gameObject.SetActive(true);
	    		}

    		break;

    		case 2:
				CheckIfCanPlay(SingletonManager.Instance.Car02Purchased);

	    		if (SingletonManager.Instance.Car02TorqueOnAir > 0)
	    		{
	    			lifeUpgradeSprites[SingletonManager.Instance.Car02TorqueOnAir - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car02Power > 0)
	    		{
	    			powerUpgradeSprites[SingletonManager.Instance.Car02Power - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car02Fuel > 0)
	    		{
	    			fuelUpgradeSprites[SingletonManager.Instance.Car02Fuel - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car02Control > 0)
	    		{
	    			controlUpgradeSprites[SingletonManager.Instance.Car02Control - 1].gameObject.SetActive(true);
	    		}

    		break;

    		case 3:
				CheckIfCanPlay(SingletonManager.Instance.Car03Purchased);

    			if (SingletonManager.Instance.Car03TorqueOnAir > 0)
	    		{
	    			lifeUpgradeSprites[SingletonManager.Instance.Car03TorqueOnAir - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car03Power > 0)
	    		{
	    			powerUpgradeSprites[SingletonManager.Instance.Car03Power - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car03Fuel > 0)
	    		{
	    			fuelUpgradeSprites[SingletonManager.Instance.Car03Fuel - 1].gameObject.SetActive(true);
	    		}
	    		if (SingletonManager.Instance.Car03Control > 0)
	    		{
	    			controlUpgradeSprites[SingletonManager.Instance.Car03Control - 1].gameObject.SetActive(true);
	    		}

    		break;
    	}
    }

    /// <summary>
    /// 0 means not owned; any other value means owned.
    /// </summary>
    void CheckIfCanPlay(int isCarPurchased)
    {
    	if (isCarPurchased == 0)
    	{
    		canPlay = false;

    		playArrow.SetActive(false);
    		carPrice.enabled = true;

    		// One once more time, this is neccessary to load prices again when you enters MainMencu scene for the second time.
    		// If nto prices will aprear as ###
    		if (Bridge.IsStoreLoaded && Bridge.IsConnected)
    		{
    			// The price text comes from the purchase manager only once the store is loaded and
    			// connected; otherwise a store load is started and the label keeps its current
    			// text.
    			carPrice.text = SingletonManager.Instance.carPurchasesManager.GetPrice(indexSelectedCar);
    		}
    		else
    		{
    			Bridge.loadStore();
    		}
		}
		else
		{
			canPlay = true;

			playArrow.SetActive(true);
			carPrice.enabled = false;
		}
	}

    public void NextCar()
    {
		// Moves forward and wraps: with four positions, index 3 goes to 0. Nothing happens while
		// canMove is false.
		if (indexSelectedCar < cameraPositions.Length-1)
		{
	    	if (canMove)
    		{
    			mMSController.PlayYawSound();

		    	// Locks movement and the play and arrow buttons until Update sees the camera
		    	// arrive.
		    	canMove = false;
		    	indexSelectedCar++;
		    	nextCamPosition = cameraPositions[indexSelectedCar];
				playButton.enabled = false;
				leftArrow.enabled = false;
				rigthArrow.enabled = false;
				mMSController.ChangeCarEngineSound(indexSelectedCar);
    		}
		}
    	else
    	{
    		if (canMove)
    		{
    			mMSController.PlayYawSound();

    			canMove = false;
		    	indexSelectedCar = 0;
		    	nextCamPosition = cameraPositions[indexSelectedCar];
				playButton.enabled = false;
				leftArrow.enabled = false;
				rigthArrow.enabled = false;
				mMSController.ChangeCarEngineSound(indexSelectedCar);
   			}
   		}
    }

    public void PreviusCar()
    {
		// Mirror of NextCar: from index 0 it wraps to the last position.
		if (indexSelectedCar > 0)
		{
    		if (canMove)
    		{
    			mMSController.PlayYawSound();

		    	canMove = false;
		    	indexSelectedCar--;
		    	nextCamPosition = cameraPositions[indexSelectedCar];
				playButton.enabled = false;
				leftArrow.enabled = false;
				rigthArrow.enabled = false;
				mMSController.ChangeCarEngineSound(indexSelectedCar);
    		}
    	}
    	else
    	{
    		if (canMove)
    		{
    			mMSController.PlayYawSound();

    			canMove = false;
		    	indexSelectedCar = cameraPositions.Length-1;
		    	nextCamPosition = cameraPositions[indexSelectedCar];
				playButton.enabled = false;
				leftArrow.enabled = false;
				rigthArrow.enabled = false;
				mMSController.ChangeCarEngineSound(indexSelectedCar);
   			}
   		}
    }

    public void SwitchSound()
    {
    	// The switch's result is stored as 1 or 0 so the setting persists, then the on/off sprites
    	// are updated to match.
    	if(SingletonManager.Instance.audioManager.SwitchOnOffMusic(false, true))
    	{
    		SingletonManager.Instance.IsSoundEnabled = 1;
    	}
    	else
    	{
    		SingletonManager.Instance.IsSoundEnabled = 0;
    	}

    	SingletonManager.Instance.audioManager.SwitchSoundSprites(soundOn, soundOff);
    }

    public void ShowLeaderboards()
	{
		// Shows the leaderboard when signed in; otherwise it asks the player, and OnDialogComplete
		// starts sign-in on yes.
		if(SingletonManager.Instance.GameCenterAuth)
		{
        	Bridge.showLeaderboard (AppEventHandler.LeaderboardId);
		}
        else
        {
			Dialog d = Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboards. Do you want to login now?", "Yes", "No");
			d.OnComplete += OnDialogComplete;
        }
	}

	public void RateUs()
	{
		UniRate.Instance.RateIfNetworkAvailable();
	}

	public void SendFeedback()
	{
		String email = "support@truckstudio.example";
        String subject = "Stunt Monster Truck Racing feedback! v1.2.0";

        // The platform tag is appended to the subject before it is handed to the mail bridge.
        subject += " (Android)";
        Bridge.sendMail( subject, email );
	}

	public void Restore()
	{
		Bridge.restorePurchases();
	}

	public void ShowMoreGames()
	{
		// Only on iOS or Android. The failure handler is removed before it is added, so repeated
		// presses leave a single subscription. Opening the apps clears the badge count to 0.
		if (AppEventHandler.isiOSorAndroid)
		{
			AlleTro.Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
			AlleTro.Bridge.OnShowMoreAppFailed += OnFailedShowMoreApps;
	        AlleTro.Bridge.showMoreApps();

			MoreGamesBadgeLabel.SetActive(false);
			MoreGamesBadgeSprite.SetActive(false);
	        SingletonManager.Instance.ShowingMoreGames = true;
			SingletonManager.Instance.Badge = 0;
		}
	}

	public void OnFailedShowMoreApps()
	{
		// Unsubscribes first, so a later failure is handled only after ShowMoreGames subscribes
		// again, then shows an interstitial in place of the apps.
		AlleTro.Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
	    AlleTro.Bridge.showHZInterstitialAd("main-menu");
	}

	void CheckInitAudio()
    {
    	// When sound is stored off, the music switch is applied and the icons refreshed. Otherwise
    	// music starts only if SourceMusicBegan is false, so returning to the menu does not
    	// restart it.
    	if(SingletonManager.Instance.IsSoundEnabled == 0)
    	{
    		SingletonManager.Instance.audioManager.SwitchOnOffMusic(true, true);
    		SingletonManager.Instance.audioManager.SwitchSoundSprites(soundOn, soundOff);
    	}   	
    	else
    	{
			if (!SingletonManager.Instance.audioManager.SourceMusicBegan)
			{
				SingletonManager.Instance.audioManager.SourceMusicBegan = true;
				SingletonManager.Instance.audioManager.PlayMusic(true);
			}
			SingletonManager.Instance.audioManager.SwitchSoundSprites(soundOn, soundOff);
    	}
    }

    public bool CanMove
    {
    	set { canMove = value; }

    	get { return canMove; }
    }

	void OnDialogComplete( bool result )
	{
		// Only a yes answer acts: it resets connection attempts, flags the leaderboard to show,
		// and starts sign-in.
		if(result) {
			SingletonManager.Instance.PlayerConnectionAttemps = 0;
			SingletonManager.Instance.ShouldShowLeaderboard = true;
			Bridge.initGameCenterManager();
		} 
	}

	/// <summary>
	/// This is static, so the install listener is registered and the package checks run once per
	/// app process, not on each load of the menu scene. The listener and the flags it sets are
	/// static too, so every later menu reads the results.
	/// </summary>
	static bool SocialChecked;
	/// <summary>
	/// Each button shows unless SingletonManager has it saved as dismissed. The install listener is
	/// registered and install checks are requested only on the first call, and only for buttons
	/// that are showing.
	/// </summary>
	public void EnableSocialNetworksButtons()
	{
		if(!SocialChecked) {
			Bridge.addEventListener(Bridge.PackageInstalled);
		    Bridge.OnPackageInstalled += checkPackageInstalled;
		}

		if(!SingletonManager.LoadFacebookButton()) {
			facebookButton.SetActive(true);
			if(!SocialChecked)
		   		Bridge.CheckIsPackageInstalled(facebookURL);
		}
		else
			facebookButton.SetActive(false);
		    
		if(!SingletonManager.LoadTwitterButton()) {
			twitterButton.SetActive(true);
			if(!SocialChecked)
			    Bridge.CheckIsPackageInstalled(twitterURL);
		}
		else
			twitterButton.SetActive(false);

		if(!SingletonManager.LoadGooglePlusButton()) {
			googlePlusButton.SetActive(true);
			if(!SocialChecked)
				Bridge.CheckIsPackageInstalled(googlePlusURL);
		}
		else
			googlePlusButton.SetActive(false);

		SocialChecked = true;
    }

	static void checkPackageInstalled(string packageName, bool result)
	{
		// Matches the reported package name to one of the three flags; any other name is ignored.
		if (packageName == facebookURL)
			facebookInstalled = result;
		else if (packageName == twitterURL)
			twitterInstalled = result;
		else if (packageName == googlePlusURL)
			googlePlusInstalled = result;
	}

	/// <summary>
	/// Hides the button and saves the dismissal, so EnableSocialNetworksButtons keeps it hidden on
	/// later loads.
	/// </summary>
	public void DisableFacebookButton()
	{
		facebookButton.SetActive(false);
		SingletonManager.SaveFacebookButton(true);
	}

	public void DisableTwitterButton()
	{
		twitterButton.SetActive(false);
		SingletonManager.SaveTwitterButton(true);
	}

	public void DisableGooglePlusButton()
	{
		googlePlusButton.SetActive(false);
		SingletonManager.SaveGooglePlusButton(true);
	}

	public void OnClickFacebookButton()
	{
		// Opens the app profile when the app was found installed, otherwise the web page.
		if (facebookInstalled)
			Bridge.openUrl("fb://profile/100000000000000");
		else
			Bridge.openUrl("https://www.facebook.com/truckstudiogames");

		// The reward flag is set and the button dismissed only when the device reports a LAN or
		// carrier network; with no network the flag is cleared and the button stays.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			socialNetworkReward = true;
			DisableFacebookButton();
		}
		else
			socialNetworkReward = false;
	}

	public void OnClickTwitterButton()
	{
		if (twitterInstalled)
			Bridge.openUrl("twitter://user?user_id=1000000000");
		else
			Bridge.openUrl("https://twitter.com/truckstudiogames");

		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			socialNetworkReward = true;
			DisableTwitterButton();
		}
		else
			socialNetworkReward = false;
	}

	public void OnClickGoogleButton()
	{
		// Always opens the web page, whatever the install check reported.
		Bridge.openUrl("https://plus.google.com/100000000000000000000/posts");

		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			socialNetworkReward = true;
			DisableGooglePlusButton();
		}
		else
			socialNetworkReward = false;
	}
}
